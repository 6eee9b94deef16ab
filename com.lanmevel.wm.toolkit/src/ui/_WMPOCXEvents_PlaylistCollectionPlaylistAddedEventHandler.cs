/*
 * Defines the handler signature taking the sender and a
 * _WMPOCXEvents_PlaylistCollectionPlaylistAddedEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_PlaylistCollectionPlaylistAddedEventHandler(object sender, _WMPOCXEvents_PlaylistCollectionPlaylistAddedEvent e);
}
