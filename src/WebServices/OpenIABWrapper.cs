using System.Collections.Generic;
using System.Linq;
using Cyvatix.Core;
using UnityEngine;
using OnePF;

namespace Cyvatix.WebServices
{
	/// <summary>
	/// Обертка над библиотекой OpenIAB.
	/// Предоставляет интерфейс IConnection, IInitialization, IPurchase.
	/// Хранится в SingletonGlobal.
	/// </summary>
	public class OpenIABWrapper : SingletonGlobal<OpenIABWrapper>, IConnection, IInitialization, IPurchase
	{
		/// <summary>
		/// Обработчик завершения подключения.
		/// </summary>
		private System.Action<bool> m_onConnectResult = (a) => { };
		
		/// <summary>
		/// Обработчик завершения запроса списка продуктов.
		/// </summary>
		private System.Action<bool, HashSet<string>> m_onRequestProductsResult = (a, b) => { };
		
		/// <summary>
		/// Обработчик завершения совершения покупки продукта.
		/// </summary>
		private System.Action<bool> m_onPurchaseProductResult = (a) => { };
		
		/// <summary>
		/// Обработчик завершения восстановления покупок.
		/// </summary>
		private System.Action<bool, HashSet<string>> m_onRestorePurchasesResult = (a, b) => { };
		
		/// <summary>
		/// Восстановленные покупки (после обработки события "OnRestoreSucceededEvent").
		/// </summary>
		private HashSet<string> m_restoredPurchases = new HashSet<string>();

		#region Свойства

		/// <summary>
		/// Возвращает статус инициализации.
		/// </summary>
		public bool IsInitialized
		{
			// Initialization means only that Settings holds an OpenIABSettings; Release clears it,
			// so Initialize can run again afterwards.
			get { return (Settings != null); }
		}

		/// <summary>
		/// Возвращает или задает закрытый статус соединения.
		/// </summary>
		public bool IsConnected
		{
			// Set true only by OnBillingSupportedEvent and false by OnBillingNotSupportedEvent or
			// Disconnect; Connect returning does not make it true.
			get;
			private set;
		}

		/// <summary>
		/// Возвращает или задает ожидание ответа.
		/// </summary>
		public bool IsWaitingResponse
		{
			// One request at a time: Connect, RequestProducts, PurchaseProduct and
			// RestorePurchases all refuse to start while this is true, and each library event
			// handler clears it.
			get;
			private set;
		}

		/// <summary>
		/// Возвращает или задает настройки.
		/// </summary>
		public OpenIABSettings Settings
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Вощвращает покупки.
		/// </summary>
		private Inventory Inventory
		{
			get;
			set;
		}
		
		/// <summary>
		/// Возвращает список восстановленых покупок.
		/// </summary>
		private HashSet<string> RestoredPurchases
		{
			get { return m_restoredPurchases; }
		}

		#endregion

		#region Методы

		/// <summary>
		/// Вызывается в момент пробуждения.
		/// </summary>
		protected override void OnAwaken()
		{
			// Помечаем объект, чтобы его нельзя было увидеть в редакторе.
			gameObject.hideFlags = HideFlags.HideInHierarchy;
		}

		/// <summary>
		/// Вызывается в момент уничтожения.
		/// </summary>
		protected override void OnDestroyed()
		{
			// Release is skipped when not initialized because it would only log a warning.
			if(IsInitialized)
			{
				Log.Info("Будет выполнено освобождение ресурсов.");
				
				// Освобождаем ресурсы.
				Release();
			}
		}

		/// <summary>
		/// Метод интерфейса IInitialization.
		/// Выполняет инициализацию.
		/// </summary>
		public void Initialize(ScriptableObject settings, System.Action<bool> onResult = null)
		{
			// A second Initialize is refused with false rather than replacing the settings; call
			// Release first to swap them.
			if (IsInitialized)
			{
				Log.Warning("Инициализация уже была выполнена.");
				
				if (onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			if (settings == null)
			{
				Log.Error("Параметр 'settings' содержит ошибку.");
				
				if (onResult != null)
				{
					onResult(false);
				}
				
				return;
			}

			// A ScriptableObject of any other type becomes null here and is reported separately
			// from a null argument.
			Settings = settings as OpenIABSettings;

			if (Settings == null)
			{
				Log.Error("Не удалось преобразовать параметр 'settings' к нужному типу.");
				
				if (onResult != null)
				{
					onResult(false);
				}
				
				return;
			}

			// Успешно.
			if (onResult != null)
			{
				onResult(true);
			}
		}

		/// <summary>
		/// Метод интерфейса IInitialization.
		/// Выполняется освобождение ресурсов.
		/// </summary>
		public void Release(System.Action<bool> onResult = null)
		{
			// Release never invokes onResult, neither here nor on success.
			if (!IsInitialized)
			{
				Log.Warning("Инициализация не была выполнена.");
				return;
			}
			
			// Disconnect runs before Settings is cleared so event handlers are unhooked while the
			// settings they read still exist.
			if (IsConnected)
			{
				Disconnect();
			}
			
			// Удаляем настройки.
			Settings = null;
		}

		/// <summary>
		/// Метод интерфейса IConnection.
		/// Осуществляет подключение к библиотеке.
		/// </summary>
		public void Connect(System.Action<bool> onResult = null)
		{
			if(!IsInitialized)
			{
				Log.Warning("Инициализация не была выполнена.");
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}

			if(IsConnected)
			{
				Log.Warning("Соединение уже было установлено.");
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			if(IsWaitingResponse)
			{
				Log.Warning("Библиотека ожидает ответ с сервера.");
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			// Connection is refused up front when the device reports no network, without
			// contacting the library.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Log.Error("Сеть не доступна.");
				
				if (onResult != null)
				{
					onResult (false);
				}
				
				return;
			}
			
			// These store types are rejected because the switch below maps only Android stores.
			// This happens before the handlers are hooked and the component added, so nothing
			// stays in place on this path.
			if (Settings.m_storeType == StoreType.NONE || Settings.m_storeType == StoreType.WINDOWS)
			{
				Log.Error("Указанный тип магазина не соответствует текущей платформе.");
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			// Хук событий.
			OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
			// Handlers are hooked before the library is started so no early billing event is
			// missed; every one of them must be removed again in Disconnect, or when billing is
			// not supported.
			OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
			OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceededEvent;
			OpenIABEventManager.restoreFailedEvent += OnRestoreFailedEvent;
			OpenIABEventManager.transactionRestoredEvent += OnTransactionRestoredEvent;
			
			// Создаем обработчик событий.
			OpenIABEventManager l_eventManager = GetComponent<OpenIABEventManager> ();
			
			// The event manager component is reused if present so repeated connects do not stack
			// duplicates; Disconnect destroys it.
			if (l_eventManager == null) 
			{
				l_eventManager = gameObject.AddComponent<OpenIABEventManager>();
			}
			
			// Помечаем привязанный компонент, чтобы его нельзя было увидеть в инспекторе.
			l_eventManager.hideFlags = HideFlags.HideInInspector;
				
			// Создаем настройки библиотеки.
			string l_store = string.Empty;
			Dictionary<string, string> l_storeKeys = new Dictionary<string, string>();
			
			switch (Settings.m_storeType)
			{
			case StoreType.APPLAND:
				l_store = OpenIAB_Android.STORE_APPLAND;
				break;
				
			case StoreType.APTOIDE:
				l_store = OpenIAB_Android.STORE_APTOIDE;
				break;
				
			case StoreType.AMAZON:
				l_store = OpenIAB_Android.STORE_AMAZON;
				break;
				
			case StoreType.GOOGLE:
				l_store = OpenIAB_Android.STORE_GOOGLE;
				// Only the Google and Yandex stores receive the application signature as a store
				// key; the others get an empty key set.
				l_storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, Settings.m_appSignature);
				break;
				
			case StoreType.NOKIA:
				l_store = OpenIAB_Android.STORE_NOKIA;
				break;
				
			case StoreType.SAMSUNG:
				l_store = OpenIAB_Android.STORE_SAMSUNG;
				break;
				
			case StoreType.SKUBIT:
				l_store = OpenIAB_Android.STORE_SKUBIT;
				break;
				
			case StoreType.SKUBIT_TEST:
				l_store = OpenIAB_Android.STORE_SKUBIT_TEST;
				break;
				
			case StoreType.SLIDEME:
				l_store = OpenIAB_Android.STORE_SLIDEME;
				break;
				
			case StoreType.YANDEX:
				l_store = OpenIAB_Android.STORE_YANDEX;
				l_storeKeys.Add(OpenIAB_Android.STORE_YANDEX, Settings.m_appSignature);
				break;
			}
			
			// Параметры подключения магазина.
			Options l_options = new Options
			{
				checkInventoryTimeoutMs = 20000,
				discoveryTimeoutMs = 10000,
				verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN,
				storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT,
				availableStoreNames = new [] { l_store },
				prefferedStoreNames = new [] { l_store },
				storeKeys = l_storeKeys
			};
			
			// The callback is stored, not invoked; it fires from OnBillingSupportedEvent or
			// OnBillingNotSupportedEvent once the library answers.
			IsWaitingResponse = true;
			m_onConnectResult = onResult;
			
			// Устанавливаем соединение.
			OpenIAB.init(l_options);
		}
		
		/// <summary>
		/// Метод интерфейса IConnection.
		/// Осуществляет отключение от библиотеки.
		/// </summary>
		public void Disconnect(System.Action<bool> onResult = null)
		{
			// Nothing is torn down unless a connection was confirmed, so a Connect still waiting
			// for its answer is not cancelled by this call.
			if(!IsConnected)
			{
				Log.Warning("Соединение не было установлено.");
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			// Both flags are cleared first so no request can start while the library is being
			// unbound.
			IsConnected = false;
			IsWaitingResponse = false;
			
			// Отписываемся от событий.
			UnhookEvents();
			
			// Отключаемся от службы.
			OpenIAB.unbindService();
			
			// Уничтожаем обработчик событий.
			OpenIABEventManager l_eventManager = GetComponent<OpenIABEventManager>();
			
			if (l_eventManager != null) 
			{
				GameObject.Destroy(l_eventManager);
			}

			if(onResult != null)
			{
				onResult(true);
			}
		}

		/// <summary>
		/// Метод интерфейса IPurchase.
		/// Запрашивает перечень продуктов.
		/// </summary>
		public void RequestProducts(System.Action<bool, HashSet<string>> onResult = null)
		{
			if(!IsConnected)
			{
				Log.Error("Соединение не было установлено.");
				
				if(onResult != null)
				{
					onResult(false, null);
				}
				
				return;
			}
			
			if(IsWaitingResponse)
			{
				Log.Warning("Библиотека ожидает ответ с сервера.");
				
				if(onResult != null)
				{
					onResult(false, null);
				}
				
				return;
			}
			
			Log.Info("Запрос информации о продуктах.");
			
			IsWaitingResponse = true;
			m_onRequestProductsResult = onResult;
			
			// Список всех продуктов.
			string[] l_products = Enumerable.ToArray(Enumerable.Select(Settings.m_storeProducts.CurrentInApp.All, (data) => data.SKU));
			
			// The query asks for every SKU of the current in-app list; the answer arrives in
			// OnQueryInventorySucceededEvent or OnQueryInventoryFailedEvent.
			OpenIAB.queryInventory(l_products);
		}

		/// <summary>
		/// Метод интерфейса IPurchase.
		/// Осуществляет покупку продукта.
		/// </summary>
		public void PurchaseProduct(string alias, System.Action<bool> onResult = null)
		{
			if(!IsConnected)
			{
				Log.Error("Соединение не было установлено.");
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			if(IsWaitingResponse)
			{
				Log.Warning("Библиотека ожидает ответ с сервера.");
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			// Products are looked up by their Name (the alias), then mapped through InApp to an
			// in-app entry whose SKU is what the store sells.
			StoreProductList.Data l_storeProductData = Enumerable.FirstOrDefault(Settings.m_storeProducts.All, (data) => data.Name == alias);
			
			if(l_storeProductData == null)
			{
				Log.Error("Продукт с псевдонимом '{0}' не найден.", alias);
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			if (!l_storeProductData.IsAvailable)
			{
				Log.Error("Продукт с псевдонимом '{0}' не доступен.", alias);
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			// A product becomes loaded only after RequestProducts has returned details for it, so
			// RequestProducts must succeed before any purchase.
			if(!l_storeProductData.IsLoaded)
			{
				Log.Error("Продукт с псевдонимом '{0}' не загружен.", alias);
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			InAppList.Data l_inAppData = Enumerable.FirstOrDefault(Settings.m_storeProducts.CurrentInApp.All, (data) => data.Key == l_storeProductData.InApp);
			
			if(l_inAppData == null)
			{
				Log.Error("Продукт с псевдонимом '{0}' не найден.", alias);
				
				if(onResult != null)
				{
					onResult(false);
				}
				
				return;
			}
			
			// An owned product reports success at once without a new store purchase. A one-time
			// product is then consumed from the last queried Inventory so it can be bought again;
			// IsWaitingResponse is not set on this path, though the consume result handlers clear
			// it.
			if(l_storeProductData.IsBought)
			{
				Log.Info("Продукт с псевдонимом '{0}' уже куплен и будет восстановлен.", alias);
				
				if(onResult != null)
				{
					onResult(true);
				}
				
				if(!l_storeProductData.IsPermanent)
				{
					// Сбрасываем состояние одноразового продукта.
					if(Inventory != null)
					{
						List<Purchase> l_purchases = Inventory.GetAllPurchases();
						
						Purchase l_purchase = l_purchases.FirstOrDefault(purchase => purchase.Sku == l_inAppData.SKU);
						
						if(l_purchase != null)
						{
							OpenIAB.consumeProduct(l_purchase);
						}
					}
				}

				return;
			}
			
			Log.Info("Запуск совершения покупки продукта с псевдонимом '{0}'.", alias);
			
			// The stored callback fires from OnPurchaseSucceededEvent or OnPurchaseFailedEvent.
			IsWaitingResponse = true;
			m_onPurchaseProductResult = onResult;
			
			// Покупаем продукт.
			OpenIAB.purchaseProduct(l_inAppData.SKU, string.Empty);
		}

		/// <summary>
		/// Метод интерфейса IPurchase.
		/// Выполняет попытку восстановления покупок.
		/// </summary>
		public void RestorePurchases(System.Action<bool, HashSet<string>> onResult = null)
		{
			if(!IsConnected)
			{
				Log.Error("Соединение не было установлено.");
				
				if(onResult != null)
				{
					onResult(false, null);
				}
				
				return;
			}
			
			if(IsWaitingResponse)
			{
				Log.Warning("Библиотека ожидает ответ с сервера.");
				
				if(onResult != null)
				{
					onResult(false, null);
				}
				
				return;
			}
			
			Log.Info("Запуск процесса восстановления покупок.");
			
			// Восстанавливаем покупки.
			string[] l_products = Enumerable.ToArray(Enumerable.Select(Enumerable.Where(Enumerable.Where(Settings.m_storeProducts.All, data => data.IsBought), data => data.IsPermanent), data => data.Name));
			
			if(onResult != null)
			{
				onResult(true, new HashSet<string>(l_products));
			}
			
			Log.Info("Покупки восстановлены.");
		}

		/// <summary>
		/// Разблокировка вложенных продуктов (если это программный набор).
		/// </summary>
		private void UnlockInnerProducts(StoreProductList.Data product)
		{
			// Список вложенных продуктов.
			IEnumerable<StoreProductList.Data> l_products = Enumerable.Where(Settings.m_storeProducts.All, (l_data) => Enumerable.Contains(product.ProductsInside, l_data.Name));
			
			// Bundles may contain bundles, so ownership is set recursively down the ProductsInside
			// chain.
			foreach (StoreProductList.Data l_data in l_products)
			{
				// Разблокируем покупку.
				l_data.IsBought = true;
				
				// Делаем рекурсию.
				UnlockInnerProducts(l_data);
			}
		}

		#region Обработка событий

		/// <summary>
		/// Вызывается в момент, когда библиотека готова для работы.
		/// </summary>
		private void OnBillingSupportedEvent()
		{
			IsConnected = true;
			IsWaitingResponse = false;
			
			if(m_onConnectResult != null)
			{
				m_onConnectResult(true);
			}

            Log.Info("Соединение установлено.");
		}
		
		/// <summary>
		/// Вызывается в момент, когда библиотека не готова для работы.
		/// </summary>
		private void OnBillingNotSupportedEvent (string errorMessage)
		{
			IsConnected = false;
			IsWaitingResponse = false;
			
			// Disconnect refuses without a connection, so the handlers hooked by Connect are
			// unhooked here; the next Connect hooks them again.
			UnhookEvents();
			
			if(m_onConnectResult != null)
			{
				m_onConnectResult(false);
			}

            Log.Warning("Соединение не установлено. Сообщение: {0}.", errorMessage);
		}
		
		/// <summary>
		/// Снимает обработчики событий библиотеки, установленные в Connect.
		/// </summary>
		private void UnhookEvents()
		{
			OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
			OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceededEvent;
			OpenIABEventManager.restoreFailedEvent -= OnRestoreFailedEvent;
			OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestoredEvent;
		}
		
		/// <summary>
		/// Вызывается в момент запроса информации о товарах.
		/// </summary>
		private void OnQueryInventorySucceededEvent(Inventory inventory)
		{
			// The inventory is kept so PurchaseProduct can later find an owned one-time purchase
			// to consume.
			Inventory = inventory;
			
			// Получение списка всех продуктов.
			List<SkuDetails> l_skuDetails = inventory.GetAllAvailableSkus(); 
			
			// SKUs the store returns but the settings do not list are skipped with a warning
			// instead of failing the whole query.
			foreach(SkuDetails l_skuDetail in l_skuDetails)
			{
				// Ищем продукт в приложении.
				InAppList.Data l_inAppData = Enumerable.FirstOrDefault(Settings.m_storeProducts.CurrentInApp.All, (data) => data.SKU == l_skuDetail.Sku);
				
				if(l_inAppData == null)
				{
                    Log.Warning("Не найден продукт с идентификатором '{0}'.", l_skuDetail.Sku);
					continue;
				}
				
				// Ищем продукт в магазине.
				StoreProductList.Data l_storeProductData = Enumerable.FirstOrDefault(Settings.m_storeProducts.All, (data) => data.InApp == l_inAppData.Key);
				
				if(l_storeProductData == null)
				{
                    Log.Warning("Не найден продукт с идентификатором '{0}'.", l_skuDetail.Sku);
					continue;
				}
				
				l_storeProductData.IsLoaded = true;
				l_storeProductData.Title = l_skuDetail.Title;
				l_storeProductData.Description = l_skuDetail.Description;
				l_storeProductData.Price = l_skuDetail.Price;
			}
			
			// Обрабатываем покупки.
			List<Purchase> l_purchases = inventory.GetAllPurchases(); 

			foreach (Purchase l_purchase in l_purchases)
			{
				// Ищем продукт в приложении.
				InAppList.Data l_inAppData = Enumerable.FirstOrDefault(Settings.m_storeProducts.CurrentInApp.All, (data) => data.SKU == l_purchase.Sku);
				
				if (l_inAppData == null)
				{
                    Log.Warning("Не найден продукт с идентификатором '{0}'.", l_purchase.Sku);
					continue;
				}
				
				// Ищем продукт в магазине.
				StoreProductList.Data l_storeProductData = Enumerable.FirstOrDefault(Settings.m_storeProducts.All, (data) => data.InApp == l_inAppData.Key);

				if (l_storeProductData == null)
				{
                    Log.Warning("Не найден продукт с идентификатором '{0}'.", l_purchase.Sku);
					continue;
				}
				
				// Помечаем покупку.
				l_storeProductData.IsBought = true;

				// Разблокировка вложенных продуктов (если это программный набор).
				IEnumerable<StoreProductList.Data> l_products = Enumerable.Where(Settings.m_storeProducts.All, (data) => Enumerable.Contains(l_storeProductData.ProductsInside, data.Name));
				
				foreach(StoreProductList.Data l_data in l_products)
				{
					l_data.IsBought = true;
					
					// Bundles may contain bundles, as after a purchase.
					UnlockInnerProducts(l_data);
				}
			}
			
			IsWaitingResponse = false;
			
			if(m_onRequestProductsResult != null)
			{
				// The callback receives the Names of every product ever loaded, not only those
				// returned by this query.
				string[] l_products = Enumerable.ToArray(Enumerable.Select(Enumerable.Where(Settings.m_storeProducts.All, data => data.IsLoaded), data => data.Name));
				m_onRequestProductsResult(true, new HashSet<string>(l_products));
			}

            Log.Info("Получена информация о продуктах.");
		}
		
		/// <summary>
		/// Вызывается в момент, когда запрос информации о товарах завершился ошибкой.
		/// </summary>
		private void OnQueryInventoryFailedEvent(string errorMessage)
		{
			IsWaitingResponse = false;
			
			if(m_onRequestProductsResult != null)
			{
				m_onRequestProductsResult(false, null);
			}

			Log.Warning("Не удалось получить информацию о продуктах. Сообщение: {0}.", errorMessage);
		}
		
		/// <summary>
		/// Вызывается в момент, когда процесс совершения покупки завершился успешно. 
		/// </summary>
		void OnPurchaseSucceededEvent(Purchase purchase)
		{
			// The flag is cleared before the lookups, so an unknown SKU returns without invoking
			// the purchase callback.
			IsWaitingResponse = false;
			
			InAppList.Data l_inAppData = Enumerable.FirstOrDefault(Settings.m_storeProducts.CurrentInApp.All, (data) => data.SKU == purchase.Sku);
			
			if (l_inAppData == null)
			{
				Log.Warning("Не найден продукт с идентификатором '{0}'.", purchase.Sku);
				return;
			}
			
			StoreProductList.Data l_storeProductData = Enumerable.FirstOrDefault(Settings.m_storeProducts.All, (data) => data.InApp == l_inAppData.Key);
			
			if (l_storeProductData == null)
			{
				Log.Warning("Не найден продукт с идентификатором '{0}'.", purchase.Sku);
				return;
			}
			
			// Помечаем покупку.
			l_storeProductData.IsBought = true;

			// Разблокировка вложенных продуктов (если это программный набор).
			UnlockInnerProducts(l_storeProductData);
			
			// The caller is told of success before consumption; for a one-time product IsBought is
			// reset to false later, in OnConsumePurchaseSucceededEvent.
			if(m_onPurchaseProductResult != null)
			{
				m_onPurchaseProductResult(true);
			}

			Log.Info("Совершена покупка продукта с идентификатором '{0}'.", purchase.Sku);
			
			// Сбрасываем состояние одноразового продукта, чтобы его можно было приобрести еще раз.
			if (!l_storeProductData.IsPermanent)
			{
				Log.Info("Сброс статуса продукта c идентификатором '{0}'.", purchase.Sku);
				
				// The wait flag is set again so no new request starts until the consume result
				// arrives.
				IsWaitingResponse = true;
				
				// Сбрасываем статус. 
				OpenIAB.consumeProduct(purchase);
			}
		}
		
		/// <summary>
		/// Вызывается в момент, когда процесс совершения покупки завершился ошибкой. 
		/// </summary>
		void OnPurchaseFailedEvent(int errorCode, string errorMessage)
		{
			IsWaitingResponse = false;
			
			if(m_onPurchaseProductResult != null)
			{
				m_onPurchaseProductResult(false);
			}

			Log.Warning("Не удалось совершить покупку продукта. Код ошибки: {0}. Сообщение: {1}.", errorCode, errorMessage);
		}
		
		/// <summary>
		/// Вызывается в момент, когда процесс сброса статуса продукта завершился успешно. 
		/// </summary>
		void OnConsumePurchaseSucceededEvent(Purchase purchase)
		{
			IsWaitingResponse = false;
			
			InAppList.Data l_inAppData = Enumerable.FirstOrDefault(Settings.m_storeProducts.CurrentInApp.All, (data) => data.SKU == purchase.Sku);
			
			if (l_inAppData == null)
			{
				Log.Warning("Не найден продукт с идентификатором '{0}'.", purchase.Sku);
				return;
			}
			
			StoreProductList.Data l_storeProductData = Enumerable.FirstOrDefault(Settings.m_storeProducts.All, (data) => data.InApp == l_inAppData.Key);
			
			if (l_storeProductData == null)
			{
				Log.Warning("Не найден продукт с идентификатором '{0}'.", purchase.Sku);
				return;
			}
			
			// Отменяем покупку.
			l_storeProductData.IsBought = false;

			Log.Info("Статус продукта с идентификатором {0} сброшен.", purchase.Sku);
		}
		
		/// <summary>
		/// Вызывается в момент, когда процесс сброса статуса продукта завершился ошибкой. 
		/// </summary>
		void OnConsumePurchaseFailedEvent (string errorMessage)
		{
			IsWaitingResponse = false;

			Log.Warning("Не удалось сбросить статус продукта. Сообщение: {0}.", errorMessage);
		}

		/// <summary>
		/// Вызывается в момент, когда процесс восстановления покупок завершился успешно. 
		/// </summary>
		void OnRestoreSucceededEvent ()
		{
			IsWaitingResponse = false;
			
			if(m_onRestorePurchasesResult != null)
			{
				// RestoredPurchases accumulates across restores and is never cleared, so earlier
				// names are reported again.
				m_onRestorePurchasesResult(true, RestoredPurchases);
			}

			Log.Info("Покупки восстановлены.");

		}
		
		/// <summary>
		/// Вызывается в момент, когда процесс восстановления покупок завершился ошибкой. 
		/// </summary>
		void OnRestoreFailedEvent (string errorMessage)
		{
			IsWaitingResponse = false;
			
			if(m_onRestorePurchasesResult != null)
			{
				m_onRestorePurchasesResult(false, new HashSet<string>());
			}

            Log.Warning("Не удалось восстановить покупки. Сообщение: {0}.", errorMessage);
		}
		
		/// <summary>
		/// Вызывается в момент процесса восстановления покупок. 
		/// </summary>
		void OnTransactionRestoredEvent (string sku)
		{
			InAppList.Data l_inAppData = Enumerable.FirstOrDefault(Settings.m_storeProducts.CurrentInApp.All, (data) => data.SKU == sku);
			
			if (l_inAppData == null)
			{
				Log.Warning("Не найден продукт с идентификатором '{0}'.", sku);
				return;
			}
			
			StoreProductList.Data l_storeProductData = Enumerable.FirstOrDefault(Settings.m_storeProducts.All, (data) => data.InApp == l_inAppData.Key);
			
			if (l_storeProductData == null)
			{
				Log.Warning("Не найден продукт с идентификатором '{0}'.", sku);
				return;
			}
			
			// Names collect here until OnRestoreSucceededEvent passes the whole set to the restore
			// callback.
			RestoredPurchases.Add(l_storeProductData.Name);

			Log.Info("Восстановлена покупка продукта с идентификатором '{0}'.", sku);
		}

		#endregion

		#endregion
	}
}
