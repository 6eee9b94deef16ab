/*
 * Declares a single callback that receives an action code, response bytes, a caller-supplied
 * object, and a failure reason.
 */
namespace com.lanmevel.wm.toolkit.util
{
	
	public interface PRIVOLIXActionListener
	{
		void  onActionResponse(int action, byte[] response, System.Object paramUserDefined, System.Object failedReason);
	}
}
