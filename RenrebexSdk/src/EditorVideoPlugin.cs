/*
 * Video-ad backend for the editor: every call does nothing, and a rewarded video never reports as
 * loaded.
 */
namespace Renrebex.Sdk
{
	public class EditorVideoPlugin : VideoPlugin
	{
		public override void FetchRewardedVideo()
		{
		}

		public override bool IsRewardedVideoLoaded()
		{
			return false;
		}

		public override void ShowRewardedVideo()
		{
		}

		public override void ShowInterstitial()
		{
		}
	}
}
