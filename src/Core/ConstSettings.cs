/*
 * Serializable asset holding named constants for one target platform, each kept as a string value
 * together with a tag naming the type that string represents. Add, Delete and GetConstInfo work on
 * the list by name, and the class stores the strings without converting them.
 */
namespace Cyvatix.Core
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Контейнер для списка констант.
	/// </summary>
	[System.Serializable]
	public class ConstSettings : ScriptableObject
	{
		[System.Serializable]
		public class ConstInfo
		{
			[SerializeField]
			private TypeConst m_type;
			[SerializeField]
			private string m_name = string.Empty;
			/// <summary>
			/// Value stays text whatever Type says, so a reader must parse it according to Type.
			/// </summary>
			[SerializeField]
			private string m_value = string.Empty;

			public string Name
			{
				get{ return m_name; }
				set{ m_name = value; }
			}

			public string Value
			{
				get{ return m_value; }
				set{ m_value = value; }
			}

			public TypeConst Type
			{
				get{ return m_type; }
				set{ m_type = value; }
			}
		}

		public enum Platforms
		{
			/// <summary>Windows приложение.</summary>
			WINDOWS,
			/// <summary>Linux приложение.</summary>
			LINUX,
			/// <summary>Mac приложение.</summary>
			OSX,
			/// <summary>iOS приложение.</summary>
			IOS,
			/// <summary>Android приложение.</summary>
			ANDROID,
			/// <summary>Black Berry приложение.</summary>
			BLACK_BERRY,
			/// <summary>Windows store приложение.</summary>
			WINDOWS_STOR,
			/// <summary>Windows Phone 8 приложение.</summary>
			WINDOWS_PHONE8,
			/// <summary>Приложение для Play Station Vita.</summary>
			PS_VITA,
		}

		public enum TypeConst
		{
			/// <summary>Целочисленное.</summary>
			TypeInt,
			/// <summary>С плавающей точкой.</summary>
			TypeFloat,
			/// <summary>Логическое.</summary>
			TypeBool,
			/// <summary>Строковое.</summary>
			TypeString,
			/// <summary>VECTOR2.</summary>
			TypeVector2,
			/// <summary>VECTOR3.</summary>
			TypeVector3,
			/// <summary>COLOR.</summary>
			TypeColor,
			/// <summary>COLOR32.</summary>
			TypeColor32,
			/// <summary>RECT.</summary>
			TypeRect,
		}

		/// <summary>
		/// Marks which platform this set of constants is meant for; nothing in this class filters
		/// by it.
		/// </summary>
		[SerializeField]
		private Platforms m_platform;

		[SerializeField]
		private List< ConstInfo > m_constants = new List< ConstInfo >();

		public List< ConstInfo > Constants
		{
			// Returns the stored list itself, so edits made through it change the asset directly
			// and bypass the null check in Add.
			get{ return m_constants; }
		}

		public Platforms Platform
		{
			get{ return m_platform; }
			set{ m_platform = value; }
		}

		/// <summary>
		/// Добавить данные о константе.
		/// </summary>
		/// <param name="cnst">Данные о константе.</param>
		/// <returns>Возвращает результат операции.</returns>
		public bool Add( ConstInfo cnst )
		{
			if ( cnst == null ) return false;

			// Names are not checked for uniqueness, so a second constant with the same name can be
			// added.
			m_constants.Add( cnst );
			return true;
		}

		/// <summary>
		/// Удалить настройки константы по названию.
		/// </summary>
		/// <param name="name">Название константы в коллекции.</param>
		/// <returns>Возвращает результат операции.</returns>
		public bool Delete( string name )
		{
			// Removes every constant with this exact, case-sensitive name and reports true if at
			// least one was removed.
			int l_count = m_constants.RemoveAll( element => element.Name == name );
			return l_count > 0;
		}

		/// <summary>
		/// Получить информацию о константе.
		/// </summary>
		/// <param name="name">Имя константы.</param>
		/// <returns>Возвращает данные о константе.</returns>
		public ConstInfo GetConstInfo( string name )
		{
			// Returns the first match in list order, or null when no name matches, so any later
			// duplicates are never reached.
			return m_constants.Find( element => element.Name == name );
		}
	}
}
