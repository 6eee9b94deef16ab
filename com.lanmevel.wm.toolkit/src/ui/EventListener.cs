/*
 * Callback interface that receives the Component reported as selected.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public interface EventListener
	{
		// onSelected(Component component)
		void onSelected(Component component);
	}
}
