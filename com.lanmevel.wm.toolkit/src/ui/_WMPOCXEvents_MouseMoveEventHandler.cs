/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_MouseMoveEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_MouseMoveEventHandler(object sender, _WMPOCXEvents_MouseMoveEvent e);
}
