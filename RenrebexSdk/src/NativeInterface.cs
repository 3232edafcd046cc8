namespace Renrebex.Sdk
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Native code addresses its messages to the GameObject named "NativeInterface"; the plugins on
	/// it receive them. Each plugin is the implementation for the running platform.
	/// </summary>
	public class NativeInterface : MonoBehaviour
	{
		static ISplashScreenPlugin splashScreen;

		/// <summary>
		/// Static, so the splash can be driven before any NativeInterface exists; made once, on first
		/// use.
		/// </summary>
		public static ISplashScreenPlugin SplashScreen
		{
			get
			{
				if (splashScreen == null)
				{
					splashScreen = (ISplashScreenPlugin)Activator.CreateInstance(SplashScreenPlugin.GetImplementation());
				}
				return splashScreen;
			}
		}

		public IApplicationPlugin Application { get; private set; }
		public INewsPlugin News { get; private set; }
		public IStorePlugin Store { get; private set; }
		public IVideoPlugin Video { get; private set; }
		public IBannerPlugin Banner { get; private set; }

		public static NativeInterface Create()
		{
			GameObject nativeObject = new GameObject("NativeInterface");
			NativeInterface nativeInterface = nativeObject.AddComponent<NativeInterface>();
			nativeInterface.Application = (IApplicationPlugin)nativeObject.AddComponent(ApplicationPlugin.GetImplementation());
			nativeInterface.News = (INewsPlugin)nativeObject.AddComponent(NewsPlugin.GetImplementation());
			nativeInterface.Store = (IStorePlugin)nativeObject.AddComponent(StorePlugin.GetImplementation());
			nativeInterface.Video = (IVideoPlugin)nativeObject.AddComponent(VideoPlugin.GetImplementation());
			nativeInterface.Banner = (IBannerPlugin)Activator.CreateInstance(BannerPlugin.GetImplementation());
			return nativeInterface;
		}
	}
}
