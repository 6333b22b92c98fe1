/*
 * Base for a component of which one instance lives in a scene. Instance gives the live one; the
 * first one to wake is kept and a later one is removed. Unlike SingletonGlobal it is not kept
 * across scene loads. Subclasses use OnAwaken and OnDestroyed instead of Awake and OnDestroy.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public class SingletonLocal<T> : MonoBehaviour where T : SingletonLocal<T>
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
			OnKept();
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

		/// <summary>
		/// Runs when this instance is kept, before OnAwaken.
		/// </summary>
		private protected virtual void OnKept()
		{
		}

		protected virtual void OnAwaken()
		{
		}

		protected virtual void OnDestroyed()
		{
		}
	}
}
