using Cyvatix.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Cyvatix.Localization
{
	[ExecuteInEditMode]
	public class Texture : Object
	{
		/// <summary>
		/// Reference to the image that should be localized.
		/// </summary>
		[Tooltip ("Ссылка на локализуемое изображение.")]
		[SerializeField]
		private UnityEngine.UI.Image m_image = null;

		/// <summary>
		/// The sprite made by the last update; a sprite set in the inspector is not this one.
		/// </summary>
		private Sprite m_sprite = null;

		/// <summary>
		/// Awake function.
		/// </summary>
		protected override void Awake()
		{
			m_image = m_image ?? GetComponent<UnityEngine.UI.Image>();

			if (m_image == null)
			{
				Log.Warning ("Компонент Image не найден.");
			}

			base.Awake();
		}

		/// <summary>
		/// Updates texture value.
		/// </summary>
		protected override bool UpdateValue()
		{
			if (m_image == null)
			{
				return false;
			}

			// Перезаписываем в спрайте изображения новое значение.
			Texture2D texture = (m_index < 0 ? LocalizationManager.Instance.GetTexture (KeyName, out m_index) : LocalizationManager.Instance.GetTexture (m_index)) as Texture2D;
			if (texture == null)
			{
				return false;
			}
			// The sprite made by the previous update is destroyed first, since each update creates
			// a new one and old ones would pile up.
			UnityEngine.Object.DestroyImmediate (m_sprite);
			// The sprite covers the full texture with its pivot at the centre.
			m_image.sprite = m_sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.one * 0.5f);

			return m_image.sprite != null;
		}
	}
}
