/*
 * Builds a drop-down from a menu UiItem that shows the current choice and a UiContainer of option
 * UiItems. Every item's OnSelect event goes to SelectionHandler. Selecting the menu toggles the
 * list open or closed. Selecting an option copies its Data into the menu, records its index, hides
 * the list and raises OnCurrentChanged. Awake registers the menu and the container's existing
 * items, then selects index 0.
 */
using Cyvatix.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Cyvatix.UI
{
	public class ComboBox : MonoBehaviour
	{
		[SerializeField]
		private UiContainer m_container;

		[SerializeField]
		private UiItem m_menu;

		[SerializeField]
		private UiItem m_itemPrefab;

		/// <summary>
		/// A value of -1 means no item is selected.
		/// </summary>
		[SerializeField]
		private int m_currentItem = -1;

		public UiItem.EventUiItem OnCurrentChanged;

		public UnityEvent OnShowContainer;

		/// <summary>
		/// The toggle relies on this flag, not on the container's actual state, so it starts on the
		/// assumption that the list is visible.
		/// </summary>
		private bool m_containerVisible = true;

		public int CurrentIndex
		{
			get
			{
				return m_currentItem;
			}
			set
			{
				// An index out of range is ignored. A valid index raises OnCurrentChanged even
				// when it is unchanged, and it also updates the menu's data.
				if (value >= Size || value < 0)
				{
					return;
				}
				m_currentItem = value;
				UiItem uiItem = Items[m_currentItem];
				OnCurrentChanged.Invoke(uiItem);
				if (m_menu != null)
				{
					m_menu.Data = uiItem.Data;
				}
			}
		}

		public UiItem CurrentItem
		{
			get
			{
				int size = Size;
				if (size > 0 && m_currentItem >= 0 && m_currentItem < size)
				{
					return Items[m_currentItem];
				}
				return null;
			}
		}

		public Dictionary<string, object> CurrentData
		{
			get
			{
				UiItem currentItem = CurrentItem;
				if (currentItem != null)
				{
					return currentItem.Data;
				}
				return null;
			}
			set
			{
				UiItem currentItem = CurrentItem;
				if (currentItem != null)
				{
					currentItem.Data = value;
				}
			}
		}

		public UiItem[] Items
		{
			get
			{
				if (m_container != null)
				{
					return m_container.Items;
				}
				return null;
			}
		}

		public int Size
		{
			get
			{
				if (m_container != null)
				{
					return m_container.Size;
				}
				return 0;
			}
		}

		public void AddItems(params Dictionary<string, object>[] dataList)
		{
			if (m_itemPrefab != null && dataList != null)
			{
				// Each dictionary creates one instance of the prefab. A null entry still adds an
				// item, which keeps the prefab's own data.
				foreach (Dictionary<string, object> data in dataList)
				{
					UiItem item = Object.Instantiate(m_itemPrefab);
					item.Init();
					if (data != null)
					{
						item.Data = data;
					}
					AddItem(item);
				}
			}
		}

		public void AddItem(UiItem item)
		{
			if (item != null && m_container != null)
			{
				item.Init();
				m_container.AddItem(item);
				RegisterItem(item);
			}
		}

		public void Clear()
		{
			if (m_container != null)
			{
				m_container.Clear();
				m_currentItem = -1;
			}
		}

		public bool DeleteItem(int index)
		{
			if (m_container != null && m_container.DeleteItem(index))
			{
				ItemRemoved(index);
				return true;
			}
			return false;
		}

		public UiItem RemoveItem(int index)
		{
			if (m_container != null)
			{
				UiItem item = m_container.RemoveItem(index);
				if (item != null)
				{
					// The option leaves this list, so choosing it elsewhere no longer reaches here.
					item.OnSelect.RemoveListener(SelectionHandler);
					ItemRemoved(index);
				}
				return item;
			}
			return null;
		}

		public void ShowContainer()
		{
			if (null != m_container)
			{
				m_containerVisible = true;
				m_container.Show();
				OnShowContainer.Invoke();
			}
			else
			{
				Log.Warning("Невозможно показать контейнер. Контейнер не задан.");
			}
		}

		public void HideContainer()
		{
			if (m_container != null)
			{
				m_containerVisible = false;
				m_container.Hide();
			}
			else
			{
				Log.Warning("Невозможно спрятать контейнер. Контейнер не задан.");
			}
		}

		public void CreateItem()
		{
			// The new option keeps the prefab's own data.
			if (m_container != null)
			{
				UiItem item = Object.Instantiate(m_itemPrefab);
				item.Init();
				AddItem(item);
			}
		}

		public void SelectionHandler(UiItem item)
		{
			if (m_container == null)
			{
				return;
			}
			// Choosing the menu item only opens or closes the list.
			if (item == m_menu)
			{
				HideOrShowContainer();
				return;
			}
			UiItem[] items = Items;
			int index = 0;
			// The index is found by a linear search. If the item is not found, index ends equal to
			// items.Length.
			for (; index < items.Length && items[index] != item; index++)
			{
			}
			// The menu data and the index change only when a different index is chosen. The list
			// is hidden and OnCurrentChanged is raised in every case.
			if (m_menu != null && index != m_currentItem)
			{
				m_menu.Data = item.Data;
				m_currentItem = index;
			}
			HideContainer();
			OnCurrentChanged.Invoke(item);
		}

		private void RegisterItem(UiItem item)
		{
			item.OnSelect.AddListener(SelectionHandler);
		}

		/// <summary>
		/// Keeps the index on the current option after the option at index has gone. When the
		/// current option itself goes, the one before it (or the new first one) becomes current and
		/// is copied into the menu; an emptied list leaves -1.
		/// </summary>
		private void ItemRemoved(int index)
		{
			if (index < m_currentItem)
			{
				m_currentItem--;
			}
			else if (index == m_currentItem)
			{
				m_currentItem = -1;
				CurrentIndex = System.Math.Max(index - 1, 0);
			}
		}

		private void Awake()
		{
			if (m_menu != null)
			{
				m_menu.Init();
				RegisterItem(m_menu);
			}
			else
			{
				Log.Error("Элемент меню для комбинированного списка не был задан.");
			}
			if (m_container == null)
			{
				Log.Error("Контейнер не был задан.");
				return;
			}
			foreach (UiItem item in Items)
			{
				item.Init();
				RegisterItem(item);
			}
			// With an empty container, the setter ignores 0, so the index stays -1 and the menu
			// keeps its own data.
			CurrentIndex = 0;
			if (m_currentItem == 0 && m_menu != null)
			{
				m_menu.Data = CurrentItem.Data;
			}
		}

		private void HideOrShowContainer()
		{
			if (m_containerVisible)
			{
				HideContainer();
			}
			else
			{
				ShowContainer();
			}
		}
	}
}
