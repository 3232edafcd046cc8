namespace Renrebex.Sdk
{
	using UnityEngine;

	/// <summary>
	/// The editor has no native layer: each call is logged and answers a default.
	/// </summary>
	public class EditorNewsPlugin : NewsPlugin
	{
		public override void Show()
		{
			Debug.Log(GetType().Name + " Show");
		}
	}
}
