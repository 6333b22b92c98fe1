using UnityEngine;

namespace Cyvatix.Localization
{
	/// <summary>
	/// Native methods container class.
	/// </summary>
	public static class NativeMethods
	{
		/// <summary>
		/// Gets system language.
		/// </summary>
		public static string SystemLanguage
		{
			get
			{
				return ParsePlatformLanguage();
			}
		}

		/// <summary>
		/// Gets current platform system language.
		/// </summary>
		/// <returns>Current platform system language.</returns>
		private static string ParsePlatformLanguage()
		{
			// The language comes from the default Java Locale string, such as "en_US", so this
			// only works where the Android Java bridge exists.
			using (AndroidJavaClass jc = new AndroidJavaClass ("java/util/Locale"))
			using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject> ("getDefault"))
			{
				return jo.Call<string> ("toString");
			}
		}
	}
}
