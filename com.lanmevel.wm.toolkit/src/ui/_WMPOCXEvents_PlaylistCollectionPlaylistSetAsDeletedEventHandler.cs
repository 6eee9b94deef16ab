/*
 * Defines the handler signature taking the sender and a
 * _WMPOCXEvents_PlaylistCollectionPlaylistSetAsDeletedEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_PlaylistCollectionPlaylistSetAsDeletedEventHandler(object sender, _WMPOCXEvents_PlaylistCollectionPlaylistSetAsDeletedEvent e);
}
