/*
 * iOS video-ad backend: each override calls a same-named native function bound through
 * DllImport("__Internal"), which on iOS resolves to symbols linked statically into the player
 * binary.
 */
namespace Renrebex.Sdk
{
	using System.Runtime.InteropServices;

	public class IosVideoPlugin : VideoPlugin
	{
		/// <summary>
		/// The extern names must match exported native symbols exactly, or the call fails at
		/// runtime with an entry-point error.
		/// </summary>
		[DllImport("__Internal")]
		private static extern void _FetchRewardedVideo();

		[DllImport("__Internal")]
		private static extern bool _IsRewardedVideoLoaded();

		[DllImport("__Internal")]
		private static extern void _ShowRewardedVideo();
		
		[DllImport("__Internal")]
		private static extern void _ShowInterstitial();


		public override void FetchRewardedVideo()
		{
			_FetchRewardedVideo();
		}

		public override bool IsRewardedVideoLoaded()
		{
			return _IsRewardedVideoLoaded();
		}

		public override void ShowRewardedVideo()
		{
			_ShowRewardedVideo();
		}

		public override void ShowInterstitial()
		{
			_ShowInterstitial();
		}
	}
}
