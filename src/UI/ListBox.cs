using UnityEngine;
using System.Collections.Generic;

namespace Cyvatix.UI
{
    /// <summary>
    /// Представляет объект отображающий данные в виде списка.
    /// </summary>
    public class ListBox : MonoBehaviour
    {
        /// <summary>
        /// Контейнер.
        /// </summary>
        [SerializeField]
        private Cyvatix.UI.UiContainer m_container = null;

        /// <summary>
        /// Заготовка элемента для отображения.
        /// </summary>
        [SerializeField]
        private UiItem m_itemPrefab = null;

        /// <summary>
        /// Текущий элемент.
        /// </summary>
        [SerializeField]
        private int m_currentItem = -1;

        /// <summary>
        /// Срабатывает когда выбран какой-либо из элементов отображаемых списком.
        /// </summary>
        public UiItem.EventUiItem OnCurrentChanged = null;

        /// <summary>
        /// Индекс текущего элемента.
        /// </summary>
        /// <value>Текущий индекс.</value>
        public int CurrentIndex 
        {
            get 
            {
                return m_currentItem;
            }

            set 
            {
                // Only the upper bound is checked, so negative values such as -1 are stored and
                // mean no selection; the value is never checked against an item actually existing.
                if (value < Size)
                {
                    m_currentItem = value;
                }
            }
        }

        /// <summary>
        /// Текущий элемент.
        /// </summary>
        /// <value>Текущие элемент или null, если несуществует.</value>
        public UiItem CurrentItem 
        {
            get 
            {
                // Guards against the stale or negative index that the CurrentIndex setter lets
                // through.
                if (Size > 0 && m_currentItem >= 0 && m_currentItem < Size)
                {
                    return Items[m_currentItem];
                }

                return null;
            }
        }

        /// <summary>
        /// Данные текущего элемента.
        /// </summary>
        /// <value>Данные.</value>
        public Dictionary<string, object> CurrentData 
        {
            get 
            {
                var item = CurrentItem;
                if (item != null)
                {
                    // The base UiItem always returns null Data, so a non-null result depends on
                    // the prefab overriding Data.
                    return item.Data;
                }

                return null;
            }

            set 
            {
                var item = CurrentItem;
                if (item != null)
                {
                    item.Data = value;
                }
            }
        }

        /// <summary>
        /// Возвращает элементы списка.
        /// </summary>
        /// <returns>Элементы списка.</returns>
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

        /// <summary>
        /// Возвращает размер списка.
        /// </summary>
        /// <returns>Размер списка.</returns>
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
        
        /// <summary>
        /// Добавляет данные для отображения как новые элементы.
        /// </summary>
        /// <param name="dataList">Данные элементов.</param>
        public void AddItems(params Dictionary<string, object>[] dataList)
        {
            if (m_itemPrefab == null || m_container == null || dataList == null)
            {
                return;
            }

            var items = new UiItem[dataList.Length];
            for(var i = 0; i < dataList.Length; ++i)
            {
                // Init runs here and again in AddItem, so every item built from data is
                // initialised twice.
                var item = Instantiate(m_itemPrefab);
                item.Init();

                item.Data = dataList[i];
                items[i] = item;
            }

            // Data is assigned before the items are added, so overriding Data must not rely on
            // being inside the container.
            AddItem(items);
        }

        /// <summary>
        /// Добавляеи данные в список в виде нового элемента списка.
        /// </summary>
        public void AddItem(params UiItem[] items)
        {
            // Items are rejected when no prefab is set, even though they are given ready-made.
            if (m_container == null || m_itemPrefab == null || items == null)
            {
                return;
            }
            
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                item.Init();

                m_container.AddItem(item);
                // Registering after adding ties each item's OnSelect to SelectionHandler; removing
                // items must detach it again, as DeleteItem and RemoveItem do.
                RegisterItem(item);
            }
        }

        /// <summary>
        /// Очищает список.
        /// </summary>
        public void Clear()
        {
            if (m_container != null)
            {
                m_container.Clear();
                m_currentItem = -1;
            }
        }

        /// <summary>
        /// Удаляет заданный элемент из списка.
        /// </summary>
        /// <param name="index">Индекс элемента списка.</param>
        public bool DeleteItem(int index)
        {
            if (m_container != null)
            {
                // Items is indexed directly, so an out-of-range index throws before the container
                // is asked.
                Items[index].OnSelect.RemoveListener(SelectionHandler);
                if (m_container.DeleteItem(index))
                {
                    ItemRemoved(index);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Удаляет заданный элемент из списка.
        /// </summary>
        /// <param name="index">Индекс элемент списка.</param>
        /// <returns>Изъятый элемент списка, либо <c>null</c>, если не найден.</returns>
        public UiItem RemoveItem(int index)
        {
            if (m_container == null)
            {
                return null;
            }
            
            var item = m_container.RemoveItem(index);
            if (item == null)
            {
                return null;
            }

            item.OnSelect.RemoveListener(SelectionHandler);
            ItemRemoved(index);
            return item;
        } 

        /// <summary>
        /// Создает заготовку элемента списка и добавляет его в список.
        /// </summary>
        public void CreateItem()
        {
            if (m_container != null && m_itemPrefab != null)
            {
                var item = Instantiate(m_itemPrefab);
                AddItem(item);
            }
        }

        /// <summary>
        /// Handler, который срабатывает, когда выбран новый элемент меню.
        /// </summary>
        /// <param name="item">Выбранный элемент меню.</param>
        public void SelectionHandler(UiItem item)
        {
            if (m_container == null)
            {
                return;
            }

            // Throws if OnCurrentChanged was never assigned; it is invoked before the current
            // index changes, so listeners still read the old CurrentIndex.
            OnCurrentChanged.Invoke(item);
            
            // When item is not found the loop runs to the end and the index equals the item count,
            // which CurrentItem then treats as no selection.
            var index = 0;
            foreach (var listItem in Items)
            {
                if (listItem == item)
                {
                    break;
                }

                ++index;
            }

            if (index != m_currentItem)
            {
                m_currentItem = index;
            }
        }

        /// <summary>
        /// Регистрирует событие на клик по элементу списка.
        /// </summary>
        /// <param name="item">Элемент списка.</param>
        private void RegisterItem(UiItem item)
        {
            item.OnSelect.AddListener(SelectionHandler);
        }

        /// <summary>
        /// Сохраняет индекс на текущем элементе после изъятия элемента с заданным индексом; если
        /// изъят сам текущий элемент, ничего не остаётся выбранным.
        /// </summary>
        /// <param name="index">Индекс изъятого элемента.</param>
        private void ItemRemoved(int index)
        {
            if (index < m_currentItem)
            {
                --m_currentItem;
            }
            else if (index == m_currentItem)
            {
                m_currentItem = -1;
            }
        }

        /// <summary>
        /// Вызывается при создании объектов на сцене.
        /// </summary>
        private void Awake()
        {
            if (m_itemPrefab == null)
            {
                Core.Log.Error("Заготовка элемента не была задана.");
            }

            if (m_container == null)
            {
                Core.Log.Error("Контейнер не был задан.");
            }
            else
            {
                // Items already present in the container at start are initialised and wired here,
                // since AddItem never saw them.
                foreach (var item in Items)
                {
                    item.Init();
                    RegisterItem(item);
                }
            }

            // Selects the first item, but only when the list is non-empty because the setter
            // requires a value below Size.
            CurrentIndex = 0;
        }
    }
}
