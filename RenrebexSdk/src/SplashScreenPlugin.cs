namespace Renrebex.Sdk
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Base for the platform splash screen bridges; the splash has no native callbacks.
	/// </summary>
	public abstract class SplashScreenPlugin : ISplashScreenPlugin
	{
		public abstract void SetTipText(string text);

		public abstract void SetProgress(int progress);

		public abstract void Hide();

		/// <summary>
		/// Unknown platforms throw instead of getting a no-op plugin.
		/// </summary>
		internal static Type GetImplementation()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return typeof(IosSplashScreenPlugin);
				case RuntimePlatform.Android:
					return typeof(AndroidSplashScreenPlugin);
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxEditor:
					return typeof(EditorSplashScreenPlugin);
				default:
					throw new NotImplementedException();
			}
		}
	}
}
