/*
 * Contract for a banner that can be shown or hidden.
 */
namespace Renrebex.Sdk
{
	public interface IBannerPlugin
	{
		void Show();

		void Hide();
	}
}
