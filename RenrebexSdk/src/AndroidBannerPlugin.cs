namespace Renrebex.Sdk
{
	/// <summary>
	/// Forwards each call by name to the Android activity through AndroidPluginManager.
	/// </summary>
	public class AndroidBannerPlugin : BannerPlugin
	{
		public override void Show()
		{
			AndroidPluginManager.Instance.ActivityCall("showBanner");
		}

		public override void Hide()
		{
			AndroidPluginManager.Instance.ActivityCall("hideBanner");
		}
	}
}
