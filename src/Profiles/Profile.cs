/*
 * A profile is a GameObject whose FieldBase components are collected once in Awake and then looked
 * up by Name and by type.
 */
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.Profiles
{
	public class Profile : MonoBehaviour
	{
		private FieldBase[] m_fields;

		/// <summary>
		/// GetField must only be called after Awake, because m_fields is empty until then.
		/// </summary>
		public T GetField<T>(string settingName) where T : FieldBase
		{
			foreach (FieldBase fieldBase in m_fields)
			{
				if (fieldBase.Name == settingName && fieldBase is T)
				{
					return (T)fieldBase;
				}
			}
			// When no match is found, an error is logged, the editor is paused and null is
			// returned.
			Log.Error("Свойство '{0}' типа '{1}' в профиле '{2}' не найдено.", settingName, typeof(T).FullName, base.name);
			Debug.Break();
			return null;
		}

		private void Awake()
		{
			m_fields = GetComponents<FieldBase>();
		}
	}
}
