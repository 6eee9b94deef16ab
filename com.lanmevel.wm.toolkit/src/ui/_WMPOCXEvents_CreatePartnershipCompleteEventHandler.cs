namespace com.lanmevel.wm.toolkit.ui
{
	/// <remarks/>
	public delegate void _WMPOCXEvents_CreatePartnershipCompleteEventHandler(object sender, _WMPOCXEvents_CreatePartnershipCompleteEvent e);
}
