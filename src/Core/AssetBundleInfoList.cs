/*
 * Serializable asset storing bundle entries, each an alias, a download URL and a version number.
 * ContentLoader.DownloadBundleAssets reads the list, using the alias as the lookup key and the
 * version for the cache.
 */
namespace Cyvatix.Core
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Список ассетов.
	/// </summary>
	[System.Serializable]
	public class AssetBundleInfoList : ScriptableObject
	{
		[System.Serializable]
		public class AssetBundleInfo
		{
			[SerializeField]
			private string m_alias;
			[SerializeField]
			private string m_url;
			[SerializeField]
			private int m_version = 1;

			public AssetBundleInfo( string newAlias, string newUrl, int newVersion )
			{
				m_alias = newAlias;
				m_url = newUrl;
				m_version = newVersion;
			}

			public string Alias { get { return m_alias; } }
			public string Url { get { return m_url; } }
			public int Version { get { return m_version; } }
		}

		[HideInInspector, SerializeField]
		private List< AssetBundleInfo > m_assetBundles = new List< AssetBundleInfo >();

		/// <summary>
		/// Быстрый доступ к бандлу.
		/// </summary>
		public List< AssetBundleInfo > Bundles
		{
			// Returns the stored list itself, so changes made through it alter the asset's data.
			get { return m_assetBundles; }
		}

		/// <summary>
		/// Добавить инфу о бандле.
		/// </summary>
		/// <param name="alias">Псевдоним бандла.</param>
		/// <param name="url">Адрес бандла.</param>
		/// <param name="version">Версия бандла.</param>
		public void AddBundleInfo( string alias, string url, int version )
		{
			// Nothing checks for duplicates here; a repeated alias is skipped with a warning when
			// the list is downloaded.
			var l_info = new AssetBundleInfo( alias, url, version );
			m_assetBundles.Add( l_info );
		}
	}
}
