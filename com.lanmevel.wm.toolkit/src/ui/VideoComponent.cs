/*
 * Shows media in a Player control placed over the component's area and passes the control's
 * play-state changes on to a PlayerListener. Each play(locator, ...) call replaces the Player,
 * sizes and places it from getRelativeX/Y, subscribes playerUpdate and starts playback.
 * playerUpdate turns each WMPLib state into an event string for the listener, and on Playing
 * re-places the control according to displayMode. The transport, time, volume and fullscreen
 * methods act on the current Player, mostly only while isClosed is false, and store exception text
 * in message instead of throwing. The overridden geometry setters move and resize the control to
 * follow the component.
 */
using System;
namespace com.lanmevel.wm.toolkit.ui {
	
	public class VideoComponent : Component {

		public const int DISPLAY_MODE_STRETCH = 0;
		public const int DISPLAY_MODE_CENTER = 1;

		/// <summary>
		/// Stays 0 (DISPLAY_MODE_STRETCH) until setDisplayMode changes it; any other value leaves
		/// the control in place when playback starts.
		/// </summary>
		private int displayMode;

		private Player player;
				
		/// <summary>
		/// Holds the text of the last caught exception. Each play(locator, ...) call resets it to
		/// "", and otherwise only setMessage changes it.
		/// </summary>
		private string message;
			
		/// <summary>
		/// Decides whether setFullscreen works and whether mouse-up on the control is wired to
		/// toggle fullscreen; each play(locator, ...) call sets it.
		/// </summary>
		private bool m_isVideo;
		
		private bool autoStart;

		private PlayerListener listener;
		
		public VideoComponent(PlayerListener listener, int x, int y, int width, int height):base(x,y,width,height) {
			this.m_isVideo = true;
			this.autoStart = true;
			this.listener = listener;
			this.message = "";
		}
		
		public override void onPaint(PRIVOLIXGraphics g){
			// Only a colour set on this component itself is painted, even though getBgColor would
			// also return an inherited one. The fill covers 0,0 to width,height.
			if(isBgColorSpecified()){
				g.setColor(bgColor);
				g.fillRect(0, 0, width, height);
			}
		}

		public bool isPlaying(){
			return player != null && 
				player.playState == WMPLib.WMPPlayState.wmppsPlaying;
		}
		
		public bool isPaused(){
			return player != null && 
				player.playState == WMPLib.WMPPlayState.wmppsPaused;
		}
		
		public bool isBuffering(){
			return player != null && 
				player.playState == WMPLib.WMPPlayState.wmppsBuffering;
		}
		
		public bool isClosed(){
			// No player, or a player with nothing open, counts as closed; most control methods do
			// nothing in that case.
			return player == null || player.playState == WMPLib.WMPPlayState.wmppsUndefined;
		}
		
		/// <summary>
		/// Maps player states to numeric codes. Ready and Paused both give 300, which play()
		/// resumes from; it starts again from Stopped (1000) and MediaEnded (800).
		/// </summary>
		public int getState() {
			// No player gives 0, which play() does not accept; states not listed, such as
			// Buffering, also give 0.
			int state = 0;
			if(player != null){
				switch(player.playState){
					case WMPLib.WMPPlayState.wmppsPlaying:
						state = 400;
						break;
					case WMPLib.WMPPlayState.wmppsReady:
						state = 300;
						break;
					case WMPLib.WMPPlayState.wmppsUndefined:
						state = 100;
						break;
					case WMPLib.WMPPlayState.wmppsTransitioning:
						state = 600;
						break;
					case WMPLib.WMPPlayState.wmppsStopped:
						state = 1000;
						break;
					case WMPLib.WMPPlayState.wmppsPaused:
						state = 300;
						break;
					case WMPLib.WMPPlayState.wmppsMediaEnded:
						state = 800;
						break;
				}
			}
			return state;
		}
		
		public void play(string locator, string type) {
			// Any type other than exactly "video" (case-sensitive) is treated as non-video, and a
			// null type throws.
			this.play(locator, type.Equals("video"));
		}
		
		public void play(string locator, bool isVideo) {
			this.message = "";
			this.m_isVideo = isVideo;
			// A new Player is made for each locator; the old one is closed, let go of and disposed.
			if(player != null){
				player.close();
				player.PlayStateChange -= new _WMPOCXEvents_PlayStateChangeEventHandler(this.playerUpdate);
				player.Dispose();
			}
			player = new Player();
			this.player.fullScreen = false;
			this.player.Name = "player";
			this.player.TabIndex = 0;
			this.player.Text = "Media Player";
			this.player.uiMode = "none";
			this.player.Visible = false;
			// Location is computed before Size is set, so the centring uses the new Player's
			// initial size. The offset is the component size minus the control size, halved with
			// >> 1, which rounds toward negative infinity when the control is larger.
			this.player.Location = new System.Drawing.Point(getRelativeX() + ((width - player.Width) >> 1),
			                                getRelativeY() + ((height - player.Height) >> 1));
			this.player.Size = new System.Drawing.Size(width, height);
			this.player.Update();
			// The handler is attached before URL and play(), so the states produced while the
			// media opens reach playerUpdate.
			this.player.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(this.playerUpdate);
			if(isVideo) {
				// For video, each mouse-up on the control toggles fullscreen through OnMouseUp.
				this.player.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			}
			this.player.URL = locator;
			this.player.play();
		}

		public void play() {
			try{
				int state = this.getState();
				// With no player, getState returns 0, so this call does nothing instead of
				// throwing.
				if(state == 300 || state == 1000 || state == 800) {
					this.player.play();
				}
			} catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}

		public void pause() {
			try{
				// Unlike play(), there is no state check here. With no player, the null access
				// throws and its message is stored.
				this.player.pause();
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}

		public void stop() {
			try{
				// Handles failures the same way as pause().
				this.player.stop();
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}

		public void jumpForward(long offset) {
			try{
				if(!this.isClosed()) {				
					// Clamped to the duration: at time 50 with duration 60, an offset of 20 seeks
					// to 60 rather than 70.
					this.player.setMediaTime(Math.Min(this.player.getDuration(), this.player.getMediaTime() + offset));
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}
		
		public void jumpBackward(long offset) {
			try{
				if(!this.isClosed()) {				
					// Clamped at 0: at time 5, an offset of 20 seeks to 0.
					this.player.setMediaTime(Math.Max(0, this.player.getMediaTime() - offset));
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}

		public void fastForward() {
			try{
				WMPLib.IWMPControls cs = null;
				if(!this.isClosed()) {
					cs = this.player.Ctlcontrols;
					if(cs != null) {
						cs.fastForward();
					}
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}

		public void fastBackword() {
			try{
				WMPLib.IWMPControls cs = null;
				if(!this.isClosed()) {
					cs = this.player.Ctlcontrols;
					if(cs != null) {
						cs.fastReverse();
					}
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}
		
		public void close() {
			// Closes the media but keeps the Player object, so later calls still reach it.
			if(this.player != null) {
				this.player.close();
			}
		}
		
		public bool isFullscreen() {
			if(this.player == null) return false;
			return this.player.fullScreen;
		}
		public void setFullscreen(bool fullscreen) {
			try{
				// Only video media may switch to fullscreen; for other media the request is
				// ignored.
				if ((!this.isClosed())&&(this.m_isVideo)) {
					this.player.fullScreen = fullscreen;
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}

		private void updateVidoeControl(){
			try {
				if(!this.isClosed()) {
					// Placed on the canvas as play() and initializeControl place it.
					this.player.Location = new System.Drawing.Point(getRelativeX(),getRelativeY());
					player.Size = new System.Drawing.Size(width, height);
					player.Update();
				}
			} catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}
		
		public override void setHeight(int height) {
			base.setHeight(height);
			// Each geometry setter stores the new value first and then moves the control, because
			// updateVidoeControl reads width, height and position back from the fields.
			updateVidoeControl();
		}

		public override void setWidth(int width) {
			base.setWidth(width);
			updateVidoeControl();
		}
		
		public override void setX(int x) {
			base.setX(x);
			updateVidoeControl();
		}
		
		public override void setY(int y) {
			base.setY(y);
			updateVidoeControl();
		}
		
		public override void setLocation(int x, int y) {
			base.setLocation(x, y);
			updateVidoeControl();
		}
		
		public override void setSize(int width, int height) {
			base.setSize(width, height);
			updateVidoeControl();
		}

		private void initializeControl() {
			try{
				// Runs on every Playing event, including resumes. An unknown displayMode matches
				// no case and leaves the control as it is.
				switch(this.displayMode) {
					case DISPLAY_MODE_STRETCH:
						this.player.Location = new System.Drawing.Point(this.getRelativeX(),this.getRelativeY());
						player.Size = new System.Drawing.Size(this.width,this.height);
						break;
					case DISPLAY_MODE_CENTER:
						// Offsets by half the difference between the component and the control's
						// current size, then resets the size to the component's.
						this.player.Location = new System.Drawing.Point(getRelativeX() + ((width - player.Width) >> 1),
						                                		getRelativeY() + ((height - player.Height) >> 1));
						player.Size = new System.Drawing.Size(width,height);
						break;
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}

		public void setVideoVisible(bool visible){
			if(this.player != null) {
				this.player.Visible = visible;
			}
		}
		
		public long getMediaTime() {
			// These reads have no try, so a failing player call reaches the caller.
			if(this.isClosed()) {
				return 0;
			}
			return this.player.getMediaTime();
		}
		
		public long setMediaTime(long mediaTime) {
			// -1 means the player was closed or the call threw; otherwise the player's own return
			// value is passed on.
			long m = -1;
			try{
				if(!this.isClosed()) {
					m = this.player.setMediaTime(mediaTime);
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
			return m;
		}
		
		public long getDuration() {
			if(this.isClosed()) {
				return 0;
			}
			return this.player.getDuration();
		}

		public bool isMuted() {
			bool mute = false;
			try{
				if(!this.isClosed()) {
					mute = this.player.settings.mute;
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
			return mute;
		}

		public void setMute(bool mute) {
			try{
				if(!this.isClosed()) {
					this.player.settings.mute = mute;
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}
		
		public int getVolume() {
			int v = 0;
			try{
				if(!this.isClosed()) {
					v = this.player.settings.volume;
				}
			}catch(Exception e){
				this.message = e.Message;
			}
			return v;
		}
		
		public void setVolume(int volume) {
			try{
				if(!this.isClosed()) {
					this.player.settings.volume = volume;
				}
			}catch(Exception e){
				this.message = e.Message;
				Console.Out.WriteLine(e.StackTrace);
			}
		}
		
		public PlayerListener getListener() {
			return this.listener;
		}
		
		public void setListener(PlayerListener listener) {
			this.listener = listener;
		}
		
		public string getMessage() {
			return this.message;
		}
		
		public bool isVideo() {
			return this.m_isVideo;
		}
		
		public void setMessage(string message) {
			this.message = message;
		}
		
		public string getLocator() {
			if(this.player != null) {
				return this.player.URL;
			}
			return null;
		}
		public bool isAutoStart() {
			return this.autoStart;
		}
		
		public void setAutoStart(bool autoStart) {
			this.autoStart = autoStart;
		}
		
		public void playerUpdate(Object sender, _WMPOCXEvents_PlayStateChangeEvent e)
		{	
			// Event names are passed as plain strings, not constants. Any state not listed is
			// reported as ERROR.
			string strEvent = "PlayerListener.STARTED";
			// On Playing, the control is re-placed first and the listener then hears STARTED.
			switch (e.newState) {
				case (int)WMPLib.WMPPlayState.wmppsPlaying :
					strEvent = "PlayerListener.STARTED";
					this.initializeControl();
					break;
				case (int)WMPLib.WMPPlayState.wmppsReady :
					strEvent = "PlayerListener.PREFETCHED";
					break;												
				case (int)WMPLib.WMPPlayState.wmppsTransitioning :									
				case (int)WMPLib.WMPPlayState.wmppsBuffering :
				case (int)WMPLib.WMPPlayState.wmppsWaiting :
					strEvent = "PlayerListener.BUFFERING_STARTED";
					break;
				case (int)WMPLib.WMPPlayState.wmppsStopped :							
					strEvent = "PlayerListener.STOPPED";
					break;
				case (int)WMPLib.WMPPlayState.wmppsPaused:
					strEvent = "PlayerListener.PAUSED";
					break;
				case (int)WMPLib.WMPPlayState.wmppsMediaEnded :
					strEvent = "PlayerListener.END_OF_MEDIA";
					break;
				case (int)WMPLib.WMPPlayState.wmppsUndefined:
					strEvent = "PlayerListener.UNREALIZED";
					break;
				default:
					strEvent = "PlayerListener.ERROR";
					break;	
			}
			if(this.listener != null) {
				// The listener receives the Player itself, the event string and an empty third
				// argument; with no listener the event is dropped.
				this.listener.playerUpdate(player,strEvent,"");
			}
		}
		
		private void OnMouseUp(Object sender, System.Windows.Forms.MouseEventArgs e) {
			// Each mouse-up flips fullscreen directly, without going through setFullscreen.
			player.fullScreen = !player.fullScreen;
		}
		
		public int getDisplayMode() {
			return this.displayMode;
		}
	
		public void setDisplayMode(int displayMode) {
			// The value is only stored here; it takes effect when initializeControl next runs on a
			// Playing event.
			this.displayMode = displayMode;
		}
		
		public Player getPlayer()
		{
			return this.player;
		}
	}
}
