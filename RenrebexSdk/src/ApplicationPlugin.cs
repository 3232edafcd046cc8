namespace Renrebex.Sdk
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Base for the platform application bridges; turns the native string callbacks into the
	/// interface's events.
	/// </summary>
	public abstract class ApplicationPlugin : MonoBehaviour, IApplicationPlugin
	{
		public event OnConfigurationStateChanged OnConfigurationStateChanged;
		public event OnUserStateSynced OnUserStateSynced;
		public event OnIapPricesRetrieved OnIapPricesRetrieved;

		public virtual void _OnConfigurationStateChanged(string configurationIsAvailable)
		{
			Debug.Log(GetType().Name + " _OnConfigurationStateChanged, configurationIsAvailable=" + configurationIsAvailable);

			if (OnConfigurationStateChanged != null)
			{
				// Only the exact lowercase "true" counts as available.
				OnConfigurationStateChanged(configurationIsAvailable == "true");
			}
		}

		public virtual void _OnUserStateSynced(string userStateWithoutCommonParams)
		{
			Debug.Log(GetType().Name + " _OnUserStateSynced, userState=" + userStateWithoutCommonParams);

			if (OnUserStateSynced != null)
			{
				OnUserStateSynced(userStateWithoutCommonParams);
			}
		}

		public virtual void _OnIapPricesRetrieved(string iapPrices)
		{
			Debug.Log(GetType().Name + " _OnIapPricesRetrieved, iapPrices=" + iapPrices);

			if (OnIapPricesRetrieved != null)
			{
				OnIapPricesRetrieved(iapPrices);
			}
		}

		public abstract void ShowRateThisAppIfPossible();

		public abstract void ShowSettings();

		public abstract void ShowLeaderboard(string leaderboardId);

		public abstract string GetDeviceUdidHash();

		public abstract bool GetMusicEnabled();

		public abstract bool GetSfxEnabled();

		public abstract void SubmitLeaderboardScore(string leaderboardId, long userScore);

		public abstract void OpenFacebookPage();

		public abstract void CommitUserState(string userStateJson);

		public abstract void SyncUserState();

		public abstract string ReadUserState();

		public abstract void RetrieveIapPrices();

		/// <summary>
		/// Unknown platforms throw instead of getting a no-op plugin.
		/// </summary>
		internal static Type GetImplementation()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return typeof(IosApplicationPlugin);
				case RuntimePlatform.Android:
					return typeof(AndroidApplicationPlugin);
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxEditor:
					return typeof(EditorApplicationPlugin);
				default:
					throw new NotImplementedException();
			}
		}
	}
}
