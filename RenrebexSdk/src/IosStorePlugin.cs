namespace Renrebex.Sdk
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Calls native functions linked into the iOS player binary itself, hence "__Internal".
	/// </summary>
	public class IosStorePlugin : StorePlugin
	{
		[DllImport("__Internal")]
		private static extern void _BuyRemoveAdsInAppPurchase();
		[DllImport("__Internal")]
		private static extern void _RestoreInAppPurchases();

		public override void BuyRemoveAdsInAppPurchase()
		{
			_BuyRemoveAdsInAppPurchase();
		}

		public override void RestoreInAppPurchases()
		{
			_RestoreInAppPurchases();
		}
	}
}
