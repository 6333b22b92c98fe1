/*
 * Parameterless methods that can be bound to UnityEvents such as button clicks. Each one passes
 * the window name and trigger set in the inspector to WindowManager and ignores the result. With
 * the empty default triggers, animated windows refuse to open or close.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Cyvatix.Core;

namespace Cyvatix.UI
{
	[DisallowMultipleComponent]
	public class WindowController : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("Имя управляемого окна.")]
		protected string m_windowName = string.Empty;

		[SerializeField]
		[Tooltip("Триггер анимации открытия окна.")]
		protected string m_animGroupOpen = string.Empty;

		[SerializeField]
		[Tooltip("Триггер анимации закрытия окна.")]
		protected string m_animGroupClose = string.Empty;

		public void OpenWindow()
		{
			WindowManager.Instance.OpenWindow(this.m_windowName, this.m_animGroupOpen);
		}

		public void OpenModalWindow()
		{
			WindowManager.Instance.OpenModalWindow(this.m_windowName, this.m_animGroupOpen);
		}

		public void CloseWindow()
		{
			WindowManager.Instance.CloseWindow(this.m_windowName, this.m_animGroupClose);
		}
	}
}
