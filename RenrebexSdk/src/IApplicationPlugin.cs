/*
 * Declares the app-level contract: events for configuration state, synced user state and IAP
 * prices, plus calls for rating, settings, leaderboards, audio flags, committing, syncing and
 * reading user state, and retrieving prices. Each event has a matching underscore method that
 * takes its value as a string, while the configuration event delivers a bool.
 */
namespace Renrebex.Sdk
{
	public delegate void OnConfigurationStateChanged(bool configurationIsAvailable);
	public delegate void OnUserStateSynced(string userStateWithoutCommonParams);
	public delegate void OnIapPricesRetrieved(string iapPrices);

	public interface IApplicationPlugin
	{
		event OnConfigurationStateChanged OnConfigurationStateChanged;
		event OnUserStateSynced OnUserStateSynced;
		event OnIapPricesRetrieved OnIapPricesRetrieved;

		void _OnConfigurationStateChanged(string configurationIsAvailable);

		void _OnUserStateSynced(string userStateWithoutCommonParams);

		void ShowRateThisAppIfPossible();

		void ShowSettings();

		void ShowLeaderboard(string leaderboardId);

		string GetDeviceUdidHash();

		bool GetMusicEnabled();

		bool GetSfxEnabled();

		void SubmitLeaderboardScore(string leaderboardId, long userScore);

		void OpenFacebookPage();

		void CommitUserState(string userStateJson);

		void SyncUserState();

		string ReadUserState();

		void RetrieveIapPrices();

		void _OnIapPricesRetrieved(string iapPrices);
	}
}
