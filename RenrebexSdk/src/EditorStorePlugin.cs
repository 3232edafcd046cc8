namespace Renrebex.Sdk
{
	using UnityEngine;

	/// <summary>
	/// The editor has no native layer: each call is logged and answers a default.
	/// </summary>
	public class EditorStorePlugin : StorePlugin
	{
		public override void BuyRemoveAdsInAppPurchase()
		{
			Debug.Log(GetType().Name + " BuyRemoveAdsInAppPurchase");
		}

		public override void RestoreInAppPurchases()
		{
			Debug.Log(GetType().Name + " RestoreInAppPurchases");
		}
	}
}
