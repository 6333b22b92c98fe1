using System;
using UnityEngine;

namespace Cyvatix.WebServices
{
	public interface IInitialization
	{
		bool IsInitialized { get; }

		void Initialize(ScriptableObject settings, Action<bool> onResult = null);

		void Release(Action<bool> onResult = null);
	}
}
