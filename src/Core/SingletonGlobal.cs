/*
 * Base for a component of which one instance lives for the whole run. Instance gives the live
 * one, or creates it on a new GameObject; the first one to wake is kept across scene loads and a
 * later one is removed. Subclasses use OnAwaken and OnDestroyed instead of Awake and OnDestroy.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public class SingletonGlobal<T> : SingletonLocal<T> where T : SingletonGlobal<T>
	{
		public static new T Instance
		{
			get
			{
				if (SingletonLocal<T>.Instance == null)
				{
					new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return SingletonLocal<T>.Instance;
			}
		}

		private protected override void OnKept()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
