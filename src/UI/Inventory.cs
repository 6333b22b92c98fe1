/*
 * Keeps GameObjects in the GridLayout on the same object, with a limit on how many it holds. Size
 * sets the grid dimensions and lowers MaxCount to the cell count when needed. Lookups scan Items
 * by name and act on the first match. Removing an item raises OnEmpty(true) once the grid holds
 * nothing.
 */
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.UI
{
	[RequireComponent(typeof(GridLayout))]
	public class Inventory : MonoBehaviour
	{
		[SerializeField]
		private Vector2 m_size = new Vector2(1f, 1f);

		[SerializeField]
		private int m_maxObjects;

		private GridLayout m_content;

		public EventBool OnEmpty;

		public Vector2 Size
		{
			get
			{
				return m_size;
			}
			set
			{
				// Fractional parts are dropped, and zero or negative sizes are ignored. For
				// example, (3.7, 2.2) becomes 3×2, and MaxCount is capped at 6.
				int rows = Mathf.FloorToInt(value.x);
				int columns = Mathf.FloorToInt(value.y);
				if (rows <= 0 || columns <= 0)
				{
					return;
				}
				m_size = new Vector2(rows, columns);
				int cellCount = rows * columns;
				if (MaxCount > cellCount)
				{
					MaxCount = cellCount;
				}
				// Before Awake there is no grid, so only m_size changes.
				if (m_content != null)
				{
					m_content.CountItems = m_size;
				}
			}
		}

		public int MaxCount
		{
			get
			{
				return m_maxObjects;
			}
			set
			{
				// The value is capped at the cell count; with a 2×2 size, setting 10 stores 4.
				// Negative values are not clamped.
				m_maxObjects = value;
				float cellCount = m_size.x * m_size.y;
				if (m_maxObjects > cellCount)
				{
					m_maxObjects = Mathf.FloorToInt(cellCount);
				}
			}
		}

		public GridLayout Content
		{
			get
			{
				return m_content;
			}
		}

		public GameObject RemoveObject(string objectName)
		{
			if (m_content == null)
			{
				return null;
			}
			GameObject[][] items = m_content.Items;
			// The rows are bounded by m_size.x, so Items must have at least that many rows. The
			// length of each row comes from the array itself.
			for (int i = 0; i < m_size.x; i++)
			{
				for (int j = 0; j < items[i].Length; j++)
				{
					GameObject item = items[i][j];
					if (item == null)
					{
						continue;
					}
					if (item.name == objectName)
					{
						// The item is popped and handed back to the caller. The emptiness check
						// runs before returning.
						m_content.Pop(i, j);
						CheckIfEmpty();
						return item;
					}
				}
			}
			return null;
		}

		public GameObject GetObject(string objectName)
		{
			if (m_content == null)
			{
				return null;
			}
			GameObject[][] items = m_content.Items;
			for (int i = 0; i < m_size.x; i++)
			{
				for (int j = 0; j < items[i].Length; j++)
				{
					GameObject item = items[i][j];
					if (item == null)
					{
						continue;
					}
					if (item.name == objectName)
					{
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when there is no grid or when the slot is empty. Otherwise it gives the
		/// item's position relative to its parent.
		/// </summary>
		public Vector3? GetSlotPosition(int row, int col)
		{
			if (m_content == null)
			{
				return null;
			}
			GameObject item = m_content.GetItem(row, col);
			if (item == null)
			{
				return null;
			}
			return item.transform.localPosition;
		}

		public void DeleteObject(string objectName)
		{
			if (m_content == null)
			{
				return;
			}
			GameObject[][] items = m_content.Items;
			for (int i = 0; i < m_size.x; i++)
			{
				for (int j = 0; j < items[i].Length; j++)
				{
					GameObject item = items[i][j];
					if (item == null)
					{
						continue;
					}
					if (item.name == objectName)
					{
						// Only the first item with a matching name is removed.
						m_content.Remove(item);
						CheckIfEmpty();
						return;
					}
				}
			}
		}

		public bool Add(GameObject item)
		{
			if (m_content == null)
			{
				return false;
			}
			// Free room is judged by the number of items the grid holds, and the new item goes at
			// that index. For example, with MaxCount 4 and 3 items held, the item is pushed at
			// index 3.
			if (m_maxObjects > m_content.Size)
			{
				m_content.Push(item, m_content.Size);
				return true;
			}
			return false;
		}

		/// <summary>
		/// OnEmpty is raised only after a removal, and always with true.
		/// </summary>
		private void CheckIfEmpty()
		{
			if (m_content != null && m_content.Size == 0)
			{
				OnEmpty.Invoke(true);
			}
		}

		private void Awake()
		{
			m_content = GetComponent<GridLayout>();
		}
	}
}
