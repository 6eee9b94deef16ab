/*
 * Defines the handler signature taking the sender and a
 * _WMPOCXEvents_PlaylistCollectionPlaylistRemovedEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_PlaylistCollectionPlaylistRemovedEventHandler(object sender, _WMPOCXEvents_PlaylistCollectionPlaylistRemovedEvent e);
}
