using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cyvatix.Core;

namespace BeldaTor
{
	/// <summary>
	/// Таблица взаимодействия между строками и столбцами.
	/// </summary>
	[Serializable]
	public class CrossSettingsTable
	{
		/// <summary>
		/// Класс для хранения ячейки таблицы внешних действий.
		/// </summary>
		[Serializable]
		public class Data
		{
			/// <summary>
			/// Необходимость использовать взаимодействие.
			/// </summary>
			[SerializeField]
			private bool m_doUse;

			/// <summary>
			/// Ряд действий.
			/// </summary>
			[SerializeField]
			private string m_row = string.Empty;

			/// <summary>
			/// Столбец действий.
			/// </summary>
			[SerializeField]
			private string m_column = string.Empty;

			/// <summary>
			/// Ряд.
			/// </summary>
			public string Row
			{
				get
				{
					return m_row;
				}

				set
				{
					m_row = value;
				}
			}

			/// <summary>
			/// Столбец.
			/// </summary>
			public string Column
			{
				get
				{
					return m_column;
				}

				set
				{
					m_column = value;
				}
			}

			/// <summary>
			/// Необходимость использовать взаимодействие.
			/// </summary>
			public bool DoUse
			{
				get
				{
					return m_doUse;
				}

				set
				{
					m_doUse = value;
				}
			}
		}

		/// <summary>
		/// Строки таблицы.
		/// </summary>
		[SerializeField]
		private List<string> m_rows = new List<string>();

		/// <summary>
		/// Столбцы таблицы.
		/// </summary>
		[SerializeField]
		private List<string> m_columns = new List<string>();

		/// <summary>
		/// Ячейки таблицы.
		/// </summary>
		[SerializeField]
		private List<Data> m_data = new List<Data>();

		/// <summary>
		/// Данные таблицы.
		/// </summary>
		public List<Data> TableData
		{
			get
			{
				return m_data;
			}
		}

		/// <summary>
		/// Заголовки строк.
		/// </summary>
		public List<string> Rows
		{
			get
			{
				return m_rows;
			}
		}

		/// <summary>
		/// Заголовки столбцов.
		/// </summary>
		public List<string> Columns
		{
			get
			{
				return m_columns;
			}
		}

		/// <summary>
		/// Свойство доступа к элементу таблицы по строке и столбцу.
		/// </summary>
		/// <param name="row">Строка.</param>
		/// <param name="column">Столбец.</param>
		/// <returns>Значение поля таблицы.</returns>
		public bool? this[int row, int column]
		{
			get
			{
				// Если строки с заданным индексом не найдено.
				if (Rows.ElementAtOrDefault (row) == null)
				{
					Log.Error ("Ряд с индексом '{0}' не найден.", row);
					return null;
				}

				// Если столбца с заданным индексом не найдено.
				if (Columns.ElementAtOrDefault (column) == null)
				{
					Log.Error ("Столбец с индексом '{0}' не найден.", column);
					return null;
				}

				// Index access maps to header names, so cells follow their headers when rows or
				// columns are reordered.
				return this[Rows[row], Columns[column]];
			}

			set
			{
				// Если строки с заданным индексом не найдено.
				if (Rows.ElementAtOrDefault (row) == null)
				{
					Log.Error ("Ряд с индексом '{0}' не найден.", row);
					return;
				}

				// Если столбца с заданным индексом не найдено.
				if (Columns.ElementAtOrDefault (column) == null)
				{
					Log.Error ("Столбец с индексом '{0}' не найден.", column);
					return;
				}

				this[Rows[row], Columns[column]] = value;
			}
		}

		/// <summary>
		/// Свойство доступа к элементу таблицы по строке и столбцу.
		/// </summary>
		/// <param name="row">Строка.</param>
		/// <param name="column">Столбец.</param>
		/// <returns>Значение поля таблицы.</returns>
		public bool? this[string row, string column]
		{
			get
			{
				// Если строки с заданным indentify не найдено.
				if (!Rows.Contains (row))
				{
					Log.Error ("Ряд '{0}' не найден.", row);
					return null;
				}

				// Если столбца с заданным indentify не найдено.
				if (!Columns.Contains (column))
				{
					Log.Error ("Столбец '{0}' не найден.", column);
					return null;
				}

				// Cells are stored only for combinations that were touched; a read of a missing
				// cell adds it as false, so this getter changes the table.
				Data data = TableData.FirstOrDefault (_data => _data.Row == row && _data.Column == column);
				if (data != null)
				{
					return data.DoUse;
				}

				TableData.Add (new Data() { Row = row, Column = column, DoUse = false });
				return false;
			}

			set
			{
				// Если строки с заданным indentify не найдено.
				if (!Rows.Contains (row))
				{
					Log.Error ("Ряд '{0}' не найден.", row);
					return;
				}

				// Если столбца с заданным indentify не найдено.
				if (!Columns.Contains (column))
				{
					Log.Error ("Столбец '{0}' не найден.", column);
					return;
				}

				Data data = TableData.FirstOrDefault (_data => _data.Row == row && _data.Column == column);
				if (data != null)
				{
					// Writing null stores false, since a cell holds only a plain bool.
					data.DoUse = value ?? false;
					return;
				}

				TableData.Add (new Data() { Row = row, Column = column, DoUse = value ?? false });
			}
		}

		/// <summary>
		/// Добавляет строку в таблицу.
		/// </summary>
		/// <param name="row">Строка для добавления.</param>
		public void AddRow (string row)
		{
			// Headers are unique; adding an existing name does nothing.
			if (!Rows.Contains (row))
			{
				Rows.Add (row);
			}
		}

		/// <summary>
		/// Добавляет столбец в таблицу.
		/// </summary>
		/// <param name="column">Столбец для добавления.</param>
		public void AddColumn (string column)
		{
			if (!Columns.Contains (column))
			{
				Columns.Add (column);
			}
		}

		/// <summary>
		/// Возвращает ряд с заданным именем.
		/// </summary>
		/// <param name="row">Имя ряда.</param>
		/// <returns>Ряд с заданным именем.</returns>
		public List<Data> GetRow (string row)
		{
			return TableData.Where (data => data.Row == row).ToList();
		}

		/// <summary>
		/// Возвращает столбец с заданным именем.
		/// </summary>
		/// <param name="column">Имя столбца.</param>
		/// <returns>Столбец с заданным именем.</returns>
		public List<Data> GetColumn (string column)
		{
			return TableData.Where (data => data.Column == column).ToList();
		}

		/// <summary>
		/// Удаляет строку из таблицы.
		/// </summary>
		/// <param name="row">Строка таблицы.</param>
		public void RemoveRow (string row)
		{
			// Cells are removed with the row so no stale cells remain if a row of the same name is
			// added again.
			TableData.RemoveAll (data => data.Row == row);
			Rows.Remove (row);
		}

		/// <summary>
		/// Удаляет столбец из таблицы.
		/// </summary>
		/// <param name="column">Столбец таблицы.</param>
		public void RemoveColumn (string column)
		{
			TableData.RemoveAll (data => data.Column == column);
			Columns.Remove (column);
		}
	}
}
