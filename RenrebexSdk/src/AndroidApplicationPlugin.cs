namespace Renrebex.Sdk
{
	/// <summary>
	/// Forwards each call by name to the Android activity through AndroidPluginManager.
	/// </summary>
	public class AndroidApplicationPlugin : ApplicationPlugin
	{
		public override void ShowRateThisAppIfPossible()
		{
			AndroidPluginManager.Instance.ActivityCall("showRateThisAppIfPossible");
		}

		public override void ShowSettings()
		{
			AndroidPluginManager.Instance.ActivityCall("showSettings");
		}

		public override void ShowLeaderboard(string leaderboardId)
		{
			AndroidPluginManager.Instance.ActivityCall("showLeaderboard", leaderboardId);
		}

		public override string GetDeviceUdidHash()
		{
			return AndroidPluginManager.Instance.ActivityCall<string>("getDeviceUdidHash");
		}

		public override bool GetMusicEnabled()
		{
			return AndroidPluginManager.Instance.ActivityCall<bool>("getMusicEnabled");
		}

		public override bool GetSfxEnabled()
		{
			return AndroidPluginManager.Instance.ActivityCall<bool>("getSfxEnabled");
		}

		public override void SubmitLeaderboardScore(string leaderboardId, long userScore)
		{
			AndroidPluginManager.Instance.ActivityCall("submitLeaderboardScore", leaderboardId, userScore);
		}

		public override void OpenFacebookPage()
		{
			AndroidPluginManager.Instance.ActivityCall("openFacebookPage");
		}

		public override void CommitUserState(string userStateJson)
		{
			AndroidPluginManager.Instance.ActivityCall("commitUserState", userStateJson);
		}

		public override void SyncUserState()
		{
			AndroidPluginManager.Instance.ActivityCall("syncUserState");
		}

		public override string ReadUserState()
		{
			return AndroidPluginManager.Instance.ActivityCall<string>("readUserState");
		}

		public override void RetrieveIapPrices()
		{
			AndroidPluginManager.Instance.ActivityCall("retrieveIapPrices");
		}
	}
}
