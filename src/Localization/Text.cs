using Cyvatix.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Cyvatix.Localization
{
	[ExecuteInEditMode]
	public class Text : Object
	{
		/// <summary>
		/// Reference to the text that should be localized.
		/// </summary>
		[SerializeField]
		[Tooltip ("Ссылка на локализуемый текст.")]
		private UnityEngine.UI.Text m_text = null;

		/// <summary>
		/// Awake function.
		/// </summary>
		protected override void Awake()
		{
			m_text = m_text ?? GetComponent<UnityEngine.UI.Text>();

			if (m_text == null)
			{
				Log.Warning ("Компонент Text не найден.");
			}

			base.Awake();
		}

		/// <summary>
		/// Updates text value.
		/// </summary>
		protected override bool UpdateValue()
		{
			if (m_text == null)
			{
				return false;
			}

			// Задаем в тексте новое значение.
			m_text.text = (m_index < 0 ? LocalizationManager.Instance.GetText (KeyName, out m_index) : LocalizationManager.Instance.GetText (m_index));

			return m_text.text != string.Empty;
		}
	}
}
