namespace Renrebex.Sdk
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Calls native functions linked into the iOS player binary itself, hence "__Internal".
	/// </summary>
	public class IosApplicationPlugin : ApplicationPlugin
	{
		[DllImport("__Internal")]
		private static extern void _ShowRateThisAppIfPossible();
		[DllImport("__Internal")]
		private static extern void _ShowSettings();
		[DllImport("__Internal")]
		private static extern void _ShowLeaderboard(string leaderboardId);
		[DllImport("__Internal")]
		private static extern string _GetDeviceUdidHash();
		[DllImport("__Internal")]
		private static extern bool _GetMusicEnabled();
		[DllImport("__Internal")]
		private static extern bool _GetSfxEnabled();
		[DllImport("__Internal")]
		private static extern void _SubmitLeaderboardScore(string leaderboardId, long userScore);
		[DllImport("__Internal")]
		private static extern void _OpenFacebookPage();
		[DllImport("__Internal")]
		private static extern void _CommitUserState(string userStateJson);
		[DllImport("__Internal")]
		private static extern void _SyncUserState();
		[DllImport("__Internal")]
		private static extern string _ReadUserState();
		[DllImport("__Internal")]
		private static extern void _RetrieveIapPrices();

		public override void ShowRateThisAppIfPossible()
		{
			_ShowRateThisAppIfPossible();
		}

		public override void ShowSettings()
		{
			_ShowSettings();
		}

		public override void ShowLeaderboard(string leaderboardId)
		{
			_ShowLeaderboard(leaderboardId);
		}

		public override string GetDeviceUdidHash()
		{
			return _GetDeviceUdidHash();
		}

		public override bool GetMusicEnabled()
		{
			return _GetMusicEnabled();
		}

		public override bool GetSfxEnabled()
		{
			return _GetSfxEnabled();
		}

		public override void SubmitLeaderboardScore(string leaderboardId, long userScore)
		{
			_SubmitLeaderboardScore(leaderboardId, userScore);
		}

		public override void OpenFacebookPage()
		{
			_OpenFacebookPage();
		}

		public override void CommitUserState(string userStateJson)
		{
			_CommitUserState(userStateJson);
		}

		public override void SyncUserState()
		{
			_SyncUserState();
		}

		public override string ReadUserState()
		{
			return _ReadUserState();
		}

		public override void RetrieveIapPrices()
		{
			_RetrieveIapPrices();
		}
	}
}
