namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Mute and level are set separately. setLevel returns an int rather than nothing.
	/// </summary>
	public interface VolumeControl : Control
	{
		// setMute(boolean mute)
		void setMute(bool mute);

		// isMuted()
		bool isMuted();

		// setLevel(int level)
		int setLevel(int level);

		// getLevel()
		int getLevel();
	}
}
