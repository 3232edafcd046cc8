namespace Renrebex.Sdk
{
	/// <summary>
	/// Forwards each call by name to the Android activity through AndroidPluginManager.
	/// </summary>
	public class AndroidSplashScreenPlugin : SplashScreenPlugin
	{
		public override void SetTipText(string text)
		{
			AndroidPluginManager.Instance.ActivityCall("setSplashTipText", text);
		}

		public override void SetProgress(int progress)
		{
			AndroidPluginManager.Instance.ActivityCall("setSplashProgress", progress);
		}

		public override void Hide()
		{
			AndroidPluginManager.Instance.ActivityCall("hideSplash");
		}
	}
}
