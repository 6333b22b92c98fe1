using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cyvatix.Core;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace Cyvatix.Localization
{
	/// <summary>
	/// Localization manager, works as a singleton.
	/// </summary>
	[ComVisible (false)]
	public sealed class LocalizationManager : SingletonGlobal<LocalizationManager>
	{
		/// <summary>
		/// Localization file name.
		/// </summary>
		private const string m_localizationFileName = "localization.json";

		/// <summary>
		/// Localization event for Unity UI.
		/// </summary>
		[Serializable]
		public class EventLanguage : UnityEvent<string>
		{
		}

		/// <summary>
		/// Default language index.
		/// </summary>
		[SerializeField]
		[Tooltip ("Язык по умолчанию.")]
		private int m_defaultLanguageIndex = 0;

		/// <summary>
		/// System language index usage flag.
		/// </summary>
		[SerializeField]
		[Tooltip ("Флаг использования языка системы.")]
		private bool m_doUseSystemLanguage = false;

		/// <summary>
		/// Relative path to resources.
		/// </summary>
		[SerializeField]
		[Tooltip ("Относительный путь к ресурсам.")]
		private string m_localFolder = string.Empty;

		/// <summary>
		/// Localized project instance.
		/// </summary>
		private Project m_project = null;

		/// <summary>
		/// Current language name.
		/// </summary>
		private string m_currentLanguage = string.Empty;

		/// <summary>
		/// List of text keys.
		/// </summary>
		private List<Key> m_keysText = null;

		/// <summary>
		/// List of texture keys.
		/// </summary>
		private List<Key> m_keysTexture = null;

		/// <summary>
		/// List of sound keys.
		/// </summary>
		private List<Key> m_keysSound = null;

		/// <summary>
		/// Language change event.
		/// </summary>
		public EventLanguage OnChangeLanguage = new EventLanguage();

		/// <summary>
		/// Gets device system language.
		/// </summary>
		public string SystemLanguage
		{
			get
			{
				return NativeMethods.SystemLanguage;
			}
		}

		/// <summary>
		/// Gets or sets current localization language.
		/// </summary>
		public string CurrentLanguage
		{
			get
			{
				// Если значение установлено явно, то возвращаем его.
				if (m_currentLanguage != string.Empty)
				{
					return m_currentLanguage;
				}

				// Определяем язык по системным настройкам или языку по умолчанию.
				if (m_doUseSystemLanguage && AvailableLanguages.Contains (this.SystemLanguage))
				{
					m_currentLanguage = this.SystemLanguage;
				}
				else if (m_defaultLanguageIndex >= 0 && AvailableLanguages.Count > m_defaultLanguageIndex)
				{
					m_currentLanguage = AvailableLanguages[m_defaultLanguageIndex];
				}

				return m_currentLanguage;
			}
			set
			{
				// Unknown languages and repeats of the current one are ignored, so listeners hear
				// only real changes.
				if (m_currentLanguage != value && AvailableLanguages.Contains (value))
				{
					m_currentLanguage = value;

					// Если значнеие задано явно, то оповещаем всех об обновлении языка.
					OnChangeLanguage.Invoke (m_currentLanguage);
				}
			}
		}

		/// <summary>
		/// Gets available project languages.
		/// </summary>
		public List<string> AvailableLanguages
		{
			get
			{
				return this.Project.Languages;
			}
		}

		/// <summary>
		/// Gets project instance.
		/// </summary>
		private Project Project
		{
			get
			{
				// The first read of anything that needs the project loads the data file and fills
				// all three key lists at once.
				if (m_project == null)
				{
					m_project = LoadLocalizedData();
					UpdateCategoryKeys (m_project);
				}

				return m_project;
			}
		}

		/// <summary>
		/// Gets text keys.
		/// </summary>
		private List<Key> KeysText
		{
			get
			{
				if (m_keysText == null)
				{
					// Keys from all text groups are joined in group order, so an index counts
					// across groups: two groups of 3 and 2 keys give indices 0 to 4.
					m_keysText = Project.Groups
						.Where (group => group.Type == ResourceType.TEXT)
						.SelectMany (group => group.Keys)
						.ToList();
				}

				return m_keysText;
			}
		}

		/// <summary>
		/// Gets texture keys.
		/// </summary>
		private List<Key> KeysTexture
		{
			get
			{
				if (m_keysTexture == null)
				{
					m_keysTexture = Project.Groups
						.Where (group => group.Type == ResourceType.TEXTURE)
						.SelectMany (group => group.Keys)
						.ToList();
				}

				return m_keysTexture;
			}
		}

		/// <summary>
		/// Gets sound keys.
		/// </summary>
		private List<Key> KeysSound
		{
			get
			{
				if (m_keysSound == null)
				{
					m_keysSound = Project.Groups
						.Where (group => group.Type == ResourceType.AUDIO)
						.SelectMany (group => group.Keys)
						.ToList();
				}

				return m_keysSound;
			}
		}

		/// <summary>
		/// Gets a localized text value by the key's index.
		/// </summary>
		/// <param name="index">Key's index.</param>
		/// <returns>Localized text value.</returns>
		public string GetText (int index)
		{
			// Если ключ с заданным индексом не найден.
			if (KeysText.ElementAtOrDefault (index) == null)
			{
				Log.Warning ("Ключ с индексом '{0}' не найден.", index);
				return string.Empty;
			}

			// Если значение локализованного ключа установлено для текущего языка.
			KeyData keyData = KeysText[index].Data[CurrentLanguage];
			if (keyData != null)
			{
				return keyData.Value;
			}
			else
			{
				Log.Warning ("Значение ключа с индексом '{0}' не установлено для текущего языка.", index);
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets a localized text value by the key's name.
		/// </summary>
		/// <param name="key">Key's name.</param>
		/// <returns>Localized text value.</returns>
		public string GetText (string key)
		{
			int index;
			return GetText (key, out index);
		}

		/// <summary>
		/// Gets a localized text value by the key's name.
		/// </summary>
		/// <param name="key">Key's name.</param>
		/// <param name="index">Key's index.</param>
		/// <returns>Localized text value.</returns>
		public string GetText (string key, out int index)
		{
			// The index stays -1 whenever nothing is returned, so callers can tell a failed lookup
			// from key 0.
			index = -1;

			// Ищем ключ с указанным именем.
			Key keyResult = KeysText.FirstOrDefault (foundKey => foundKey.Name == key);

			// Если текстовый ключ не найден.
			if (keyResult == null)
			{
				Log.Warning ("Ключ '{0}' не найден.", key);
				return string.Empty;
			}

			// Если значение локализованного ключа установлено для текущего языка.
			KeyData keyData = keyResult.Data[CurrentLanguage];
			if (keyData == null)
			{
				Log.Warning ("Значение ключа '{0}' не установлено для текущего языка.", key);
				return string.Empty;
			}

			index = KeysText.IndexOf (keyResult);
			return keyData.Value;
		}

		/// <summary>
		/// Gets a localized texture value by the key's index.
		/// </summary>
		/// <param name="index">Key's index.</param>
		/// <returns>Localized texture value.</returns>
		public UnityEngine.Texture GetTexture (int index)
		{
			// Если ключ с заданным индексом не найден.
			if (KeysTexture.ElementAtOrDefault (index) == null)
			{
				Log.Warning ("Ключ с индексом '{0}' не найден.", index);
				return null;
			}

			// Если значение локализованного ключа установлено для текущего языка.
			KeyData keyData = KeysTexture[index].Data[CurrentLanguage];
			if (keyData != null)
			{
				// The stored value is a path under a Resources folder; Resources.Load gives null
				// when nothing is found there.
				return Resources.Load<UnityEngine.Texture> (keyData.Value);
			}
			else
			{
				Log.Warning ("Значение ключа с индексом '{0}' не установлено для текущего языка.", index);
				return null;
			}
		}

		/// <summary>
		/// Gets a localized texture value by the key's name.
		/// </summary>
		/// <param name="key">Key's name.</param>
		/// <returns>Localized texture value.</returns>
		public UnityEngine.Texture GetTexture (string key)
		{
			int index;
			return GetTexture (key, out index);
		}

		/// <summary>
		/// Gets a localized texture value by the key's name.
		/// </summary>
		/// <param name="key">Key's name.</param>
		/// <param name="index">Key's index.</param>
		/// <returns>Localized texture value.</returns>
		public UnityEngine.Texture GetTexture (string key, out int index)
		{
			index = -1;

			// Ищем ключ с указанным именем.
			Key keyResult = KeysTexture.FirstOrDefault (foundKey => foundKey.Name == key);

			// Если текстовый ключ не найден.
			if (keyResult == null)
			{
				Log.Warning ("Ключ '{0}' не найден.", key);
				return null;
			}

			KeyData keyData = keyResult.Data[CurrentLanguage];

			// Если значение локализованного ключа установлено для текущего языка.
			if (keyData == null)
			{
				Log.Warning ("Значение ключа '{0}' не установлено для текущего языка.", key);
				return null;
			}

			index = KeysTexture.IndexOf (keyResult);
			return Resources.Load<UnityEngine.Texture> (keyData.Value);
		}

		/// <summary>
		/// Gets a localized sound value by the key's index.
		/// </summary>
		/// <param name="index">Key's index.</param>
		/// <returns>Localized sound value.</returns>
		public AudioClip GetSound (int index)
		{
			// Если ключ с заданным индексом не найден.
			if (KeysSound.ElementAtOrDefault (index) == null)
			{
				Log.Warning ("Ключ с индексом '{0}' не найден.", index);
				return null;
			}

			// Если значение локализованного ключа установлено для текущего языка.
			KeyData keyData = KeysSound[index].Data[CurrentLanguage];
			if (keyData != null)
			{
				return Resources.Load<AudioClip> (keyData.Value);
			}
			else
			{
				Log.Warning ("Значение ключа с индексом '{0}' не установлено для текущего языка.", index);
				return null;
			}
		}

		/// <summary>
		/// Gets a localized sound value by the key's name.
		/// </summary>
		/// <param name="key">Key's name.</param>
		/// <returns>Localized sound value.</returns>
		public AudioClip GetSound (string key)
		{
			int index;
			return GetSound (key, out index);
		}

		/// <summary>
		/// Gets a localized sound value by the key's name.
		/// </summary>
		/// <param name="key">Key's name.</param>
		/// <param name="index">Key's index.</param>
		/// <returns>Localized sound value.</returns>
		public AudioClip GetSound (string key, out int index)
		{
			index = -1;

			// Ищем ключ с указанным именем.
			Key keyResult = KeysSound.FirstOrDefault (foundKey => foundKey.Name == key);

			// Если текстовый ключ не найден.
			if (keyResult == null)
			{
				Log.Warning ("Ключ '{0}' не найден.", key);
				return null;
			}

			KeyData keyData = keyResult.Data[CurrentLanguage];

			// Если значение локализованного ключа установлено для текущего языка.
			if (keyData == null)
			{
				Log.Warning ("Значение ключа '{0}' не установлено для текущего языка.", key);
				return null;
			}

			index = KeysSound.IndexOf (keyResult);
			return Resources.Load<AudioClip> (keyData.Value);
		}

		/// <summary>
		/// Loads localization file.
		/// </summary>
		/// <returns>Project instance.</returns>
		private Project LoadLocalizedData()
		{
			// Если не удалось загрузить файл локализации из ресурсов.
			string path = string.Format ("{0}/{1}", m_localFolder.Trim (new char[] { '/' }), m_localizationFileName).Trim (new char[] { '/' });
			string fileName = System.IO.Path.GetFileNameWithoutExtension (m_localizationFileName);
			path = string.Format ("{0}/{1}", m_localFolder.Trim (new char[] { '/' }), fileName).Trim (new char[] { '/' });
			TextAsset asset = Resources.Load<TextAsset> (path);
			if (asset == null)
			{
				Log.Error ("Не удалось загрузить файл локализации из ресурсов.");
				// A missing file yields an empty project, so every lookup then warns and returns
				// empty rather than throwing.
				return new Project();
			}

			// Удаляем завершающие пустые символы.
			string text = asset.text.Trim (' ');

			return JsonConvert.DeserializeObject<Project> (text);
		}

		/// <summary>
		/// Updates localized keys by groups categories.
		/// </summary>
		/// <param name="project">Project instance.</param>
		private void UpdateCategoryKeys (Project project)
		{
			// Заполняем списки ключей для каждого типа групп данных.
			m_keysText = project.Groups
				.Where (group => group.Type == ResourceType.TEXT)
				.SelectMany (group => group.Keys)
				.ToList();
			m_keysTexture = project.Groups
				.Where (group => group.Type == ResourceType.TEXTURE)
				.SelectMany (group => group.Keys)
				.ToList();
			m_keysSound = project.Groups
				.Where (group => group.Type == ResourceType.AUDIO)
				.SelectMany (group => group.Keys)
				.ToList();
		}
	}
}
