namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Marker for the controls a media player hands out, such as VideoControl and VolumeControl.
	/// </summary>
	public interface Control
	{
	}
}
