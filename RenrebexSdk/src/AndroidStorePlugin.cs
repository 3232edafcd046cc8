namespace Renrebex.Sdk
{
	/// <summary>
	/// Forwards each call by name to the Android activity through AndroidPluginManager.
	/// </summary>
	public class AndroidStorePlugin : StorePlugin
	{
		public override void BuyRemoveAdsInAppPurchase()
		{
			AndroidPluginManager.Instance.ActivityCall("buyRemoveAdsInAppPurchase");
		}

		public override void RestoreInAppPurchases()
		{
			AndroidPluginManager.Instance.ActivityCall("restoreInAppPurchases");
		}
	}
}
