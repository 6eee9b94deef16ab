using System;

namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Receives updates from a Player with a string and an object argument.
	/// </summary>
	public interface PlayerListener
	{
		// playerUpdate(Player player, String s, Object obj)
		void playerUpdate(Player player, string s, object obj);
	}
}
