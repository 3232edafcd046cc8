/*
 * Contract for a splash screen with tip text, integer progress and hiding.
 */
namespace Renrebex.Sdk
{
	public interface ISplashScreenPlugin
	{
		void SetTipText(string text);

		void SetProgress(int progress);
		
		void Hide();
	}
}
