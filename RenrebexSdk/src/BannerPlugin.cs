namespace Renrebex.Sdk
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Base for the platform banner bridges; the banner has no native callbacks.
	/// </summary>
	public abstract class BannerPlugin : IBannerPlugin
	{
		public abstract void Show();

		public abstract void Hide();

		/// <summary>
		/// Unknown platforms throw instead of getting a no-op plugin.
		/// </summary>
		internal static Type GetImplementation()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return typeof(IosBannerPlugin);
				case RuntimePlatform.Android:
					return typeof(AndroidBannerPlugin);
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxEditor:
					return typeof(EditorBannerPlugin);
				default:
					throw new NotImplementedException();
			}
		}
	}
}
