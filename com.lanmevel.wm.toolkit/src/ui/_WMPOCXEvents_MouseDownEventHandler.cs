/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_MouseDownEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_MouseDownEventHandler(object sender, _WMPOCXEvents_MouseDownEvent e);
}
