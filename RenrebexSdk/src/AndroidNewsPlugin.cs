namespace Renrebex.Sdk
{
	/// <summary>
	/// Forwards each call by name to the Android activity through AndroidPluginManager.
	/// </summary>
	public class AndroidNewsPlugin : NewsPlugin
	{
		public override void Show()
		{
			AndroidPluginManager.Instance.ActivityCall("showNews");
		}
	}
}
