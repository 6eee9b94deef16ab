/*
 * Defines the handler signature taking the sender and a _WMPOCXEvents_ScriptCommandEvent argument.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public delegate void _WMPOCXEvents_ScriptCommandEventHandler(object sender, _WMPOCXEvents_ScriptCommandEvent e);
}
