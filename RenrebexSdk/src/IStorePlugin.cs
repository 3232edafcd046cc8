/*
 * Store contract for buying and restoring purchases, with an event for hiding the remove-ads
 * button.
 */
using System;

namespace Renrebex.Sdk
{
	public interface IStorePlugin
	{
		event Action OnHideRemoveAdsInAppPurchaseButton;

		void _HideRemoveAdsIAPButton();

		void BuyRemoveAdsInAppPurchase();

		void RestoreInAppPurchases();
	}
}
