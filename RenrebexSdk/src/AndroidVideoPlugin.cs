/*
 * Android video-ad backend: each override forwards to AndroidPluginManager.Instance.ActivityCall
 * by a fixed method name and keeps no local state.
 */
namespace Renrebex.Sdk
{
	public class AndroidVideoPlugin : VideoPlugin
	{
		public override void FetchRewardedVideo()
		{
			AndroidPluginManager.Instance.ActivityCall("fetchRewardedVideo");
		}

		public override bool IsRewardedVideoLoaded()
		{
			// The generic ActivityCall overload makes the named call yield a bool.
			return AndroidPluginManager.Instance.ActivityCall<bool>("isRewardedVideoLoaded");
		}

		public override void ShowRewardedVideo()
		{
			AndroidPluginManager.Instance.ActivityCall("showRewardedVideo");
		}

		public override void ShowInterstitial()
		{
			AndroidPluginManager.Instance.ActivityCall("showInterstitial");
		}
	}
}
