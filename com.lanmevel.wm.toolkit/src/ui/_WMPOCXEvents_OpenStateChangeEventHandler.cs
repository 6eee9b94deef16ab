/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_OpenStateChangeEvent
 * argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_OpenStateChangeEventHandler(object sender, _WMPOCXEvents_OpenStateChangeEvent e);
}
