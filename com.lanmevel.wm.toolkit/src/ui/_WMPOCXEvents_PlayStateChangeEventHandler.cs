/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_PlayStateChangeEvent
 * argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
}
