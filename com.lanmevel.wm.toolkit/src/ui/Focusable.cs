/*
 * Interface with a single parameterless callback, onKeySelectPressed, for implementers.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public interface Focusable
	{
		// onKeySelectPressed()
		void onKeySelectPressed();
	}
}
