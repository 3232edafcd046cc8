/*
 * Video-ad contract: fetch, check and show rewarded videos, show interstitials, and raise
 * readiness and close events.
 */
namespace Renrebex.Sdk
{
	public delegate void OnRewardedVideoStateChanged(bool isReadyToShow);

	public delegate void OnFullpageAdvertClosed(bool isRewardedVideo, bool shouldGiveReward);

	public interface IVideoPlugin
	{
		event OnRewardedVideoStateChanged OnRewardedVideoStateChanged;
		event OnFullpageAdvertClosed OnFullpageAdvertClosed;

		/// <summary>
		/// One string carries both close flags, while the event delivers them as two bools.
		/// </summary>
		void _OnFullpageAdvertClosed(string isRewardedVideoAndShouldGiveReward);

		void _OnRewardedVideoStateChanged(string isReadyToShow);

		void FetchRewardedVideo();

		bool IsRewardedVideoLoaded();

		void ShowRewardedVideo();

		void ShowInterstitial();
	}
}
