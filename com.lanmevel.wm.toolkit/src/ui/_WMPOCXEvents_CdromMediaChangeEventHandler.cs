namespace com.lanmevel.wm.toolkit.ui
{
	/// <remarks/>
	public delegate void _WMPOCXEvents_CdromMediaChangeEventHandler(object sender, _WMPOCXEvents_CdromMediaChangeEvent e);
}
