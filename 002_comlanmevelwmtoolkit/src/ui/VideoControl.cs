using System;

namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Display position, size and full-screen mode are set separately from the source width and
	/// height, which can only be read.
	/// </summary>
	public interface VideoControl : Control
	{
		// initDisplayMode(int i, Object obj)
		Object initDisplayMode(int i, Object obj);

		// setDisplayLocation(int i, int j)
		void setDisplayLocation(int i, int j);

		// getDisplayX()
		int getDisplayX();

		// getDisplayY()
		int getDisplayY();

		// setVisible(boolean flag)
		void setVisible(bool flag);

		// setDisplaySize(int i, int j)
		void setDisplaySize(int i, int j);

		// setDisplayFullScreen(boolean flag)
		void setDisplayFullScreen(bool flag);

		// getSourceWidth()
		int getSourceWidth();

		// getSourceHeight()
		int getSourceHeight();

		// getDisplayWidth()
		int getDisplayWidth();

		// getDisplayHeight()
		int getDisplayHeight();

		// getSnapshot(String s)
		byte[] getSnapshot(String s);
	}
}
