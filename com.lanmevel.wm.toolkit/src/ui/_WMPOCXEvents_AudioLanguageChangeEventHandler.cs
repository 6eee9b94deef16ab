namespace com.lanmevel.wm.toolkit.ui
{
	/// <remarks/>
	public delegate void _WMPOCXEvents_AudioLanguageChangeEventHandler(object sender, _WMPOCXEvents_AudioLanguageChangeEvent e);
}
