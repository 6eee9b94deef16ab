/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_OpenPlaylistSwitchEvent
 * argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_OpenPlaylistSwitchEventHandler(object sender, _WMPOCXEvents_OpenPlaylistSwitchEvent e);
}
