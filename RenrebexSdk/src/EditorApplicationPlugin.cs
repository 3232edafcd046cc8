namespace Renrebex.Sdk
{
	using UnityEngine;

	/// <summary>
	/// The editor has no native layer: each call is logged and answers a default.
	/// </summary>
	public class EditorApplicationPlugin : ApplicationPlugin
	{
		public override void ShowRateThisAppIfPossible()
		{
			Debug.Log(GetType().Name + " ShowRateThisAppIfPossible");
		}

		public override void ShowSettings()
		{
			Debug.Log(GetType().Name + " ShowSettings");
		}

		public override void ShowLeaderboard(string leaderboardId)
		{
			Debug.Log(GetType().Name + " ShowLeaderboard " + leaderboardId + "");
		}

		public override string GetDeviceUdidHash()
		{
			Debug.Log(GetType().Name + " GetDeviceUdidHash");
			return SystemInfo.deviceUniqueIdentifier;
		}

		public override bool GetMusicEnabled()
		{
			Debug.Log(GetType().Name + " GetMusicEnabled");
			return true;
		}

		public override bool GetSfxEnabled()
		{
			Debug.Log(GetType().Name + " GetSfxEnabled");
			return true;
		}

		public override void SubmitLeaderboardScore(string leaderboardId, long userScore)
		{
			Debug.Log(GetType().Name + " SubmitLeaderboardScore " + leaderboardId + " " + userScore + "");
		}

		public override void OpenFacebookPage()
		{
			Debug.Log(GetType().Name + " OpenFacebookPage");
		}

		public override void CommitUserState(string userStateJson)
		{
			Debug.Log(GetType().Name + " CommitUserState " + userStateJson + "");
		}

		public override void SyncUserState()
		{
			Debug.Log(GetType().Name + " SyncUserState");
		}

		public override string ReadUserState()
		{
			Debug.Log(GetType().Name + " ReadUserState");
			return null;
		}

		public override void RetrieveIapPrices()
		{
			Debug.Log(GetType().Name + " RetrieveIapPrices");
		}
	}
}
