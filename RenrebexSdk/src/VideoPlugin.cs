/*
 * Shared video-ad base that turns string callbacks into typed events and maps the running platform
 * to a concrete video backend; fetching, the load check and showing are left to subclasses.
 */
namespace Renrebex.Sdk
{
	using System;
	using UnityEngine;

	public abstract class VideoPlugin : MonoBehaviour, IVideoPlugin
	{
		public event OnRewardedVideoStateChanged OnRewardedVideoStateChanged;
		public event OnFullpageAdvertClosed OnFullpageAdvertClosed;

		public virtual void _OnFullpageAdvertClosed(string isRewardedVideoAndShouldGiveReward)
		{
			// Expects two ';'-separated segments, each ending in ':value'; for example
			// "a:true;b:false" gives isRewardedVideo true and shouldGiveReward false, and any
			// segments after the second are ignored.
			string[] prefixedVideoRewardValues = isRewardedVideoAndShouldGiveReward.Split(new []{';'});
			string isRewardedVideoValue = "false";
			string shouldGiveRewardValue = "false";
			
			// With fewer than two segments both flags stay "false".
			if (prefixedVideoRewardValues.Length > 1)
			{
				// A segment with no ':', or with ':' only at index 0 (LastIndexOf <= 0), counts as
				// "false".
				isRewardedVideoValue = prefixedVideoRewardValues[0].LastIndexOf(':') <= 0 ? "false" : prefixedVideoRewardValues[0].Substring(prefixedVideoRewardValues[0].LastIndexOf(':') + 1);
				shouldGiveRewardValue = prefixedVideoRewardValues[1].LastIndexOf(':') <= 0 ? "false" : prefixedVideoRewardValues[1].Substring(prefixedVideoRewardValues[1].LastIndexOf(':') + 1);
			}
			
			Debug.Log(GetType().Name + " _OnFullpageAdvertClosed, isRewardedVideo=" + isRewardedVideoValue + ", shouldGiveReward=" + shouldGiveRewardValue);
			
			if (OnFullpageAdvertClosed != null)
			{
				// The comparison is exact and case-sensitive, so "True" or " true" yields false.
				OnFullpageAdvertClosed(isRewardedVideoValue == "true", shouldGiveRewardValue == "true");
			}
		}

		public virtual void _OnRewardedVideoStateChanged(string isReadyToShow)
		{
			Debug.Log(GetType().Name + " _OnRewardedVideoStateChanged, isReadyToShow=" + isReadyToShow);
			
			if (OnRewardedVideoStateChanged != null)
			{
				// Only the exact string "true" means ready.
				OnRewardedVideoStateChanged(isReadyToShow == "true");
			}
		}

		public abstract void FetchRewardedVideo();

		public abstract bool IsRewardedVideoLoaded();

		public abstract void ShowRewardedVideo();

		public abstract void ShowInterstitial();

		internal static Type GetImplementation()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return typeof(IosVideoPlugin);
				case RuntimePlatform.Android:
					return typeof(AndroidVideoPlugin);
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxEditor:
					return typeof(EditorVideoPlugin);
				default:
					// Unsupported platforms throw instead of returning a type.
					throw new NotImplementedException();
			}
		}
	}
}
