/*
 * Gives the named constants of the ConstSettings asset for the running platform, loaded from the
 * Resources folder (the first asset whose platform matches).
 */
using System.Linq;
using UnityEngine;

namespace Cyvatix.Core
{
	public class GlobalConst : SingletonGlobal<GlobalConst>
	{
		private ConstSettings m_settings = null;

		/// <summary>
		/// The settings for the running platform, or null when there is none.
		/// </summary>
		public ConstSettings Settings
		{
			get
			{
				if (m_settings == null)
				{
					ConstSettings.Platforms platform = CurrentPlatform();
					m_settings = Resources.LoadAll<ConstSettings>(string.Empty).FirstOrDefault(s => s.Platform == platform);
					if (m_settings == null)
					{
						Log.Warning("Настройки констант для платформы {0} не найдены.", platform);
					}
				}
				return m_settings;
			}
		}

		/// <summary>
		/// The value of the named constant, or null when the settings or the constant are missing.
		/// </summary>
		public string GetString(string name)
		{
			ConstSettings.ConstInfo info = Settings == null ? null : Settings.GetConstInfo(name);
			return info == null ? null : info.Value;
		}

		private static ConstSettings.Platforms CurrentPlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:     return ConstSettings.Platforms.WINDOWS;
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.OSXEditor:         return ConstSettings.Platforms.OSX;
				case RuntimePlatform.IPhonePlayer:      return ConstSettings.Platforms.IOS;
				case RuntimePlatform.Android:           return ConstSettings.Platforms.ANDROID;
				case RuntimePlatform.BlackBerryPlayer:  return ConstSettings.Platforms.BLACK_BERRY;
				case RuntimePlatform.WSAPlayerX86:      return ConstSettings.Platforms.WINDOWS_STOR;
				case RuntimePlatform.WP8Player:         return ConstSettings.Platforms.WINDOWS_PHONE8;
				case RuntimePlatform.PSP2:              return ConstSettings.Platforms.PS_VITA;
				default:                                return ConstSettings.Platforms.LINUX;
			}
		}
	}
}
