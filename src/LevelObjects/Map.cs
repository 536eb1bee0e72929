using UnityEngine;

namespace LevelObjects
{
	public class Map : MonoBehaviour
	{
		public int width;
		public int height;
		public float cellSize = 1;
		/// <summary>width * height cells, row after row along z.</summary>
		public bool[] m_blocked;

		public bool isBlocked(int x, int z)
		{
			return m_blocked[z * width + x];
		}

		public Vector3 GetCellPos(int x, int z)
		{
			return new Vector3(x * cellSize + cellSize / 2, 0, z * cellSize + cellSize / 2);
		}
	}
}
