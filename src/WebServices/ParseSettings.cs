using UnityEngine;

namespace Cyvatix.WebServices
{
	/// <summary>
	/// Настройки библиотеки Parse.
	/// </summary>
	public class ParseSettings : ScriptableObject
	{
		#region Поля

		/// <summary>
		/// Идентификатор приложения.
		/// </summary>
		[SerializeField]
		[Tooltip("Идентификатор приложения.")]
		public string m_applicationID = string.Empty;

		/// <summary>
		/// Ключ .NET.
		/// </summary>
		[SerializeField]
		[Tooltip("Ключ .NET.")]
		public string m_dotnetKey = string.Empty;

		#endregion
	}
}
