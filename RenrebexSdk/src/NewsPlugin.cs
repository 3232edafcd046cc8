namespace Renrebex.Sdk
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Base for the platform news bridges; each native callback raises its event.
	/// </summary>
	public abstract class NewsPlugin : MonoBehaviour, INewsPlugin
	{
		public event Action OnManualNewsClosed;
		public event Action OnAutomaticNewsClosed;
		public event OnManualNewsReady OnManualNewsReady;

		public virtual void _OnManualNewsClosed()
		{
			Debug.Log(GetType().Name + " _OnManualNewsClosed");

			if (OnManualNewsClosed != null)
			{
				OnManualNewsClosed();
			}
		}

		public virtual void _OnAutomaticNewsClosed()
		{
			Debug.Log(GetType().Name + " _OnAutomaticNewsClosed");

			if (OnAutomaticNewsClosed != null)
			{
				OnAutomaticNewsClosed();
			}
		}

		public virtual void _OnManualNewsReady(string imagePath)
		{
			Debug.Log(GetType().Name + " _OnManualNewsReady, imagePath=" + imagePath);

			if (OnManualNewsReady != null)
			{
				OnManualNewsReady(imagePath);
			}
		}

		public abstract void Show();

		/// <summary>
		/// Unknown platforms throw instead of getting a no-op plugin.
		/// </summary>
		internal static Type GetImplementation()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return typeof(IosNewsPlugin);
				case RuntimePlatform.Android:
					return typeof(AndroidNewsPlugin);
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxEditor:
					return typeof(EditorNewsPlugin);
				default:
					throw new NotImplementedException();
			}
		}
	}
}
