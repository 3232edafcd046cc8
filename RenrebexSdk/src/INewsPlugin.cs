/*
 * Contract for news display: Show, plus events for manual close, automatic close and manual-news
 * image readiness, each paired with an underscore trigger method.
 */
using System;

namespace Renrebex.Sdk
{
	public delegate void OnManualNewsReady(string imagePath);

	public interface INewsPlugin
	{
		event Action OnManualNewsClosed;
		event Action OnAutomaticNewsClosed;
		event OnManualNewsReady OnManualNewsReady;

		void _OnManualNewsClosed();

		void _OnAutomaticNewsClosed();

		void _OnManualNewsReady(string imagePath);

		void Show();
	}
}
