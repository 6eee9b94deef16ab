/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_PlaylistChangeEvent
 * argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_PlaylistChangeEventHandler(object sender, _WMPOCXEvents_PlaylistChangeEvent e);
}
