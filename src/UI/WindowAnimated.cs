/*
 * A window whose opening and closing play through Animator triggers. Open and Close refuse an
 * empty trigger, so the default argument always fails. Close only disables input: IsOpen stays
 * true until the close animation's end handler releases focus and raises OnDidClose.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Cyvatix.Core;

namespace Cyvatix.UI
{
	[RequireComponent(typeof(Animator))]
	public class WindowAnimated : WindowBase
	{
		private Animator animator;
		
		private Animator Animator
		{
			get 
			{
				if(this.animator == null)
				{
					this.animator = GetComponent<Animator>();
					if(this.animator == null)
					{
						Log.Error("Компонент Animator не найден в окне '{0}'.", this.name);
						return null;
					}
				}
				return this.animator;
			}
		}

		public override bool Open(string triggerName = "")
		{
			if(this.IsOpen || triggerName == string.Empty)
			{
				return false;
			}
			OnWillOpen.Invoke(this);
			// IsOpen is set before SetFocus, which refuses windows that are not open.
			this.IsOpen = true;
			this.DoCheckInput = true;
			this.transform.SetAsLastSibling();
			WindowManager.Instance.SetFocus(this);
			Animator.SetTrigger(triggerName);
			return true;
		}
		
		public override bool Close(string triggerName = "")
		{
			if(!this.IsOpen || triggerName == string.Empty)
			{
				return false;
			}
			this.DoCheckInput = false;
			Animator.SetTrigger(triggerName);
			return true;
		}

		protected virtual void HandleOpenAnimationStart()
		{

		}

		protected virtual void HandleOpenAnimationEnd()
		{
			OnDidOpen.Invoke(this);
		}
		protected virtual void HandleCloseAnimationStart()
		{
			OnWillClose.Invoke(this);
		}
		protected virtual void HandleCloseAnimationEnd()
		{
			// Focus is released before IsOpen is cleared, because UnsetFocus also refuses closed
			// windows.
			WindowManager.Instance.UnsetFocus(this);
			this.IsOpen = false;
			OnDidClose.Invoke(this);
		}
	}
}
