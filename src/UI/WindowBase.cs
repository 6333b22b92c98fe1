/*
 * Base for windows that WindowManager opens, closes and focuses. Input is switched on and off
 * through the CanvasGroup, the six events report the open, close and focus steps, and subclasses
 * decide how Open and Close play out. Releasing the pointer over the window focuses it through the
 * manager. The manager then selects this object, which brings the window to the front and raises
 * OnFocus.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Cyvatix.Core;

namespace Cyvatix.UI
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(CanvasGroup))]
	public abstract class WindowBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
	{
		[Serializable]
		[System.Runtime.InteropServices.ComVisible(false)]
		public class WindowEvent : UnityEvent<WindowBase> { }

		private CanvasGroup canvasGroup;

		public abstract bool Open(string triggerName = "");
		public abstract bool Close(string triggerName = "");

		[HideInInspector]
		public WindowEvent OnWillOpen = new WindowEvent();
		[HideInInspector]
		public WindowEvent OnDidOpen = new WindowEvent();
		[HideInInspector]
		public WindowEvent OnWillClose = new WindowEvent();
		[HideInInspector]
		public WindowEvent OnDidClose = new WindowEvent();
		[HideInInspector]
		public WindowEvent OnFocus = new WindowEvent();
		[HideInInspector]
		public WindowEvent OnBlur = new WindowEvent();

		public virtual bool DoCheckInput
		{
			get 
			{
				// True only when both flags are set. The setter always writes both together.
				return CanvasGroup.interactable && CanvasGroup.blocksRaycasts;
			}
			set 
			{
				CanvasGroup.interactable = value;
				CanvasGroup.blocksRaycasts = value;
			}
		}
		public virtual bool IsOpen
		{
			get;
			protected set;
		}
		public virtual bool IsFocused
		{
			get 
			{
				// False for every window while the manager's focus handling is off, because
				// FocusedWindow is then null.
				return WindowManager.Instance.FocusedWindow == this;
			}
		}
		protected virtual CanvasGroup CanvasGroup
		{
			get 
			{
				if (canvasGroup == null)
				{
					canvasGroup = GetComponent<CanvasGroup>();
					if (canvasGroup == null)
					{
						Log.Error("Компонент CanvasGroup не найден в окне '{0}'.", this.name);
						return null;
					}
				}
				return canvasGroup;
			}
		}
		public virtual void OnPointerDown(PointerEventData baseEvent)
		{
			// This is empty, but it is needed for the EventSystem to send OnPointerUp here.
			return;
		}
		public virtual void OnPointerUp(PointerEventData baseEvent)
		{
			WindowManager.Instance.SetFocus(this);
		}
		public virtual void OnSelect(BaseEventData baseEvent)
		{
			transform.SetAsLastSibling();
			this.OnFocus.Invoke(this);
		}

		public virtual void OnDeselect(BaseEventData baseEvent)
		{
			this.OnBlur.Invoke(this);
		}

		protected virtual void Awake()
		{
			return;
		}
	}
}
