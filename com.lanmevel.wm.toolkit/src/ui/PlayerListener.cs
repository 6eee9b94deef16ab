using System;

namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Receives updates from a Player with a string and an object argument.
	/// </summary>
	public interface PlayerListener
	{
		// playerUpdate(Player player, String strEvent, Object eventData)
		void playerUpdate(Player player, string strEvent, object eventData);
	}
}
