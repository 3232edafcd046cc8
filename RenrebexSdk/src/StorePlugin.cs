/*
 * Shared store base: tracks remove-ads button visibility, hides the button and notifies listeners,
 * and maps the running platform to a concrete store type, while buying and restoring are left
 * abstract.
 */
namespace Renrebex.Sdk
{
	using System;
	using UnityEngine;

	public abstract class StorePlugin : MonoBehaviour, IStorePlugin
	{
		public event Action OnHideRemoveAdsInAppPurchaseButton;
		public bool RemoveAdsIapButtonVisible { get; protected set; }

		protected StorePlugin()
		{
			RemoveAdsIapButtonVisible = true;
		}

		public virtual void _HideRemoveAdsIAPButton()
		{
			Debug.Log(GetType().Name + " _HideRemoveAdsIAPButton");
			// Cleared before the event is raised, so handlers already read false.
			RemoveAdsIapButtonVisible = false;

			if (OnHideRemoveAdsInAppPurchaseButton != null)
			{
				OnHideRemoveAdsInAppPurchaseButton();
			}
		}

		public abstract void BuyRemoveAdsInAppPurchase();

		public abstract void RestoreInAppPurchases();

		internal static Type GetImplementation()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return typeof(IosStorePlugin);
				case RuntimePlatform.Android:
					return typeof(AndroidStorePlugin);
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxEditor:
					return typeof(EditorStorePlugin);
				default:
					// Platforms other than iOS, Android and the three editors have no store type
					// here.
					throw new NotImplementedException();
			}
		}
	}
}
