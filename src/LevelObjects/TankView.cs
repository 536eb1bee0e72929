using UnityEngine;

namespace LevelObjects
{
	public class TankView : MonoBehaviour
	{
		public Transform m_body;
		public Transform m_cannon;
		public Transform m_bulletSpawn;
		public Renderer m_bodyRenderer;
	}
}
