using UnityEngine;

namespace LevelObjects
{
	public class DestructibleEnvPoolObj : MonoBehaviour {
	}
}
