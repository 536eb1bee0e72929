using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace StaticData
{
	public class column<T>
	{
		public T Value;
		public column(T value) { Value = value; }
	}

	public class waves
	{
		public column<int> dungeonid, number, count, oneenemy_reward_ingoldcube, oneenemy_reward_insilvercoin, speed, attackspeed, hardness, damage, vehicleid, behavior;
	}

	public class prices
	{
		public column<string> itemname;
	}

	/// <summary>
	/// The static tables, each read from its CSV file in the streaming assets: a header of column
	/// names, then one row a line, keyed by its first column, the row id.
	/// </summary>
	public class StaticDb
	{
		public static readonly StaticDb Instance = new StaticDb();

		public Dictionary<long, waves> waves = Load<waves>("waves");
		public Dictionary<long, prices> prices = Load<prices>("prices");

		private static Dictionary<long, T> Load<T>(string table) where T : new()
		{
			Dictionary<long, T> rows = new Dictionary<long, T>();
			string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, table + ".csv"));
			string[] head = lines[0].Split(',');
			for (int l = 1; l < lines.Length; l++)
			{
				string[] cells = lines[l].Split(',');
				T row = new T();
				for (int c = 1; c < head.Length; c++)
				{
					FieldInfo f = typeof(T).GetField(head[c]);
					object value = Convert.ChangeType(cells[c], f.FieldType.GetGenericArguments()[0], CultureInfo.InvariantCulture);
					f.SetValue(row, Activator.CreateInstance(f.FieldType, value));
				}
				rows[long.Parse(cells[0])] = row;
			}
			return rows;
		}
	}
}
