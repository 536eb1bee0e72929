using UnityEngine;

namespace LevelObjects
{
	public class bonus : MonoBehaviour
	{
		public bool haveBonus = true;
		/// <summary>Set when a tank has picked this bonus as its target.</summary>
		public bool notmyBonus;
	}
}
