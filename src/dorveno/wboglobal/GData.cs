using UnityEngine;

namespace dorveno.wboglobal
{
	/// <summary>
	/// The player's saved data: dungeon progress, gold cubes and silver coins are kept in PlayerPrefs.
	/// </summary>
	public static class GData
	{
		public static int selectedDungeonDBID = 1;
		public static int goldcube = PlayerPrefs.GetInt("goldcube");
		public static int silvercoin = PlayerPrefs.GetInt("silvercoin");

		public static int getDungeonProgress(int dungeon)
		{
			return PlayerPrefs.GetInt("progress" + dungeon);
		}

		public static void setDungeonProgress(int dungeon, int wave)
		{
			PlayerPrefs.SetInt("progress" + dungeon, wave);
		}

		public static void Save()
		{
			PlayerPrefs.SetInt("goldcube", goldcube);
			PlayerPrefs.SetInt("silvercoin", silvercoin);
			PlayerPrefs.Save();
		}
	}
}
