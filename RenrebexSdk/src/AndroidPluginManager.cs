namespace Renrebex.Sdk
{
	using UnityEngine;

	/// <summary>
	/// Calls methods of the current Android activity, which hosts the native SDK.
	/// </summary>
	public class AndroidPluginManager
	{
		static AndroidPluginManager instance;

		public static AndroidPluginManager Instance
		{
			get { return instance ?? (instance = new AndroidPluginManager()); }
		}

		AndroidJavaObject CurrentActivity
		{
			get
			{
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				}
			}
		}

		public void ActivityCall(string method, params object[] args)
		{
			CurrentActivity.Call(method, args);
		}

		public T ActivityCall<T>(string method, params object[] args)
		{
			return CurrentActivity.Call<T>(method, args);
		}
	}
}
