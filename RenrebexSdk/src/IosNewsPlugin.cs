namespace Renrebex.Sdk
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Calls native functions linked into the iOS player binary itself, hence "__Internal".
	/// </summary>
	public class IosNewsPlugin : NewsPlugin
	{
		[DllImport("__Internal")]
		private static extern void _ShowNews();

		public override void Show()
		{
			_ShowNews();
		}
	}
}
