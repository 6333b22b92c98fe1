using UnityEngine;
using System.Collections.Generic;

namespace Cyvatix.UI
{
    /// <summary>
    /// Представляет набор страниц с закладками.
    /// </summary>
    public class TabControl : MonoBehaviour
    {
        /// <summary>
        /// Шаблон закладки страницы.
        /// </summary>
        [SerializeField]
        private UiItem m_itemPrefab = null;

        /// <summary>
        /// Контейнер закладок страниц.
        /// </summary>
        [SerializeField]
        private UiContainer m_tabContainer = null;

        /// <summary>
        /// Стек страниц.
        /// </summary>
        private List<GameObject> m_pages = new List<GameObject>();

        /// <summary>
        /// Список закладок страниц.
        /// </summary>
        private List<UiItem> m_tabs = new List<UiItem>();

        /// <summary>
        /// Количество страниц.
        /// </summary>
        private int m_size = 0;

        /// <summary>
        /// Текущий индекс.
        /// </summary>
        private int m_current = -1;

        /// <summary>
        /// Gets or sets the current index.
        /// </summary>
        /// <value>The current index.</value>
        public int CurrentIndex 
        {
            get 
            {
                return m_current;
            }

            set 
            {
                // Out-of-range values and the already current index are ignored, so setting it
                // again does not refresh the pages.
                if (value >= 0 && value < m_size && value != m_current)
                {
                    m_current = value;
                    SetTabs();
                }
            }
        }

        /// <summary>
        /// Возвращает текущую страницу.
        /// </summary>
        /// <value>Текущая страница.</value>
        public GameObject CurrentPage 
        {
            get 
            {
                if (m_current >= 0 && m_current < m_size)
                {
                    return m_pages[m_current];
                }

                return null;
            }
        }

        /// <summary>
        /// Возвращает количество страниц.
        /// </summary>
        /// <value>Количество страниц.</value>
        public int Size 
        {
            get 
            {
                return m_size;
            }
        }

        /// <summary>
        /// Добавляет список в качестве страниц.
        /// </summary>
        /// <param name="list">Список игровых объектов в качестве страниц.</param>
        public void Add(GameObject[] list)
        {
            if (m_itemPrefab == null || m_tabContainer == null)
            {
                return;
            }

            // Throws when list is null.
            foreach (var item in list)
            {
                if (item == null)
                {
                    continue;
                }

                var tab = Instantiate(m_itemPrefab);
                tab.Init();
                
                RegisterItem(tab);
                m_tabContainer.AddItem(tab);
                
                // The tab takes the page's name so the two can be matched by name.
                tab.name = item.name;
                m_tabs.Add(tab);
                m_pages.Add(item);
                // Pages are reparented under this control, so Clear and Delete destroy objects it
                // now owns.
                item.transform.SetParent(transform);
                ++m_size;
                // The first page added to an empty control becomes current and stays visible;
                // later pages start inactive.
                if (CurrentPage == null)
                {
                    CurrentIndex = m_size - 1;
                }
                else
                {
                    item.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Очищает список страниц.
        /// </summary>
        public void Clear()
        {
            m_tabContainer.Clear();
            for (var i = 0; i < m_size; ++i)
            {
                // Pages are destroyed, but the m_tabs entries are only dropped from the list; the
                // tab objects go with the container's Clear.
                DestroyObject(m_pages[i].gameObject);
            }

            m_pages.Clear();
            m_tabs.Clear();
            m_size = 0;
            m_current = -1;
        }

        /// <summary>
        /// Удаляет страницу по индексу.
        /// </summary>
        public bool Delete(int index)
        {
            var page = Remove(index);
            if (page != null)
            {
                DestroyObject(page);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Изымает страницу по индексу.
        /// </summary>
        public GameObject Remove(int index)
        {
            if (index >= 0 && index < m_size)
            {
                var page = m_pages[index];
                m_pages.RemoveAt(index);
                m_tabContainer.DeleteItem(index);
                m_tabs.RemoveAt(index);
                --m_size;
                // When the removed page is current or before it, the index steps back by one;
                // removing page 0 while it is current shows the new page 0, and removing the last
                // page leaves -1.
                if (m_current >= index)
                {
                    m_current = System.Math.Min(System.Math.Max(m_current - 1, 0), m_size - 1);
                    SetTabs();
                }

                return page;
            }

            return null;
        }

        /// <summary>
        /// Возвращает закладку страницы по заданному индексу.
        /// </summary>
        /// <param name="index">Индекс.</param>
        /// <returns>Закладка страницы, либо <c>null</c>, если не найдена.</returns>
        public UiItem GetItem(int index)
        {
            if (index >= 0 && index < m_size)
            {
                return m_tabs[index];
            }

            return null;
        }

        /// <summary>
        /// Handler, который срабатывает, когда выбран новый элемент меню.
        /// </summary>
        /// <param name="item">Выбранный элемент меню.</param>
        public void SelectionHandler(UiItem item)
        {
            // Tabs not created by this control give -1 and are ignored.
            int index = m_tabs.FindIndex(p => p == item);
            if (index < 0)
            {
                return;
            }

            // Writes the field directly so a click on the already current tab still reapplies
            // visibility.
            m_current = index;
            SetTabs();
        }
        
        /// <summary>
        /// Отображает текущую страницу и скрывает остальные.
        /// </summary>
        private void SetTabs()
        {
            for (var i = 0; i < m_size; ++i)
            {
                if (i == m_current)
                {
                    m_pages[i].SetActive(true);
                }
                else
                {
                    m_pages[i].SetActive(false);
                }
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
        /// Вызывается, когда объекты создаются.
        /// </summary>
        private void Awake()
        {
            if (m_tabContainer != null)
            {
                // The tab container is moved under this control so it follows its visibility and
                // layout.
                m_tabContainer.transform.SetParent(transform);
            }
            else
            {
                Core.Log.Error("Контейнер закладок не был задан.");
            }

            if (m_itemPrefab == null)
            {
                Core.Log.Error("Не задан шаблон заголовка страницы.");
            }
        }
    }
}
