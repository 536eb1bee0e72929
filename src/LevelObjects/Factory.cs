using UnityEngine;

namespace LevelObjects
{
	/// <summary>
	/// Makes the level's objects from its prefabs: tank views by vehicle id, the rest by name.
	/// </summary>
	public class Factory : MonoBehaviour
	{
		public static Factory Instance { get; private set; }

		public TankView[] m_tanks;
		public Transform[] m_prefabs;

		void Awake()
		{
			Instance = this;
		}

		public Transform InstanceObject(string name, Vector3 position)
		{
			foreach (Transform prefab in m_prefabs)
			{
				if (prefab.name == name)
					return Instantiate(prefab, position, Quaternion.identity);
			}
			return null;
		}

		public void SpawnEffect(Transform effect, Vector3 position, Quaternion rotation, float seconds)
		{
			Destroy(Instantiate(effect, position, rotation).gameObject, seconds);
		}
	}
}
