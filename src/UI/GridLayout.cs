using UnityEngine;
using UnityEngine.UI;

using System;
using System.Linq;
using System.Collections.Generic;

namespace Cyvatix.UI
{
    /// <summary>
    /// Представляет сетку контейнеров для размещения UI элементов.
    /// </summary>
    public class GridLayout : MonoBehaviour
    {
        /// <summary>
        /// Компонент осуществляющий раскладку контейнеров сетки.
        /// </summary>
        [SerializeField]
        private GridLayoutGroup m_content;

        /// <summary>
        /// Количество строк в сетке.
        /// </summary>
        [SerializeField]
        private int m_rows = 1;

        /// <summary>
        /// Количество столбцов в сетке.
        /// </summary>
        [SerializeField]
        private int m_columns = 1;

        /// <summary>
        /// Контейнеры.
        /// </summary>
        private List<Transform> m_cells = new List<Transform>();

        /// <summary>
        /// Возвращает размер сетки.
        /// </summary>
        /// <value>Размер сетки.</value>
        public Vector2 CountItems
        {
            // CountItems packs rows into x and columns into y, so a grid of 3 rows and 4 columns
            // reads back as (3, 4), not as width by height.
            get
            {
                return new Vector2(m_rows, m_columns);
            }

            set
            {
                // Zero or negative sizes and an unchanged size are ignored, so Adjust only runs on
                // a real change.
                if (value.x <= 0 || value.y <= 0 || value == CountItems)
                {
                    return;
                }

                // Fractional components are truncated: (2.9, 3.5) becomes 2 rows and 3 columns.
                m_rows = (int)value.x;
                m_columns = (int)value.y;
                // Once Awake has made the cells, cells are added or dropped at the end to match the
                // new size; items keep their order, which the layout flows into the new rows. A
                // dropped cell goes with its item.
                for (var i = m_cells.Count; i > 0 && i < m_rows * m_columns; ++i)
                {
                    var cell = new GameObject("Cell").AddComponent<RectTransform>();
                    cell.SetParent(transform, false);
                    m_cells.Add(cell);
                }

                while (m_cells.Count > m_rows * m_columns)
                {
                    Destroy(m_cells[m_cells.Count - 1].gameObject);
                    m_cells.RemoveAt(m_cells.Count - 1);
                }

                Adjust();
            }
        }

        /// <summary>
        /// Возвращает количество занятых контейнеров.
        /// </summary>
        /// <value>Размер контента.</value>
        public int Size 
        {
            get 
            {
                // A cell holding two objects still counts once.
                return m_cells.Count(cell => cell.childCount > 0);
            }
        }

        /// <summary>
        /// Возвращает элементы в виде двумерного массива.
        /// </summary>
        /// <value>Массив элементов.</value>
        public GameObject[][] Items
        { 
            get 
            {
                var items = new GameObject[m_rows][];
                // With no cells the rows of the array are left null, so callers must check each
                // row before indexing it.
                if (m_cells.Count <= 0)
                {
                    return items;
                }

                for (var i = 0; i < m_rows; ++i)
                {
                    items[i] = new GameObject[m_columns];
                    for (var j = 0; j < m_columns; ++j)
                    {
                        // Cells past the end of m_cells, or empty cells, give null entries rather
                        // than throwing.
                        items[i][j] = GetItem(i, j);
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// Компонент осуществляющий раскладку элементов сетки.
        /// </summary>
        /// <value>Раскладчик.</value>
        public GridLayoutGroup Content
        {
            get
            {
                return m_content;
            }
        }

        /// <summary>
        /// Возвращает элемент по индексам ячейки.
        /// </summary>
        /// <returns>Элемент сетки.</returns>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        public GameObject GetItem(int rowIndex, int columnIndex)
        {
            // Row-major index: with 4 columns, row 2 column 1 maps to 4 * 2 + 1 = 9. A column
            // index of m_columns or more spills into the next row.
            var index = m_columns * rowIndex + columnIndex;
            return GetItem(index);
        }

        /// <summary>
        /// Возвращает элемент по индексу в виде одномерного аналога матрицы.
        /// </summary>
        /// <returns>Элемент сетки.</returns>
        /// <param name="index">Индекс.</param>
        public GameObject GetItem(int index)
        {
            // ElementAtOrDefault returns null for negative or too large indices, so a bad index
            // yields null instead of an exception.
            var cell = m_cells.ElementAtOrDefault(index);
            if (cell != null && cell.childCount > 0)
            {
                // Only the first child of a cell counts as its item; any further children are
                // ignored.
                return cell.GetChild(0).gameObject;
            }

            return null;
        }

        /// <summary>
        /// Возвращает элемент по индексу строки.
        /// </summary>
        /// <returns>Элементы в строке.</returns>
        /// <param name="rowIndex">Индекс строки.</param>
        public List<GameObject> GetRow(int rowIndex)
        {
            var items = new List<GameObject>();
            for (var i = 0; i < m_columns; ++i)
            {
                items.Add(GetItem(rowIndex, i));
            }

            return items;
        }

        /// <summary>
        /// Возвращает элемент по индексу столбца.
        /// </summary>
        /// <returns>Элементы в столбце.</returns>
        /// <param name="columnIndex">Индекс столбца.</param>
        public List<GameObject> GetColumn(int columnIndex)
        {
            var items = new List<GameObject>();
            for (var i = 0; i < m_rows; ++i)
            {
                items.Add(GetItem(i, columnIndex));
            }

            return items;
        }

        /// <summary>
        /// Удаляет указанный элемент.
        /// </summary>
        /// <param name="cell">Элемент.</param>
        public void Remove(GameObject cell)
        {
            // Throws if cell is null, because cell.transform is read inside the lambda.
            var item = m_cells.FirstOrDefault(parentCell => parentCell.childCount > 0 && parentCell.GetChild(0) == cell.transform);
            if (item != null)
            {
                // Destroy is deferred to the end of the frame, so childCount and GetItem still see
                // the item until then.
                Destroy(item.GetChild(0).gameObject);
            }
        }

        /// <summary>
        /// Удаляет элемент по индексу в виде одномерного аналога матрицы.
        /// </summary>
        /// <param name="index">Индекс.</param>
        public void Remove(int index)
        {
            var cell = m_cells.ElementAtOrDefault(index);
            if (cell != null && cell.childCount > 0)
            {
                var item = cell.GetChild(0).gameObject;
                Destroy(item);
            }
        }

        /// <summary>
        /// Удаляет элемент по двум индексам.
        /// </summary>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        public void Remove(int rowIndex, int columnIndex)
        {
            var index = m_columns * rowIndex + columnIndex;
            Remove(index);
        }

        /// <summary>
        /// Помещает элемент в заданную ячейку по двум индексам.
        /// </summary>
        /// <param name="item">Элемент.</param>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        public void Push(GameObject item, int rowIndex, int columnIndex)
        {
            // Negative indices are rejected here, but a column index past the last column still
            // maps into the next row.
            if (item == null || rowIndex < 0 || columnIndex < 0)
            {
                return;
            }

            var index = m_columns * rowIndex + columnIndex;
            Push(item, index);
        }

        /// <summary>
        /// Помещает элемент в заданную ячейку в виде одномерного аналога матрицы.
        /// </summary>
        /// <param name="item">Элемент.</param>
        /// <param name="index">Индекс.</param>
        public void Push(GameObject item, int index)
        {
            if (item == null)
            {
                return;
            }

            var cell = m_cells.ElementAtOrDefault(index);
            if (cell == null)
            {
                return;
            }

            // worldPositionStays is false so the item takes the cell's local layout instead of
            // keeping its world position; a cell that already has an item gets a second child.
            item.transform.SetParent(cell, false);
        }

        /// <summary>
        /// Последовательно помещает все элементы в ячейки строки.
        /// </summary>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="newCells">Новые элементы.</param>
        /// <param name="columnIndex">Индекс первого столбца.</param>
        public void PushRow(int rowIndex, List<GameObject> newCells, int columnIndex = 0)
        {
            // Stops at the last column: starting at column 2 of a 4-column grid with 5 items
            // places only 2 of them, and the rest are ignored.
            var maxIndex = Mathf.Min(newCells.Count + columnIndex, m_columns);
            for (var i = columnIndex; i < maxIndex; ++i)
            {
                var newCell = newCells[i - columnIndex];
                Push(newCell, rowIndex, i);
            }
        }

        /// <summary>
        /// Последовательно помещает все элементы в ячейки столбца.
        /// </summary>
        /// <param name="columnIndex">Индекс столбца.</param>
        /// <param name="newCells">Новые элементы.</param>
        /// <param name="rowIndex">Индекс первой строки.</param>
        public void PushColumn(int columnIndex, List<GameObject> newCells, int rowIndex = 0)
        {
            // Stops at the last row; items beyond it are ignored.
            var maxIndex = Mathf.Min(newCells.Count + rowIndex, m_rows);
            for (var i = rowIndex; i < maxIndex; ++i)
            {
                var newCell = newCells[i - rowIndex];
                Push(newCell, i, columnIndex);
            }
        }

        /// <summary>
        /// Изымает элемент по индексам строки и столбца.
        /// </summary>
        /// <returns>Изятый элемент.</returns>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        public GameObject Pop(int rowIndex, int columnIndex)
        {
            var oldCell = GetItem(rowIndex, columnIndex);
            if (oldCell != null)
            {
                // The popped item is detached to the scene root and stays alive; the caller owns
                // it afterwards.
                oldCell.transform.SetParent(null);
            }

            return oldCell;
        }

        /// <summary>
        /// Изымает и заменяет элементы строки.
        /// </summary>
        /// <returns>Изятые элементы.</returns>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="newCells">Новые элементы.</param>
        /// <param name="columnIndex">Индекс первого столбца.</param>
        public List<GameObject> ReplaceRow(int rowIndex, List<GameObject> newCells, int columnIndex = 0)
        {
            // The list returned has one entry per column visited, including null for cells that
            // were empty.
            var maxIndex = Mathf.Min(newCells.Count + columnIndex, m_columns);
            var oldCells = new List<GameObject>();
            for (var i = columnIndex; i < maxIndex; ++i)
            {
                var newCell = newCells[i - columnIndex];
                var oldCell = ReplaceItem(rowIndex, i, newCell);
                oldCells.Add(oldCell);
            }

            return oldCells;
        }

        /// <summary>
        /// Изымает и заменяет элементы столбца.
        /// </summary>
        /// <returns>Изятые элементы.</returns>
        /// <param name="columnIndex">Индекс столбца.</param>
        /// <param name="newCells">Новые элементы.</param>
        /// <param name="rowIndex">Индекс первой строки.</param>
        public List<GameObject> ReplaceColumn(int columnIndex, List<GameObject> newCells, int rowIndex = 0)
        {
            var maxIndex = Mathf.Min(newCells.Count + rowIndex, m_rows);
            var oldCells = new List<GameObject>();
            for (var i = rowIndex; i < maxIndex; ++i)
            {
                var newCell = newCells[i - rowIndex];
                var oldCell = ReplaceItem(i, columnIndex, newCell);
                oldCells.Add(oldCell);
            }

            return oldCells;
        }

        /// <summary>
        /// Изымает и заменяет элемент в заданной ячейке по двум индексам.
        /// </summary>
        /// <returns>Изятый элемент.</returns>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        /// <param name="newCell">Новый элемент.</param>
        public GameObject ReplaceItem(int rowIndex, int columnIndex, GameObject newCell)
        {
            // For an empty cell newCell is placed all the same and null is returned.
            var item = Pop(rowIndex, columnIndex);
            Push(newCell, rowIndex, columnIndex);

            return item;
        }

        /// <summary>
        /// Выключает компонент Graphics элементов столбца.
        /// </summary>
        /// <param name="columnIndex">Индекс столбца.</param>
        public void DisableColumn(int columnIndex)
        {
            EnabledColumn(columnIndex, false);
        }

        /// <summary>
        /// Включает компонент Graphics элементов столбца.
        /// </summary>
        /// <param name="columnIndex">Индекс столбца.</param>
        public void EnableColumn(int columnIndex)
        {
            EnabledColumn(columnIndex, true);
        }

        /// <summary>
        /// Выключает компонент Graphics элементов строки.
        /// </summary>
        /// <param name="rowIndex">Индекс строки.</param>
        public void DisableRow(int rowIndex)
        {
            EnabledRow(rowIndex, false);
        }

        /// <summary>
        /// Включает компонент Graphics элементов строки.
        /// </summary>
        /// <param name="rowIndex">Индекс строки.</param>
        public void EnableRow(int rowIndex)
        {
            EnabledRow(rowIndex, true);
        }

        /// <summary>
        /// Включает компонент Graphics элемента с заданными индексами ячейки.
        /// </summary>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        public void EnableItem(int rowIndex, int columnIndex)
        {
            EnabledItem(rowIndex, columnIndex, true);
        }

        /// <summary>
        /// Выключает компонент Graphics элемента с заданными индексами ячейки.
        /// </summary>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        public void DisableItem(int rowIndex, int columnIndex)
        {
            EnabledItem(rowIndex, columnIndex, false);
        }

        /// <summary>
        /// Включает компонент Graphics элемента с заданным одномерным индексом ячейки.
        /// </summary>
        /// <param name="index">Индекс.</param>
        public void EnableItem(int index)
        {
            EnabledItem(index, true);
        }

        /// <summary>
        /// Выключает компонент Graphics элемента с заданным одномерным индексом ячейки.
        /// </summary>
        /// <param name="index">Индекс.</param>
        public void DisableItem(int index)
        {
            EnabledItem(index, false);
        }

        /// <summary>
        /// Wrapper for the <see cref="List{Transform}.Sort(Comparison{Transform})"/> method.
        /// </summary>
        /// <param name="comparison">Значение типа <see cref="Comparison{Transform}"/> с правилом сравнения двух однотипных объектов.</param>
        public void Sort(Comparison<Transform> comparison)
        {
            // Reordering m_cells alone would not move anything on screen; the sibling indices
            // below make the GridLayoutGroup draw cells in the new order.
            m_cells.Sort(comparison);
            for (var i = 0; i < m_cells.Count; ++i)
            {
                // Sibling index i matches list index i only because the cells are the only
                // children of this transform after Awake reparents the old children into them.
                m_cells[i].transform.SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// Включает или отключает элементы указанного столбца.
        /// </summary>
        /// <param name="columnIndex">Индекс столбца.</param>
        private void EnabledColumn(int columnIndex, bool enable)
        {
            for (var i = 0; i < m_rows; ++i)
            {
                EnabledItem(i, columnIndex, enable);
            }
        }

        /// <summary>
        /// Включает или отключает элементы указанной строки.
        /// </summary>
        /// <param name="rowIndex">Индекс строки.</param>
        private void EnabledRow(int rowIndex, bool enable)
        {
            for (var i = 0; i < m_columns; ++i)
            {
                EnabledItem(rowIndex, i, enable);
            }
        }

        /// <summary>
        /// Включает или отключает компонент Graphics указанного элемента.
        /// </summary>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        private void EnabledItem(int rowIndex, int columnIndex, bool enable)
        {
            var item = GetItem(rowIndex, columnIndex);
            if (item == null)
            {
                return;
            }

            var graphic = item.GetComponent<Graphic>();
            if (graphic != null)
            {
                graphic.enabled = enable;
            }
        }

        /// <summary>
        /// Включает или отключает компонент Graphics указанного элемента.
        /// </summary>
        /// <param name="index">Одномерный индекс, формально матрица строится из массива.</param>
        private void EnabledItem(int index, bool enable)
        {
            var item = GetItem(index);
            if (item == null)
            {
                return;
            }
            
            var graphic = item.GetComponent<Graphic>();
            if (graphic != null)
            {
                graphic.enabled = enable;
            }
        }
        
        /// <summary>
        /// Вызывается при создании объектов.
        /// </summary>
        private void Awake()
        {
            // Falls back to a GridLayoutGroup on the same object; without one Adjust does nothing
            // and the error is only logged.
            if (m_content == null)
            {
                m_content = GetComponent<GridLayoutGroup>();
                if (m_content == null)
                {
                    Core.Log.Error("Невозможно найти компонент UnityEngine.UI.GridLayoutGroup.");
                }
            }

            // The existing children are collected first, because the loop below adds new cells
            // under the same transform.
            var oldChildren = new List<GameObject>();
            foreach (Transform child in transform)
            {
                oldChildren.Add(child.gameObject);
            }

            m_cells = new List<Transform>();
            // Creates exactly rows times columns cells; CountItems adds or drops cells later.
            for (var i = 0; i < m_rows * m_columns; ++i)
            {
                var cell = new GameObject("Cell");
                // A plain new GameObject gets a Transform, so a RectTransform is added to let the
                // GridLayoutGroup place it.
                if (cell.transform as RectTransform == null)
                {
                    var rectTransform = cell.AddComponent<RectTransform>();
                    rectTransform.localScale = Vector3.one;
                }

                cell.transform.SetParent(transform);
                m_cells.Add(cell.transform);
                // Scale is reset after parenting, because SetParent keeps the world transform and
                // a scaled canvas would otherwise shrink or grow the cell.
                cell.transform.localScale = Vector3.one;
            }

            for (var i = 0; i < oldChildren.Count; ++i)
            {
                // The old children fill cells in index order; any extras beyond the cell count are
                // dropped by Push and stay unparented from cells.
                Push(oldChildren[i], i);
            }

            Adjust();
        }

        /// <summary>
        /// Подгоняет размер сетки.
        /// </summary>
        private void Adjust()
        {
            if (m_content == null)
            {
                return;
            }

            var space = m_content.spacing;
            var cell = m_content.cellSize;
            var padding = m_content.padding;

            // The constraint follows the start axis so the wrapping count matches m_rows and
            // m_columns whichever way the group fills.
            if (m_content.startAxis == GridLayoutGroup.Axis.Horizontal)
            {
                m_content.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                m_content.constraintCount = m_columns;
            }
            else
            {
                m_content.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                m_content.constraintCount = m_rows;
            }

            // Example: 3 columns, cell width 100, spacing 10, padding 5 on each side give 10 * 2 +
            // 100 * 3 + 10 = 330.
            var width = space.x * (m_columns - 1) + cell.x * m_columns;
            width += padding.right + padding.left;

            var height = space.y * (m_rows - 1) + cell.y * m_rows;
            height += padding.top + padding.bottom;

            // Sets the size of the GridLayoutGroup's own RectTransform; with stretched anchors
            // sizeDelta is an offset rather than an absolute size.
            m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }

        /// <summary>
        /// Возвращает одномерный способ представления матрицы.
        /// </summary>
        /// <returns>Одномерный индекс.</returns>
        /// <param name="rowIndex">Индекс строки.</param>
        /// <param name="columnIndex">Индекс столбца.</param>
        private int LinearIndex(int rowIndex, int columnIndex)
        {
            // Same row-major formula used inline by GetItem, Remove and Push.
            return m_columns * rowIndex + columnIndex;
        }
    }
}
