using System;

namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Display position, size and full-screen mode are set separately from the source width and
	/// height, which can only be read.
	/// </summary>
	public interface VideoControl : Control
	{
		// initDisplayMode(int mode, Object arg)
		Object initDisplayMode(int mode, Object arg);

		// setDisplayLocation(int x, int y)
		void setDisplayLocation(int x, int y);

		// getDisplayX()
		int getDisplayX();

		// getDisplayY()
		int getDisplayY();

		// setVisible(boolean visible)
		void setVisible(bool visible);

		// setDisplaySize(int width, int height)
		void setDisplaySize(int width, int height);

		// setDisplayFullScreen(boolean fullScreen)
		void setDisplayFullScreen(bool fullScreen);

		// getSourceWidth()
		int getSourceWidth();

		// getSourceHeight()
		int getSourceHeight();

		// getDisplayWidth()
		int getDisplayWidth();

		// getDisplayHeight()
		int getDisplayHeight();

		// getSnapshot(String imageType)
		byte[] getSnapshot(String imageType);
	}
}
