/*
 * A window that opens and closes at once, without animation. It toggles the GameObject, alpha and
 * input, and raises both the will and did events within the same call.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Cyvatix.Core;

namespace Cyvatix.UI
{
	public class WindowStatic : WindowBase
	{
		public override bool Open(string triggerName = "")
		{
			if(this.IsOpen)
			{
				return false;
			}
			OnWillOpen.Invoke(this);
			gameObject.SetActive(true);
			this.IsOpen = true;
			this.DoCheckInput = true;
			this.CanvasGroup.alpha = 1f;
			transform.SetAsLastSibling();
			WindowManager.Instance.SetFocus(this);
			OnDidOpen.Invoke(this);
			return true;
		}
		
		public override bool Close(string triggerName = "")
		{
			if(!this.IsOpen)
			{
				return false;
			}
			OnWillClose.Invoke(this);
			// Focus is released before IsOpen is cleared, because UnsetFocus refuses closed
			// windows.
			WindowManager.Instance.UnsetFocus(this);
			this.IsOpen = false;
			this.DoCheckInput = false;
			this.CanvasGroup.alpha = 0f;
			gameObject.SetActive(false);
			OnDidClose.Invoke(this);
			return true;
		}
	}
}
