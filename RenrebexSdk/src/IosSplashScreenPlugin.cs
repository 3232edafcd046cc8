namespace Renrebex.Sdk
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Calls native functions linked into the iOS player binary itself, hence "__Internal".
	/// </summary>
	public class IosSplashScreenPlugin : SplashScreenPlugin
	{
		[DllImport("__Internal")]
		private static extern void _SetSplashTipText(string text);
		[DllImport("__Internal")]
		private static extern void _SetSplashProgress(int progress);
		[DllImport("__Internal")]
		private static extern void _HideSplash();

		public override void SetTipText(string text)
		{
			_SetSplashTipText(text);
		}

		public override void SetProgress(int progress)
		{
			_SetSplashProgress(progress);
		}

		public override void Hide()
		{
			_HideSplash();
		}
	}
}
