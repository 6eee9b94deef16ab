// Stand-in for the Windows Media Player type library (WMPLib): the play states, the transport
// controls and the settings the toolkit's Player uses. The player itself is WindowsMediaPlayer.cs.
namespace WMPLib
{
	/// <summary>
	/// Play states, as reported by WindowsMediaPlayer.playState and PlayStateChange.
	/// </summary>
	public enum WMPPlayState
	{
		wmppsUndefined = 0,
		wmppsStopped = 1,
		wmppsPaused = 2,
		wmppsPlaying = 3,
		wmppsScanForward = 4,
		wmppsScanReverse = 5,
		wmppsBuffering = 6,
		wmppsWaiting = 7,
		wmppsMediaEnded = 8,
		wmppsTransitioning = 9,
		wmppsReady = 10,
		wmppsReconnecting = 11,
		wmppsLast = 12
	}

	/// <summary>
	/// Transport controls; currentPosition is in seconds.
	/// </summary>
	public interface IWMPControls
	{
		double currentPosition { get; set; }
		void play();
		void pause();
		void stop();
		void fastForward();
		void fastReverse();
	}

	/// <summary>
	/// Sound settings; volume runs from 0 to 100.
	/// </summary>
	public interface IWMPSettings
	{
		bool mute { get; set; }
		int volume { get; set; }
	}

	/// <summary>
	/// Handlers get the play state the player moved to.
	/// </summary>
	public delegate void PlayStateChangeHandler(int newState);
}
