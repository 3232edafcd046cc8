namespace Renrebex.Sdk
{
	using UnityEngine;

	/// <summary>
	/// The editor has no native layer: each call is logged and answers a default.
	/// </summary>
	public class EditorSplashScreenPlugin : SplashScreenPlugin
	{
		public override void SetTipText(string text)
		{
			Debug.Log(GetType().Name + " SetTipText " + text + "");
		}

		public override void SetProgress(int progress)
		{
			Debug.Log(GetType().Name + " SetProgress " + progress + "");
		}

		public override void Hide()
		{
			Debug.Log(GetType().Name + " Hide");
		}
	}
}
