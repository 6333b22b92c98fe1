/*
 * Base for a component of which one instance lives for the whole run. Instance gives the live
 * one, or creates it on a new GameObject; the first one to wake is kept across scene loads and a
 * later one is removed. Subclasses use OnAwaken and OnDestroyed instead of Awake and OnDestroy.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public class SingletonGlobal<T> : MonoBehaviour where T : SingletonGlobal<T>
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>();
				}
				if (s_instance == null)
				{
					new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return s_instance;
			}
		}

		public static bool IsInit
		{
			get { return s_instance != null; }
		}

		protected void Awake()
		{
			if (s_instance != null && s_instance != this)
			{
				Destroy(this);
				return;
			}
			s_instance = (T)this;
			DontDestroyOnLoad(gameObject);
			OnAwaken();
		}

		protected void OnDestroy()
		{
			if (s_instance != this)
			{
				return;
			}
			OnDestroyed();
			s_instance = null;
		}

		protected virtual void OnAwaken()
		{
		}

		protected virtual void OnDestroyed()
		{
		}
	}
}
