using Cyvatix.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Cyvatix.Localization
{
	[ExecuteInEditMode]
	public class Sound : Object
	{
		/// <summary>
		/// Reference to the sound that should be localized.
		/// </summary>
		[SerializeField]
		[Tooltip ("Ссылка на локализуемый источник звука.")]
		private AudioSource m_audioSource = null;

		/// <summary>
		/// Awake function.
		/// </summary>
		protected override void Awake()
		{
			// The ?? test does not use Unity's overloaded null check, so a destroyed but assigned
			// reference is kept.
			m_audioSource = m_audioSource ?? GetComponent<AudioSource>();

			if (m_audioSource == null)
			{
				Log.Warning ("Компонент AudioSource не найден.");
			}

			base.Awake();
		}

		/// <summary>
		/// Updates sound value.
		/// </summary>
		protected override bool UpdateValue()
		{
			if (m_audioSource == null)
			{
				return false;
			}

			// Перезаписываем в источнике звука клип с новым значением.
			bool isPlaying = m_audioSource.isPlaying;
			m_audioSource.Stop();
			m_audioSource.clip = (m_index < 0 ? LocalizationManager.Instance.GetSound (KeyName, out m_index) : LocalizationManager.Instance.GetSound (m_index));
			if (isPlaying)
			{
				m_audioSource.Play();
			}

			// A false result means no clip was found for the current language.
			return m_audioSource.clip != null;
		}
	}
}
