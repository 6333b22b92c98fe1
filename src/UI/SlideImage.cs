/*
 * A slide that shows a texture in a UI Image and animates through a bool Animator parameter named
 * by ShowTriggerName. Show and Hide raise the will-events and flip the bool. OnDidShow and
 * OnDidHide are raised only by the two private animation handlers, which no code here calls, so
 * the clips must reach them for a controller chain to advance. Initialize builds the slide from
 * one config entry.
 */
using Cyvatix.Core;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;

namespace Cyvatix.UI
{
	[RequireComponent(typeof(Animator))]
	[RequireComponent(typeof(Image))]
	public class SlideImage : SlideBase, IPointerDownHandler, IPointerUpHandler
	{
		[Tooltip("Имя триггера открытия слайда.")]
		[SerializeField]
		public string m_showTriggerName;

		private Image m_image;
		private Animator m_animator;

		public override bool IsVisible
		{
			get 
			{
				return this.gameObject.activeSelf;
			}
		}

		public Image Image
		{
			get 
			{
				if(this.m_image != null)
				{
					return this.m_image;
				}
				this.m_image = GetComponent<Image>();
				if(this.m_image == null)
				{
					this.m_image = gameObject.AddComponent<Image>();
				}
				return this.m_image;
			}
		}

		public string Path
		{
			get
			{
				return string.Empty;
			}
		}

		public string ShowTriggerName
		{
			get 
			{
				return this.m_showTriggerName;
			}
			set
			{
				this.m_showTriggerName = value;
			}
		}

		public Animator Animator
		{
			get 
			{
				if(this.m_animator != null)
				{
					return this.m_animator;
				}
				this.m_animator = GetComponent<Animator>();
				return this.m_animator;
			}
		}

		public override bool Show()
		{
			// OnWillShow fires before the Animator check, so its listeners run even when Show
			// returns false.
			OnWillShow.Invoke(this);
			if (Animator == null)
			{
				return false;
			}
			gameObject.SetActive(true);
			Animator.SetBool(ShowTriggerName, true);
			return Animator.GetBool(ShowTriggerName);
		}

		public override bool Hide()
		{
			// Stops any pending auto-change timer started on this slide, so an early click-skip is
			// not followed by a second Hide.
			StopAllCoroutines();
			OnWillHide.Invoke(this);
			if(Animator == null)
			{
				return false;
			}
			Animator.SetBool(ShowTriggerName, false);
			return !Animator.GetBool(ShowTriggerName);
		}

		/// <summary>
		/// This is empty, but the EventSystem sends pointer-up only to an object that handles
		/// pointer-down.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			return;
		}
		public void OnPointerUp (PointerEventData eventData)
		{
			if (m_controller != null && m_controller.DoClickSkip)
			{
				this.Hide();
			}
		}

		public override void Initialize (Dictionary<string, object> parameter)
		{
			if (parameter == null)
			{
				return;
			}
			object pathObject;
			if (!parameter.TryGetValue("path", out pathObject))
			{
				Log.Warning("В структуре не найдено поле path.");
				return;
			}
			Texture2D texture = WWWLoader.LoadTexture((string)pathObject);
			if (texture == null)
			{
				Log.Error("Ошибка загрузки текстуры из ресурсов.");
				return;
			}
			var image = GetComponent<Image>();
			ShowTriggerName = "Show";
			name = "Slide";
			// The sprite covers the whole texture with a centred pivot, and the rect takes the
			// texture's pixel size: an 800x600 texture gives an 800x600 rect.
			image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
			image.rectTransform.sizeDelta = new Vector2 (texture.width, texture.height);

			object lifeTime;
			if (!parameter.TryGetValue("life_time", out lifeTime))
			{
				Log.Warning("В структуре не найдено поле life_time.");
				return;
			}
			// Json.NET reads 2.5 as a double and 5 as a long, and both become a float LifeTime. A
			// missing value or one of another type leaves LifeTime unchanged, although the image
			// has already been set.
			if (lifeTime.GetType() == typeof(double))
			{
				this.LifeTime = (float)(double)lifeTime;
				return;
			}
			if (lifeTime.GetType() == typeof(long))
			{
				this.LifeTime = (long)lifeTime;
				return;
			}
			Log.Warning("В поле life_time не содержится значение вещественного типа.");
		}
		private void HandleShowAnimationFinished()
		{
			this.OnDidShow.Invoke(this);
		}
		private void HandleHideAnimationFinished()
		{
			gameObject.SetActive(false);
			this.OnDidHide.Invoke(this);
		}
	}
}
