namespace com.lanmevel.wm.toolkit.ui
{
	/// <remarks/>
	public delegate void _WMPOCXEvents_BufferingEventHandler(object sender, _WMPOCXEvents_BufferingEvent e);
}
