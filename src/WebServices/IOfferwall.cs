using System;

namespace Cyvatix.WebServices
{
	public interface IOfferwall
	{
		void ShowOfferwall(Action<bool> onResult = null);
	}
}
