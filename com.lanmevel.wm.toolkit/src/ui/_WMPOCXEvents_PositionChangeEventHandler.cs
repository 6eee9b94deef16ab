/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_PositionChangeEvent
 * argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_PositionChangeEventHandler(object sender, _WMPOCXEvents_PositionChangeEvent e);
}
