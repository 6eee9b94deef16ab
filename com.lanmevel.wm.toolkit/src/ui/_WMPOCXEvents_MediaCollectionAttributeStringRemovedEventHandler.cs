/*
 * Defines the handler signature taking the sender and a
 * _WMPOCXEvents_MediaCollectionAttributeStringRemovedEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_MediaCollectionAttributeStringRemovedEventHandler(object sender, _WMPOCXEvents_MediaCollectionAttributeStringRemovedEvent e);
}
