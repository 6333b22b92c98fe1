using Cyvatix.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Runtime.InteropServices;

namespace Cyvatix.UI
{
	/// <summary>
	/// Keeps track of the windows under it and of the stack of open window states used for
	/// modality.
	/// </summary>
	[ComVisible(false)]
	[DisallowMultipleComponent]
	public class WindowManager : SingletonLocal<WindowManager>
	{
		/// <summary>
		/// A record in the open stack. isEnabled holds the input state to restore when a modal
		/// above it closes.
		/// </summary>
		public class WindowState
		{
			public WindowBase window;
			public bool isModal;
			public bool isEnabled;
		}

		[Serializable]
		public class WindowToOpen
		{
			[Tooltip("Указатель на окно.")]
			public WindowBase window;
			[Tooltip("Название триггера открытия.")]
			public string openTrigger = string.Empty;
		}
		
		[Tooltip("Флаг обработки фокуса.")]
		[SerializeField]
		private bool isFocusable;

		private WindowBase focusedWindow;
		private bool isWindowRegistrationComplete = false;
		private List<WindowState> windowsStates = new List<WindowState>();

		[SerializeField]
		private List<WindowToOpen> openWindowsList = new List<WindowToOpen>();
		
		[HideInInspector]
		[SerializeField]
		private List<WindowBase> windows = new List<WindowBase>();
		
		public List<WindowBase> Windows
		{
			get
			{
				return this.windows;
			}
		}
		
		public WindowBase[] OpenWindows
		{
			get 
			{
				return this.Windows.FindAll((window) =>
					{
						return window.IsOpen;
					}
				).ToArray();
			}
		}

		public WindowBase FocusedWindow
		{
			get 
			{
				return this.isFocusable ? this.focusedWindow : null;
			}
		}

		/// <summary>
		/// Looks a window up by GameObject name, registering the children first if that has not
		/// been done. Logs an error and returns null when nothing matches.
		/// </summary>
		public WindowBase GetWindow(string windowName)
		{
			if (!this.isWindowRegistrationComplete)
			{
				this.UpdateWindowsList();
			}
			WindowBase window = this.Windows.Find(element => element.name == windowName);
			if (window == null)
			{
				Log.Error("Windows '{0}' not found.", windowName);
			}
			return window;
		}

		public bool OpenWindow(string windowName, string trigger = "")
		{
			var window = this.GetWindow(windowName);
			if (window == null || !window.Open(trigger))
			{
				return false;
			}
			windowsStates.Add(new WindowState(){ window = window, isEnabled = window.DoCheckInput});
			return true;
		}
		
		public bool OpenModalWindow(string windowName, string trigger = "")
		{
			var window = this.GetWindow(windowName);
			if (window == null || !window.Open(trigger))
			{
				return false;
			}
			DeactivateWindowsBelow();
			windowsStates.Add(
				new WindowState()
				{ 
					window = window,
					isModal = true,
					isEnabled = window.DoCheckInput
				}
			);
			return true;
		}

		public bool CloseWindow(string windowName, string trigger = "")
		{
			var window = this.GetWindow(windowName);
			if (window == null || !window.Close(trigger))
			{
				return false;
			}
			// Records are searched by window, so a window that is open twice leaves its later
			// record behind. A window closed again before its animation ends, or opened without
			// the manager, has no record left.
			var state = windowsStates.Find(winState => winState.window == window);
			windowsStates.Remove(state);
			if (state == null || !state.isModal)
			{
				return true;
			}
			// A window that is already closed re-enables the windows below at once. One still
			// playing its close animation does so when OnDidClose fires.
			if (!window.IsOpen)
			{
				ActivateWindowsBelow();
			}
			else
			{
				window.OnDidClose.AddListener(HandleWindowDidClosed);
			}
			return true;
		}

		/// <summary>
		/// Closes with the default empty trigger, so animated windows reject it and stay open;
		/// their records stay, and they get back the input that closed modals above them took.
		/// </summary>
		public void CloseAllWindows()
		{
			windowsStates.RemoveAll(state =>
				{
					return state.window.Close();
				}
			);
			ActivateWindowsBelow();
		}

		public void AddWindow(WindowBase window)
		{
			if (window == null)
			{
				return;
			}
			// Becoming a child makes the window visible to the GetComponentsInChildren scan that
			// follows.
			window.transform.SetParent(this.transform);
			UpdateWindowsList();
			if(!window.IsOpen)
			{
				return;
			}
			windowsStates.Add(new WindowState() {window = window, isEnabled = window.DoCheckInput});
		}

		public bool DeleteWindow(string windowName)
		{
			var window = this.GetWindow(windowName);
			if(window == null)
			{
				return false;
			}
			this.windows.Remove(window);
			// Its records and the focus go with it, so nothing later reaches the destroyed window.
			this.windowsStates.RemoveAll(state => state.window == window);
			if (this.focusedWindow == window)
			{
				this.focusedWindow = null;
			}
			Destroy(window.gameObject);
			return true;
		}

		public bool SetFocus(string windowName)
		{
			var window = this.GetWindow(windowName);
			return window != null && this.SetFocus(window);
		}

		public bool SetFocus(WindowBase window)
		{
			if (!this.isFocusable || !window.IsOpen)
			{
				return false;
			}
			// Selecting the object raises OnSelect on the window, which raises it and fires
			// OnFocus.
			EventSystem.current.SetSelectedGameObject(window.gameObject);
			this.focusedWindow = window;
			return true;
		}

		public bool UnsetFocus(string windowName)
		{
			var window = this.GetWindow(windowName);
			return window != null && this.UnsetFocus(window);
		}

		public bool UnsetFocus(WindowBase window)
		{
			if (!this.isFocusable || !window.IsOpen)
			{
				return false;
			}
			EventSystem.current.SetSelectedGameObject(EventSystem.current.lastSelectedGameObject);
			this.focusedWindow = null;
			return true;
		}

		public void UpdateWindowsList()
		{
			this.windows = new List<WindowBase>(this.GetComponentsInChildren<WindowBase>());
			this.windowsStates.RemoveAll(state => state.window == null);
			this.isWindowRegistrationComplete = true;
		}

		/// <summary>
		/// Works from the top of the stack down, restoring input until the next modal record. That
		/// modal is restored as well, and the order of the list is kept.
		/// </summary>
		private void ActivateWindowsBelow()
		{
			this.windowsStates.Reverse();
			foreach (var state in this.windowsStates)
			{
				state.window.DoCheckInput = state.isEnabled;
				if (state.isModal)
				{
					break;
				}
			}
			this.windowsStates.Reverse();
		}

		/// <summary>
		/// Saves each window's input state and then disables input, from the top of the stack down
		/// to the next modal record, which is disabled as well.
		/// </summary>
		private void DeactivateWindowsBelow()
		{
			this.windowsStates.Reverse();
			foreach (var state in this.windowsStates)
			{
				state.isEnabled = state.window.DoCheckInput;
				state.window.DoCheckInput = false;
				if (state.isModal)
				{
					break;
				}
			}
			this.windowsStates.Reverse();
		}

		private void HandleWindowDidClosed(WindowBase window)
		{
			window.OnDidClose.RemoveListener(HandleWindowDidClosed);
			this.ActivateWindowsBelow();
		}
		/// <summary>
		/// Windows listed in the inspector are opened at startup, and null entries are dropped
		/// first.
		/// </summary>
		protected override void OnAwaken()
		{
			this.UpdateWindowsList();

			this.openWindowsList.RemoveAll(element => element.window == null);
			foreach (var element in openWindowsList)
			{
				if (element.window.Open(element.openTrigger))
				{
					this.windowsStates.Add(new WindowState(){ window = element.window, isEnabled = element.window.DoCheckInput});
				}
			}

			return;
		}
	}
}
