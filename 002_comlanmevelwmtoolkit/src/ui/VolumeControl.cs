namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Mute and level are set separately. setLevel returns an int rather than nothing.
	/// </summary>
	public interface VolumeControl : Control
	{
		// setMute(boolean flag)
		void setMute(bool flag);

		// isMuted()
		bool isMuted();

		// setLevel(int i)
		int setLevel(int i);

		// getLevel()
		int getLevel();
	}
}
