namespace com.lanmevel.wm.toolkit.ui
{
	/// <remarks/>
	public delegate void _WMPOCXEvents_ClickEventHandler(object sender, _WMPOCXEvents_ClickEvent e);
}
