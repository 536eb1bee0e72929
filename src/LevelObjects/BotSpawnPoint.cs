using UnityEngine;

namespace LevelObjects
{
	public class BotSpawnPoint : MonoBehaviour {
	}
}
