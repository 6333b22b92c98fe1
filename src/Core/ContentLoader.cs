/*
 * Downloads asset bundles described by alias, URL and version, keeps each loaded bundle under its
 * alias, and loads assets from them on request. DownloadBundleAssets starts one cached-or-fresh
 * download per unique alias and hands them to a coroutine that reports averaged progress every
 * half second. When every download is done, AddDownloadedBundleAssets registers the bundles that
 * succeeded and raises per-bundle and final events. Lookup, load and unload all go through the
 * alias map and answer null or false for an alias that is not loaded, while asynchronous loads
 * deliver a name-to-object map through OnAssetLoaded.
 */
namespace Cyvatix.Core
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;

	/// <summary>
	/// Контейнер Asset bundle.
	/// </summary>
	public class ContentLoader : SingletonGlobal< ContentLoader >
	{
		/// <summary>
		/// Carries the bundle alias and a map from asset name to loaded object.
		/// </summary>
		[System.Serializable]
		public class EventAssetLoaded : UnityEvent< string, Dictionary< string, Object > > {	}
		/// <summary>
		/// Arguments are the download URL, the bundle alias and whether the bundle was registered.
		/// </summary>
		[System.Serializable]
		public class EventBundleDownloaded : UnityEvent< string, string, bool > { }

		/// <summary>
		/// Событие прогресса закачки.
		/// </summary>
		public EventFloat OnDownloadProgress;
		/// <summary>
		/// Событие выполнения асинхронного запроса.
		/// </summary>
		public EventAssetLoaded OnAssetLoaded;
		/// <summary>
		/// Событие завершения закачки.
		/// </summary>
		public EventBundleDownloaded OnBundleDownloaded;
		/// <summary>
		/// Событие закачки всех бандлов в списке.
		/// </summary>
		public UnityEvent OnDownloadFinished;

		/// <summary>
		/// Alias-to-bundle map shared by every method; entries are added only after a successful
		/// download and removed by Unload or UnloadAll.
		/// </summary>
		private Dictionary< string, AssetBundle > m_assetBase = new Dictionary< string, AssetBundle >();

		/// <summary>
		/// Получить массив всех псевдонимов закачанных бандлов.
		/// </summary>
		public string[] BundleAssetsNames
		{
			get
			{
				// The keys are copied into a new array, so callers get a snapshot that later
				// downloads or unloads do not change.
				var keys = m_assetBase.Keys;
				string[] names = new string[keys.Count];
				keys.CopyTo( names, 0 );
				return names;
			}
		}

		//-------------------------------------
		// Работа с бандлами
		//-------------------------------------

		/// <summary>
		/// Получить все имена ассетов в бандле.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <returns>Массив имен ассетов.</returns>
		public string[] GetAssetNames( string bundleName )
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return null;

			return l_bundle.GetAllAssetNames();
		}

		/// <summary>
		/// Получить все имена ассетов в бандле.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <returns>Массив имен ассетов.</returns>
		public string[] GetScenePaths( string bundleName )
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return null;

			// Returns the scene paths the bundle holds rather than asset names, though the lookup
			// follows the same pattern.
			return l_bundle.GetAllScenePaths();
		}

		/// <summary>
		/// Получить ассет из бандла.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <param name="assetName">Имя ассета.</param>
		/// <returns>Если запрашиваемый объект существует, то возвращает его, иначе null.</returns>
		public Object LoadAsset( string bundleName, string assetName )
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return null;

			return l_bundle.LoadAsset( assetName );
		}

		/// <summary>
		/// Получить ассет из бандла.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <param name="assetName">Имя ассета.</param>
		/// <returns>Если запрашиваемый объект существует, то возвращает его, иначе null.</returns>
		public T LoadAsset< T >( string bundleName, string assetName )
			where T : Object
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return null;

			return l_bundle.LoadAsset< T >( assetName );
		}

		/// <summary>
		/// Получить все ассеты из бандла.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <returns>Массив ассетов.</returns>
		public Object[] LoadAllAsset( string bundleName )
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return null;

			return l_bundle.LoadAllAssets();
		}

		/// <summary>
		/// Получить все ассеты из бандла.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <returns>Массив ассетов.</returns>
		public T[] LoadAllAsset< T >( string bundleName )
			where T : Object
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return null;

			return l_bundle.LoadAllAssets< T >();
		}

		/// <summary>
		/// Загрузить ассет из бандла в асинхронном режиме.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <param name="assetName">Имя ассета.</param>
		/// <returns>Результат операции.</returns>
		public bool LoadAssetAsync( string bundleName, string assetName )
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return false;

			// A true result only means the request was started; the object arrives later through
			// OnAssetLoaded, keyed by the assetName passed here.
			var l_request = l_bundle.LoadAssetAsync( assetName );
			StartCoroutine( CoroutineAsyncRequestAsset( bundleName, assetName, l_request ) );
			return true;
		}

		/// <summary>
		/// Загрузить ассет из бандла в асинхронном режиме.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <param name="assetName">Имя ассета.</param>
		/// <returns>Результат операции.</returns>
		public bool LoadAssetAsync< T >( string bundleName, string assetName )
			where T : Object
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return false;

			var l_request = l_bundle.LoadAssetAsync< T >( assetName );
			StartCoroutine( CoroutineAsyncRequestAsset( bundleName, assetName, l_request ) );
			return true;
		}

		/// <summary>
		/// Загрузить все ассеты из бандла в асинхронном режиме.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <returns>Результат операции.</returns>
		public bool LoadAllAssetAsync( string bundleName )
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return false;

			var l_request = l_bundle.LoadAllAssetsAsync();
			// Names are taken now and later paired with the loaded objects by position, so the map
			// keys follow GetAllAssetNames order.
			var l_names = l_bundle.GetAllAssetNames();
			StartCoroutine( CoroutineAsyncRequestAll( bundleName, l_names, l_request ) );
			return true;
		}

		/// <summary>
		/// Загрузить все ассеты из бандла в асинхронном режиме.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <returns>Результат операции.</returns>
		public bool LoadAllAssetAsync< T >( string bundleName )
			where T : Object
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return false;

			var l_request = l_bundle.LoadAllAssetsAsync< T >();
			// Only the names of assets of type T, so that they pair with the loaded objects.
			var l_names = System.Array.FindAll( l_bundle.GetAllAssetNames(), l_name => l_bundle.LoadAsset< T >( l_name ) != null );
			StartCoroutine( CoroutineAsyncRequestAll( bundleName, l_names, l_request ) );
			return true;
		}

		/// <summary>
		/// Выгрузить бандл из памяти.
		/// </summary>
		/// <param name="bundleName">Имя бандла.</param>
		/// <param name="unloadEverything">Выгрузка всех закачанных из бандла ассетов.</param>
		/// <returns>Результат операции.</returns>
		public bool Unload( string bundleName, bool unloadEverything )
		{
			AssetBundle l_bundle;
			if ( !m_assetBase.TryGetValue( bundleName, out l_bundle ) ) return false;

			// Removing the alias first makes later lookups fail at once. With unloadEverything
			// true, Unity also destroys objects already loaded from the bundle; otherwise those
			// objects stay but lose their link to it.
			m_assetBase.Remove( bundleName );
			l_bundle.Unload( unloadEverything );
			return true;
		}

		/// <summary>
		/// Выгрузить все бандлы из памяти.
		/// </summary>
		/// <param name="unloadEverything">Выгрузка всех закачанных из бандлов ассетов.</param>
		public void UnloadAll( bool unloadEverything )
		{
			// Bundles are unloaded inside the loop and the map is cleared afterwards, because a
			// dictionary cannot be changed while it is enumerated.
			foreach ( var l_bundle in m_assetBase.Values )
				l_bundle.Unload( unloadEverything );

			m_assetBase.Clear();
		}

		/// <summary>
		/// Закачать все ассеты бандлов из списка.
		/// </summary>
		/// <param name="bundleInfoList">Бандл-файл.</param>
		public void DownloadBundleAssets( AssetBundleInfoList bundleInfoList )
		{
			if ( bundleInfoList == null ) return;

			DownloadBundleAssets( bundleInfoList.Bundles );
		}

		/// <summary>
		/// Закачать все ассеты бандлов из списка.
		/// </summary>
		/// <param name="listAssets">Список бандлов.</param>
		public void DownloadBundleAssets( List< AssetBundleInfoList.AssetBundleInfo > listAssets )
		{
			// A null or empty list returns at once, so none of the download events fire for it.
			if ( listAssets == null || listAssets.Count == 0 ) return;

			Dictionary< string, WWW > l_buffer = new Dictionary< string, WWW >();

			foreach ( var l_bundle in listAssets )
			{
				// Within one call the first entry for an alias wins and later ones are skipped.
				// Aliases already loaded by an earlier call are still downloaded and are turned
				// away only at registration.
				if ( l_buffer.ContainsKey( l_bundle.Alias ) )
				{
					Log.Warning( "Бандл с псевдонимом {0} уже присутствует в списке закачиваемых.", l_bundle.Alias );
					continue;
				}

				// The version number selects the cached copy: the same URL and version load from
				// the local cache, and a different version downloads again.
				WWW l_www = WWW.LoadFromCacheOrDownload( l_bundle.Url, l_bundle.Version );
				l_buffer.Add( l_bundle.Alias, l_www );
			}

			StartCoroutine( CoroutineDownloadBundleAssets( l_buffer ) );
		}

		//-------------------------------------
		// Coroutine's
		//-------------------------------------

		private IEnumerator CoroutineAsyncRequestAsset( string bundle, string asset, AssetBundleRequest request )
		{
			// Polling every half second means the callback can come up to that long after the load
			// has finished.
			while ( !request.isDone )
				yield return new WaitForSeconds( 0.5f );

			var l_objects = new Dictionary< string, Object >();
			l_objects.Add( asset, request.asset );

			OnAssetLoaded.Invoke( bundle, l_objects );
			yield return null;
		}

		private IEnumerator CoroutineAsyncRequestAll( string bundle, string[] names, AssetBundleRequest request )
		{
			while ( !request.isDone )
				yield return new WaitForSeconds( 0.5f );

			var l_objects = new Dictionary< string, Object >();
			for ( int l_index = 0; l_index < names.Length; l_index++ )
				l_objects.Add( names[l_index], request.allAssets[l_index] );

			OnAssetLoaded.Invoke( bundle, l_objects );
			yield return null;
		}

		private IEnumerator CoroutineDownloadBundleAssets( Dictionary< string, WWW > wwwList )
		{
			// Never zero here, because the caller returns on an empty list and always adds the
			// first entry for each alias.
			int l_total = wwwList.Count;
			bool l_isFinished = false;
			//Рассчитать прогресс
			while ( !l_isFinished )
			{
				l_isFinished = true;
				float l_totalProgress = 0;

				foreach ( var l_element in wwwList )
				{
					WWW l_www = l_element.Value;
					l_totalProgress += l_www.progress;
					l_isFinished = l_isFinished && l_www.isDone;
				}

				// Progress is the mean of all downloads; for example, three downloads at 1.0, 0.5
				// and 0 report 0.5.
				l_totalProgress /= l_total;

				OnDownloadProgress.Invoke( l_totalProgress );
				// The wait comes after the report, so the progress computed once all downloads are
				// done is sent, and another half second passes before the bundles are registered.
				yield return new WaitForSeconds( 0.5f );
			}

			AddDownloadedBundleAssets( wwwList );
		}

		private void AddDownloadedBundleAssets( Dictionary< string, WWW > wwwList )
		{
			foreach ( var l_element in wwwList )
			{
				WWW l_www = l_element.Value;
				string l_key = l_element.Key;

				// A failed download is logged and reported as false, but it stops neither the
				// other bundles nor the final event.
				if ( l_www.error != null )
				{
					Log.Warning( l_www.error );
					OnBundleDownloaded.Invoke( l_www.url, l_key, false );
					continue;
				}

				AssetBundle l_bundle = l_www.assetBundle;
				if ( l_bundle == null )
				{
					OnBundleDownloaded.Invoke( l_www.url, l_key, false );
					continue;
				}

				// An alias already held from an earlier download keeps its old bundle; this one
				// is unloaded with a warning and no OnBundleDownloaded call.
				if ( m_assetBase.ContainsKey( l_key ) )
				{
					Log.Warning( "Бандл с псевдонимом {0} уже присутствует в списке загруженных.", l_key );
					l_bundle.Unload( false );
					continue;
				}

				m_assetBase.Add( l_key, l_bundle );
				OnBundleDownloaded.Invoke( l_www.url, l_key, true );
			}

			// The bundles stay loaded when their downloads are let go.
			foreach ( var l_www in wwwList.Values )
				l_www.Dispose();

			// Raised once per DownloadBundleAssets call that started downloads, whatever the
			// individual results.
			OnDownloadFinished.Invoke();
		}
	}
}
