/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_ModeChangeEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_ModeChangeEventHandler(object sender, _WMPOCXEvents_ModeChangeEvent e);
}
