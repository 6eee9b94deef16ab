/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_MediaErrorEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_MediaErrorEventHandler(object sender, _WMPOCXEvents_MediaErrorEvent e);
}
