using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.WebServices
{
	/// <summary>
	/// Контроллер инициализации обертки над библиотекой OpenIAB.
	/// </summary>
	public class OpenIABWrapperController : MonoBehaviour
	{
		#region Поля

		/// <summary>
		/// Настройки.
		/// </summary>
		[SerializeField]
		[Tooltip("Настройки.")]
		private OpenIABSettings m_settings;
		
		/// <summary>
		/// Автоматическое подключение.
		/// </summary>
		[SerializeField]
		[Tooltip("Автоматическое подключение.")]
		private bool m_autoConnect = true;

		/// <summary>
		/// Автоматический поиск настроек (путь берется из GlobalConst).
		/// </summary>
		[SerializeField]
		[Tooltip("Автоматический поиск настроек (путь берется из GlobalConst).")]
		private bool m_autoFindSettings = true;
		
		/// <summary>
		/// Имя файла настроек (для автоматического поиска). 
		/// </summary>
		[SerializeField]
		[Tooltip("Имя файла настроек (для автоматического поиска).")]
		private string m_settingsFileName = "OpenIABSettings";

		#endregion

		#region Методы

		/// <summary>
		/// Вызывается при запуске.
		/// </summary>
		private void Start()
		{
			InitializeWrapper ();
		}

		/// <summary>
		/// Инициализация обертки.
		/// </summary>
		private void InitializeWrapper()
		{
			// Скрываем объект в иерархии.
			gameObject.hideFlags = HideFlags.HideInHierarchy;
			
			// Инициализируем объект.
			if (!OpenIABWrapper.Instance.IsInitialized)
			{
				// Настройки.
				OpenIABSettings l_settings = GetSettings();
				
				// Without settings the wrapper is left uninitialized; this controller is destroyed
				// in any case.
				if (l_settings != null)
				{	
					// Инициализация.
					OpenIABWrapper.Instance.Initialize(l_settings, (result) => 
					{
						// Connect is started only after a successful Initialize, and only when
						// auto-connect is enabled.
						if (result && m_autoConnect)
						{
							OpenIABWrapper.Instance.Connect();
						}
					});
				}
			}

			// The controller does its work once at Start and then removes itself; the wrapper
			// lives on as a global singleton.
			Destroy(this);
		}

		/// <summary>
		/// Получение настроек.
		/// </summary>
		private OpenIABSettings GetSettings()
		{
			if (m_autoFindSettings)
			{
				// The setting name is a key into GlobalConst that gives a Resources path; the
				// serialized field is the fallback whenever the key, the asset or its type does
				// not match.
				string l_settingsPath = GlobalConst.Instance.GetString(m_settingsFileName);
				
				// Путь не был найден, возращает существующие настройки.
				if (string.IsNullOrEmpty(l_settingsPath))
				{
					return m_settings;
				}
				
				// Ищем настройки по указанному пути, если путь не соответсвует - возвращаем существующие настройки.
				Object l_instance = Resources.Load(l_settingsPath);
				
				if (l_instance == null)
				{
					return m_settings;
				}
				
				// Проверка типа настроек.
				if (l_instance is OpenIABSettings)
				{
					return l_instance as OpenIABSettings;
				}
			}
			
			return m_settings;
		}

		#endregion
	}
}
