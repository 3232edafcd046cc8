namespace Renrebex.Sdk
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Calls native functions linked into the iOS player binary itself, hence "__Internal".
	/// </summary>
	public class IosBannerPlugin : BannerPlugin
	{
		[DllImport("__Internal")]
		private static extern void _ShowBanner();
		[DllImport("__Internal")]
		private static extern void _HideBanner();

		public override void Show()
		{
			_ShowBanner();
		}

		public override void Hide()
		{
			_HideBanner();
		}
	}
}
