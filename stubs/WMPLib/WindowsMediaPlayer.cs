// Stand-in for the Windows Media Player object (WMPLib): it decodes and shows nothing. It only
// opens the URL as far as telling whether the media is there, keeps the play state and a
// position clock, and raises PlayStateChange on the caller's thread from within its calls.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace WMPLib
{
	/// <summary>
	/// The player: play() after setting URL opens the media (blocking) and moves through
	/// Transitioning to Playing, or to wmppsLast when the media can't be opened. A clip ends
	/// (MediaEnded) after its duration once poll() sees it; a live stream (rtsp:, mms:) never ends.
	/// </summary>
	public class WindowsMediaPlayer : IWMPControls, IWMPSettings
	{
		/// <summary>
		/// Nominal rate giving a clip's duration from its size in bytes.
		/// </summary>
		public const double BYTES_PER_SECOND = 16000;

		private string url = "";
		private bool opened;
		private bool live;
		private double mediaDuration;
		private WMPPlayState state = WMPPlayState.wmppsUndefined;

		// The position is basePosition plus rate times the time since baseTime.
		private double basePosition;
		private double rate;
		private Stopwatch clock = Stopwatch.StartNew();
		private double baseTime;

		private bool m_mute;
		private int m_volume = 50;

		public event PlayStateChangeHandler PlayStateChange;

		/// <summary>
		/// Setting it closes the media that was open; play() opens the new one.
		/// </summary>
		public string URL
		{
			get { return url; }
			set
			{
				close();
				url = value;
			}
		}

		public WMPPlayState playState
		{
			get { return state; }
		}

		public IWMPControls controls
		{
			get { return this; }
		}

		public IWMPSettings settings
		{
			get { return this; }
		}

		/// <summary>
		/// Length of the open clip in seconds; 0 for a live stream or when nothing is open.
		/// </summary>
		public double duration
		{
			get { return mediaDuration; }
		}

		public double currentPosition
		{
			get
			{
				double p = basePosition + rate * (clock.Elapsed.TotalSeconds - baseTime);
				if (!live && p > mediaDuration)
				{
					p = mediaDuration;
				}
				return Math.Max(0, p);
			}
			set
			{
				basePosition = value;
				baseTime = clock.Elapsed.TotalSeconds;
			}
		}

		public bool mute
		{
			get { return m_mute; }
			set { m_mute = value; }
		}

		public int volume
		{
			get { return m_volume; }
			set { m_volume = value; }
		}

		/// <summary>
		/// Opens the media first if it isn't open, then plays from where it was paused or from
		/// the start after stop or the end.
		/// </summary>
		public void play()
		{
			if (state == WMPPlayState.wmppsPlaying)
			{
				return;
			}
			if (!opened)
			{
				setState(WMPPlayState.wmppsTransitioning, 0, 0);
				opened = open();
				if (!opened)
				{
					// The failure state: no working player is ever in wmppsLast, and the toolkit
					// reports the states it doesn't list as an error (Undefined would read as
					// "not started yet").
					setState(WMPPlayState.wmppsLast, 0, 0);
					return;
				}
			}
			setState(WMPPlayState.wmppsPlaying, 1, state == WMPPlayState.wmppsMediaEnded ? 0 : currentPosition);
		}

		public void pause()
		{
			if (state == WMPPlayState.wmppsPlaying || state == WMPPlayState.wmppsScanForward || state == WMPPlayState.wmppsScanReverse)
			{
				setState(WMPPlayState.wmppsPaused, 0, currentPosition);
			}
		}

		public void stop()
		{
			if (opened)
			{
				setState(WMPPlayState.wmppsStopped, 0, 0);
			}
		}

		/// <summary>
		/// Scans at five times the normal speed.
		/// </summary>
		public void fastForward()
		{
			if (opened)
			{
				setState(WMPPlayState.wmppsScanForward, 5, currentPosition);
			}
		}

		public void fastReverse()
		{
			if (opened)
			{
				setState(WMPPlayState.wmppsScanReverse, -5, currentPosition);
			}
		}

		public void close()
		{
			opened = false;
			live = false;
			mediaDuration = 0;
			setState(WMPPlayState.wmppsUndefined, 0, 0);
		}

		/// <summary>
		/// Ends a clip whose position has reached its duration. The host calls it from its UI
		/// thread, where the real player's events would arrive.
		/// </summary>
		public void poll()
		{
			if (opened && !live && rate > 0 && currentPosition >= mediaDuration)
			{
				setState(WMPPlayState.wmppsMediaEnded, 0, mediaDuration);
			}
		}

		/// <summary>
		/// Restarts the clock from position at the new rate, then raises PlayStateChange when the
		/// state changes.
		/// </summary>
		private void setState(WMPPlayState newState, double newRate, double position)
		{
			currentPosition = position;
			rate = newRate;
			if (newState == state)
			{
				return;
			}
			state = newState;
			if (PlayStateChange != null)
			{
				PlayStateChange((int)newState);
			}
		}

		/// <summary>
		/// Tells whether the media is there and sets its duration: an http(s) URL answered 200
		/// (X-Content-Duration in seconds, else the body size), a stream whose host takes a TCP
		/// connection, or a local file (its size).
		/// </summary>
		private bool open()
		{
			try
			{
				if (url.StartsWith("http:") || url.StartsWith("https:"))
				{
					using (HttpWebResponse response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
					{
						if (response.StatusCode != HttpStatusCode.OK)
						{
							return false;
						}
						string header = response.Headers["X-Content-Duration"];
						if (header != null)
						{
							mediaDuration = double.Parse(header, CultureInfo.InvariantCulture);
						}
						else
						{
							long size = 0;
							int n;
							byte[] buffer = new byte[8192];
							Stream body = response.GetResponseStream();
							while ((n = body.Read(buffer, 0, buffer.Length)) > 0)
							{
								size += n;
							}
							mediaDuration = size / BYTES_PER_SECOND;
						}
					}
				}
				else if (url.StartsWith("rtsp:") || url.StartsWith("mms:"))
				{
					Uri uri = new Uri(url);
					using (TcpClient client = new TcpClient())
					{
						client.Connect(uri.Host, uri.Port > 0 ? uri.Port : (uri.Scheme == "rtsp" ? 554 : 1755));
					}
					live = true;
				}
				else
				{
					FileInfo file = new FileInfo(url);
					if (!file.Exists)
					{
						return false;
					}
					mediaDuration = file.Length / BYTES_PER_SECOND;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
