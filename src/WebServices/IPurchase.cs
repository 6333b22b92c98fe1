using System;
using System.Collections.Generic;

namespace Cyvatix.WebServices
{
	public interface IPurchase
	{
		void RequestProducts(Action<bool, HashSet<string>> onResult = null);

		void PurchaseProduct(string alias, Action<bool> onResult = null);

		void RestorePurchases(Action<bool, HashSet<string>> onResult = null);
	}
}
