using System;
namespace com.lanmevel.wm.toolkit.ui {

	/// <summary>
	/// Windows control over a Windows Media Player object: the area the video plays in, the
	/// player's URL, state, controls and settings, and its state changes as PlayStateChange.
	/// Times are in microseconds.
	/// </summary>
	public class Player : System.Windows.Forms.Control {

		private WMPLib.WindowsMediaPlayer wmp;

		// Lets the player notice the end of a clip while playing; its ticks come on this
		// control's (UI) thread, so every PlayStateChange does too.
		private System.Windows.Forms.Timer timer;

		private bool m_fullScreen;

		private System.Drawing.Rectangle normalBounds;

		/// <summary>
		/// Kept for the player's built-in controls; this control shows none.
		/// </summary>
		public string uiMode;

		public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

		public Player() {
			this.BackColor = System.Drawing.Color.Black;
			this.wmp = new WMPLib.WindowsMediaPlayer();
			this.wmp.PlayStateChange += new WMPLib.PlayStateChangeHandler(this.onPlayStateChange);
			this.timer = new System.Windows.Forms.Timer();
			this.timer.Interval = 100;
			this.timer.Tick += new EventHandler(this.onTick);
		}

		public WMPLib.WMPPlayState playState {
			get { return wmp.playState; }
		}

		public string URL {
			get { return wmp.URL; }
			set { wmp.URL = value; }
		}

		public WMPLib.IWMPControls Ctlcontrols {
			get { return wmp.controls; }
		}

		public WMPLib.IWMPSettings settings {
			get { return wmp.settings; }
		}

		/// <summary>
		/// Full screen covers the parent's client area; leaving it restores the bounds it had.
		/// </summary>
		public bool fullScreen {
			get { return m_fullScreen; }
			set {
				if(value == m_fullScreen) {
					return;
				}
				m_fullScreen = value;
				if(value) {
					normalBounds = Bounds;
					if(Parent != null) {
						Bounds = Parent.ClientRectangle;
						BringToFront();
					}
				} else {
					Bounds = normalBounds;
				}
			}
		}

		/// <summary>
		/// A hidden player (a dialog over it, the player left or stopped) is out of full screen.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e) {
			if(!Visible) {
				fullScreen = false;
			}
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Blocks while the media is opened; the state changes arrive before it returns.
		/// </summary>
		public void play() {
			wmp.controls.play();
		}

		public void pause() {
			wmp.controls.pause();
		}

		public void stop() {
			wmp.controls.stop();
		}

		public void close() {
			wmp.close();
		}

		public long getMediaTime() {
			return (long)Math.Round(wmp.controls.currentPosition * 1000000);
		}

		/// <summary>
		/// Clamps the time to 0 and, for a clip, to its duration, and returns the time set.
		/// </summary>
		public long setMediaTime(long time) {
			long duration = getDuration();
			if(duration >= 0 && time > duration) {
				time = duration;
			}
			time = Math.Max(0, time);
			wmp.controls.currentPosition = time / 1000000.0;
			return time;
		}

		/// <summary>
		/// -1 (J2ME's TIME_UNKNOWN) for a live stream or when nothing is open.
		/// </summary>
		public long getDuration() {
			if(wmp.duration <= 0) {
				return -1;
			}
			return (long)(wmp.duration * 1000000);
		}

		private void onTick(Object sender, EventArgs e) {
			wmp.poll();
		}

		private void onPlayStateChange(int newState) {
			// The timer runs only while the position can reach the end of a clip.
			timer.Enabled = newState == (int)WMPLib.WMPPlayState.wmppsPlaying
				|| newState == (int)WMPLib.WMPPlayState.wmppsScanForward;
			if(PlayStateChange != null) {
				PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent(newState));
			}
		}
	}
}
