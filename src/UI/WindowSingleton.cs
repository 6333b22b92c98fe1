/*
 * Keeps one window alive across scene loads. After each load it registers the window with the new
 * scene's WindowManager and destroys any windows there with the same name, so the kept instance
 * replaces the scene's copy.
 */
using UnityEngine;
using Cyvatix.Core;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace Cyvatix.UI
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(WindowBase))]
	public class WindowSingleton : MonoBehaviour 
	{
		protected WindowBase m_windowBase;
		
		protected virtual void Awake()
		{
			DontDestroyOnLoad(this);
			this.m_windowBase = GetComponent<WindowBase>();
			if(this.m_windowBase == null)
			{
				Log.Error("Компонент WindowBase не найден.");
			}
		}

		protected virtual void Start()
		{
			this.DestroyCopies();
		}

		private void Update()
		{
			if(Application.isLoadingLevel)
			{
				// Moves the window to the root while a level loads, so it is not torn down with
				// its old parent's hierarchy.
				transform.SetParent(null);
			}
		}
		
		protected virtual void OnLevelWasLoaded(int levelIndex)
		{
			WindowManager.Instance.AddWindow(m_windowBase);
			this.DestroyCopies();
		}

		protected virtual void DestroyCopies()
		{
			List<WindowBase> windows = WindowManager.Instance.Windows;
			for(int i = 0; i < windows.Count; ++i)
			{
				if(windows[i].name == this.name && windows[i] != this.m_windowBase)
				{
					// Destroyed at once so that the refresh below no longer finds the copies.
					DestroyImmediate(windows[i].gameObject);
				}
			}
			WindowManager.Instance.UpdateWindowsList();
		}
	}
}
