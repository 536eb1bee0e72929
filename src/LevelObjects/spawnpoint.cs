using System;
using UnityEngine;
using dorveno;

namespace LevelObjects
{
	/// <summary>
	/// The player's home zone: raises OnTriggerIn and OnTriggerOut when the player enters or leaves it.
	/// </summary>
	public class spawnpoint : MonoBehaviour
	{
		public Action<Collider> OnTriggerIn;
		public Action<Collider> OnTriggerOut;

		void OnTriggerEnter(Collider col)
		{
			if (col.GetComponent<player>() != null)
				OnTriggerIn?.Invoke(col);
		}

		void OnTriggerExit(Collider col)
		{
			if (col.GetComponent<player>() != null)
				OnTriggerOut?.Invoke(col);
		}
	}
}
