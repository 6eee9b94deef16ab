/*
 * Plays one non-live clip in a view that holds the title bar, the shared media player, a control
 * panel and a hidden list of the clips in viewData's "contents". The private ViewPanel draws the
 * play/pause frame, the seek arrows and the progress bar, and maps touches to key codes. While
 * LEFT or RIGHT is held, ViewPanel builds a pending seek target with calculateNewMediaTime and
 * sends it to the player on release. UP or DOWN swaps the panel for the list, and onNextFrame
 * swaps back after DELAY_HIDE_LIST frames without input. A resume position taken from
 * contentToPlay's "savedMediaTime" is pushed to the player once it is playing.
 */
using System;

using com.lanmevel.wm.component;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;

namespace com.lanmevel.wm.lorvirex
{
	public class ViewPlayerClip : ViewPlayer
	{
		public static readonly PNGImage playerBg = PRIVOLIXApplication.loadIImage("/images/player_bg.png");
		public static readonly PNGImage progressFill = PRIVOLIXApplication.loadIImage("/images/progress_fill.png");
		public static readonly PNGImage btnPlayOn = PRIVOLIXApplication.loadIImage("/images/player_play_on.png");
		public static readonly PNGImage btnPlayOff = PRIVOLIXApplication.loadIImage("/images/player_play_off.png");
		public static readonly PNGImage btnPauseOn = PRIVOLIXApplication.loadIImage("/images/player_pause_on.png");
		public static readonly PNGImage btnPauseOff = PRIVOLIXApplication.loadIImage("/images/player_pause_off.png");
		public static readonly PNGImage btnFastForwardOn = PRIVOLIXApplication.loadIImage("/images/player_fforward_on.png");
		public static readonly PNGImage btnRewindOn = PRIVOLIXApplication.loadIImage("/images/player_rewind_on.png");
		public static readonly PNGImage btnListUpOn = PRIVOLIXApplication.loadIImage("/images/player_arrow_up_on.png");
		public static readonly PNGImage btnListDownOn = PRIVOLIXApplication.loadIImage("/images/player_arrow_down_on.png");
		
		public static readonly int PROGRESS_BAR_X = 0;
		public static readonly int PROGRESS_BAR_Y = TitleBar.HEIGHT + App.VIDEO_HEIGHT;
		public static readonly int PROGRESS_BAR_WIDTH = App.VIEW_WIDTH;
		/// <summary>
		/// Height of the strip at the top of the panel that holds the time text and the slider;
		/// pointerMapToKeyCode ignores touches inside it.
		/// </summary>
		public static readonly int PROGRESS_BAR_HEIGHT = (App.IS_BIG_SCREEN ? 15 : 10);
		public static readonly int TIMER_TOP = App.IS_BIG_SCREEN ? 0 : -2;
		
		public static readonly int PROGRESS_FILL_HEIGHT = progressFill.getHeight();
		/// <summary>
		/// Centres the fill image vertically in the bar: a bar of 15 and a fill of 9 give (15 - 9)
		/// &gt;&gt; 1 = 3.
		/// </summary>
		public static readonly int PROGRESS_FILL_TOP = (PROGRESS_BAR_HEIGHT - PROGRESS_FILL_HEIGHT) >> 1;
		public static readonly int NORMAL_TIME_WIDTH = App.fontDefaultNormal.stringWidth(" -00:00 ");
		/// <summary>
		/// The remaining-time text gets the width of " -00:00 " at the right edge, and the slider
		/// fills the space from x = 3 up to there.
		/// </summary>
		public static readonly int TIMER_START = App.VIEW_WIDTH - NORMAL_TIME_WIDTH;
		public static readonly int SLIDER_START = 3;
		public static readonly int SLIDER_WIDTH = TIMER_START - SLIDER_START;
		
		public static readonly int PANEL_HEIGHT = playerBg.getHeight();
		/// <summary>
		/// Height left for the buttons once the progress strip and the menu bar are taken off the
		/// panel; pointerMapToKeyCode splits it into thirds for UP, FIRE and DOWN.
		/// </summary>
		public static readonly int CONTROL_HEIGHT = PANEL_HEIGHT - PROGRESS_BAR_HEIGHT - MenuBar.HEIGHT;
		/// <summary>
		/// Pixel positions of the centre frame and the arrow highlights on playerBg, with one set
		/// for each screen size, chosen by IS_BIG_SCREEN.
		/// </summary>
		public static readonly int CENTER_FRAME_WIDTH = App.IS_BIG_SCREEN ? 110 : 88;
		public static readonly int CENTER_FRAME_VCENTER = App.IS_BIG_SCREEN ? 46 : 27;
		public static readonly int ARROW_LEFT_LEFT = App.IS_BIG_SCREEN ? 67 : 48;
		public static readonly int ARROW_LEFT_TOP = App.IS_BIG_SCREEN ? 30 : 15;
		public static readonly int ARROW_RIGHT_LEFT = App.IS_BIG_SCREEN ? 139 : 101;
		public static readonly int ARROW_RIGHT_TOP = App.IS_BIG_SCREEN ? 30 : 15;
		
		public static readonly int ARROW_UP_LEFT = App.IS_BIG_SCREEN ? 114 : 83;
		public static readonly int ARROW_UP_TOP = App.IS_BIG_SCREEN ? 27 : 13;
		public static readonly int ARROW_DOWN_LEFT = App.IS_BIG_SCREEN ? 114 : 83;
		public static readonly int ARROW_DOWN_TOP = App.IS_BIG_SCREEN ? 58 : 34;
		
		/// <summary>
		/// Frames since the last input that keeps the list open; onNextFrame hides the list when
		/// this reaches DELAY_HIDE_LIST.
		/// </summary>
		private int delayHideList;
		
		public ViewPlayerClip(JSONObject contentToPlay, JSONObject parentCategory) : base(contentToPlay, parentCategory, true)
		{
			isLive = false;
			// The resume position is read once and its key removed, so the same value is not
			// picked up again; resumePlayer reads the key afresh.
			savedMediaTime = contentToPlay.optLong("savedMediaTime", -1);
			contentToPlay.remove("savedMediaTime");
			titleBar = new TitleBar(contentToPlay.optString("name", "unknown"), width);
			
			viewPanel = new ViewPanel(this, 0, height - PANEL_HEIGHT, width, PANEL_HEIGHT);
			// The list is created shorter by the menu bar height, then stretched to the full panel
			// height with that height as its bottom margin. It therefore covers the panel's area
			// while its rows stop above the menu bar.
			ssvContents = new ShadowScrollView(width, PANEL_HEIGHT - MenuBar.HEIGHT, Component.TOP);
			ssvContents.setScrollStepY(ContentListItem.HEIGHT);
			ssvContents.setHeight(PANEL_HEIGHT);
			ssvContents.setMarginBottom(MenuBar.HEIGHT);
			ssvContents.setY(height - PANEL_HEIGHT);
			
			JSONArray contents = viewData == null ? null : viewData.optJSONArray("contents");
			if(contents != null)
			{
				int contentWidth = ssvContents.getContentWidth();
				ShadowView svContents = new ShadowView(contentWidth);
				svContents.setContentArray(contents);
				// The row whose JSON object is the same instance as contentToPlay (a reference
				// comparison) is scrolled to and focused; with no match the first row is used.
				int selectedIndex = 0;
				for(int i=0; i<contents.Length; i++)
				{
					try
					{
						JSONObject content = contents.getJSONObject(i);
						if(content != null)
						{
							ContentListItem cli = new ContentListItem(content, contentWidth);
							svContents.addSubview(cli);
							if(content == this.contentToPlay)
							{
								selectedIndex = i;
							}
						}
					}
					catch(JSONException) {}
				}
				ssvContents.addSubview(svContents);
				// Scrolls one item height per row, so index 3 scrolls to 3 *
				// ContentListItem.HEIGHT.
				ssvContents.scrollTo(0, selectedIndex * ContentListItem.HEIGHT);
				ssvContents.setFocusTo(svContents.getSubview(selectedIndex));
			}
			
			// Without viewData the bar offers exit and about; otherwise it offers back, plus faves
			// only once the login state has been reached.
			menuBar = viewData == null? new MenuBar(width, App.BUTTON_EXIT, App.MENU_OPTION_ABOUT) : new MenuBar(width, App.BUTTON_BACK, App.getState() >= App.STATE_LOGIN_SUCCESS ? App.BUTTON_FAVES : App.ACTION_NONE);
			
			addSubview(titleBar);
			App.mediaPlayer.setVisible(true);
			addSubview(App.mediaPlayer);
			addSubview(viewPanel);
			// The list starts hidden; UP or DOWN opens it.
			ssvContents.setVisible(false);
			addSubview(ssvContents);
			addSubview(menuBar, Component.BOTTOM);
		}
		
		/// <summary>
		/// Shows either the panel or the list, never both, and sets the menu bar text to black over
		/// the list and white over the panel.
		/// </summary>
		private void showContentList(bool visible)
		{
			if(viewPanel != null)
			{
				viewPanel.setVisible(!visible);
				ssvContents.setVisible(visible);
				menuBar.setFgColor(visible ? App.BLACK : App.WHITE);
			}
		}
		
		/// <summary>
		/// While the list is shown the base view's current data is returned; otherwise the clip
		/// being played is returned.
		/// </summary>
		public override JSONObject getCurrentData()
		{
			if(ssvContents.isVisible())
			{
				return base.getCurrentData();
			}
			return contentToPlay;
		}
		
		public override int onKeyPressed(int keyCode)
		{
			// Every key press resets the streaming timeout before it is dispatched.
			AppPlayer.resetStreamingTimeout();
			switch(keyCode)
			{
				// LEFT and RIGHT reach the panel only while it is visible, and they return as
				// consumed at once, without reaching the base handler.
				case KeyConstants.VK_RIGHT:
				case KeyConstants.VK_LEFT:
					if(viewPanel != null && viewPanel.isVisible())
					{
						viewPanel.onKeyPressed(keyCode);
					}
					return KeyConstants.CONSUMED;
				case KeyConstants.VK_DOWN:
				case KeyConstants.VK_UP:
					// While the list is open the key scrolls it; otherwise the key opens the list,
					// but only when viewData exists. Either way the hide countdown restarts.
					if(ssvContents.isVisible())
					{
						ssvContents.onKeyPressed(keyCode);
						ssvContents.setValid(false);
					}
					else
					{
						if(viewData != null)
						{
							showContentList(true);
							ssvContents.setValid(false);
							setFocusTo(ssvContents);
						}
					}
					delayHideList = 0;
					// Setting keyCode to CONSUMED instead of returning still lets
					// base.onKeyPressed run for these keys.
					keyCode = KeyConstants.CONSUMED;
					break;
				case KeyConstants.VK_FIRE:
					if(viewPanel != null && viewPanel.isVisible())
					{
						// In state 400 the panel shows the pause icon, and FIRE pauses only when
						// no seek target is pending. State 300 calls play(), and any other state
						// calls startToPlay(). After either of those, this view becomes
						// App.viewNowPlaying and the current section is marked dirty.
						int state = App.mediaPlayer.getState();
						if(state == 400)
						{
							if(viewPanel.mediaTimeToGo < 0)
							{
								App.mediaPlayer.pause();
								viewPanel.setValid(false);
							}
						}
						else
						{
							if(state == 300)
							{
								App.mediaPlayer.play();
							}
							else
							{
								AppPlayer.startToPlay();
							}
							if(App.viewNowPlaying != this)
							{
								App.viewNowPlaying = this;
								App.setDirty(App.getSectionIndex(), true);
							}
						}
					}
					else if(ssvContents.isVisible())
					{
						// With the list open, FIRE goes to the list and restarts the hide
						// countdown.
						ssvContents.onKeyPressed(keyCode);
						ssvContents.setValid(false);
						delayHideList = 0;
					}
					keyCode = KeyConstants.CONSUMED;
					break;
			}
			return base.onKeyPressed(keyCode);
		}
		
		public override void onNextFrame()
		{
			// Both child views are marked valid at the start of each frame; later steps mark them
			// invalid again when they change.
			if(viewPanel != null)
			{
				viewPanel.setValid(true);
			}
			ssvContents.setValid(true);
			// Seeking is retried every frame until the player takes it; the time it lands on may
			// lie near the saved time (a keyframe).
			if(savedMediaTime > 0 && App.mediaPlayer.isPlaying())
			{
				long newTime = App.mediaPlayer.setMediaTime(savedMediaTime);
				if(newTime >= 0)
				{
					savedMediaTime = -1;
				}
			}
			base.onNextFrame();
			// The test is for equality, so the list is hidden once, when the count reaches 40, and
			// the counter keeps growing until input resets it.
			if(delayHideList == DELAY_HIDE_LIST)
			{
				showContentList(false);
				if(viewPanel != null)
				{
					viewPanel.setValid(false);
				}
			}
			delayHideList ++;
		}
		
		public override void pausePlayer()
		{
			// Stores the panel's reading from the previous frame, not the latest one, as the
			// position to pause at.
			mediaTime = viewPanel.passedMediaTime;
			base.pausePlayer();
		}
		
		public override void resumePlayer()
		{
			// Reads the "savedMediaTime" key again and removes it, as the constructor does;
			// onNextFrame applies the value once the player is playing.
			savedMediaTime = contentToPlay.optLong("savedMediaTime", -1);
			contentToPlay.remove("savedMediaTime");
			base.resumePlayer();
		}
		
		public override void playerUpdate(Player player, String strEvent, Object eventData)
		{
			base.playerUpdate(player, strEvent, eventData);
			// At the end of a clip this view stops being "now playing". It then either opens the
			// related-clips view or hides its video and is marked clean.
			if(strEvent.Equals("PlayerListener.END_OF_MEDIA"))
			{
				App.viewNowPlaying = null;
				App.setDirty(App.getSectionIndex(), true);
				if(showMoreLikeThis)
				{
					stopPlayer();
					AppPlayer.resetStreamingTimeout();
					ViewMoreLikeThis more = new ViewMoreLikeThis(contentToPlay);
					// In SECTION_CLIPS the related view replaces this one: shown if this is on screen,
					// otherwise swapped in the history. Elsewhere it is saved to SECTION_CLIPS's
					// history.
					if(App.getSectionIndex() == App.SECTION_CLIPS)
					{
						if(this == PRIVOLIXApplication.canvas.getContent())
						{
							App.showContent(more);
						}
						else
						{
							App.replaceHistory(this, more);
						}
					}
					else
					{
						App.saveToHistory(more, App.SECTION_CLIPS);
					}
				}
				else
				{
					hideVideo();
					setDirty(false);
				}
			}
		}
		
		public override bool onPointerPressed(int px, int py)
		{
			// Any touch restarts the list's hide countdown.
			delayHideList = 0;
			Component pointedComponent = getPointedComponent(px, py);
			if(viewPanel != null)
			{
				// The panel is marked pointed only when this press lands on it. Dragging off the
				// panel clears the mark, so the release is then not turned into a key.
				viewPanel.setPointed(viewPanel == pointedComponent);
			}
			return base.onPointerPressed(px, py);
		}
		
		public override bool onPointerDragged(int px, int py)
		{
			delayHideList = 0;
			Component pointedComponent = getPointedComponent(px, py);
			if(viewPanel != null && viewPanel.isPointed() && viewPanel != pointedComponent)
			{
				viewPanel.setPointed(false);
			}
			return base.onPointerDragged(px, py);
		}
		
		/// <summary>
		/// The control panel, created in the constructor and swapped with ssvContents by
		/// showContentList.
		/// </summary>
		private ViewPanel viewPanel;
		
		/// <summary>
		/// Resume position waiting to be applied; -1 means none, and only values above 0 are
		/// applied.
		/// </summary>
		private long savedMediaTime;
		
		/// <summary>
		/// Draws the controls and the progress, turns held keys and touched zones into seek
		/// targets, and passes touch releases on as key presses.
		/// </summary>
		private class ViewPanel : View
		{
			public ViewPanel(ViewPlayerClip view, int x, int y, int width, int height) : base(x, y, width, height)
			{
				this.view = view;
				holdingKeyCode = 0;
				holdingFrames = 0;
				mediaDuration = 0;
				mediaTime = 0;
				// -1 means no seek target is pending.
				mediaTimeToGo = -1;
			}
			
			public override int onKeyPressed(int keyCode)
			{
				// While a seek target is pending, new LEFT and RIGHT presses are ignored.
				if(mediaTimeToGo >= 0)
				{
					return KeyConstants.CONSUMED;
				}
				switch(keyCode)
				{
					case KeyConstants.VK_LEFT:
						holdingKeyCode = keyCode;
						setValid(false);
						break;
					case KeyConstants.VK_RIGHT:
						holdingKeyCode = keyCode;
						setValid(false);
						break;
					default:
						holdingKeyCode = 0;
						break;
				}
				
				return keyCode;
			}
			
			public override void onPaint(PRIVOLIXGraphics g)
			{
				try
				{
					g.drawImage(playerBg, width >> 1, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.HCENTER);
					// The centre button shows pause in player state 400 and play otherwise. Any
					// active arrow or list zone switches it to its Off image and draws that zone's
					// highlight, with LEFT checked first, then RIGHT, UP and DOWN.
					PNGImage btnPlay = view.playerState == 400 ? btnPauseOn : btnPlayOn;
					if(holdingKeyCode == KeyConstants.VK_LEFT || (isPointed() && pointerKeyCode == KeyConstants.VK_LEFT))
					{
						btnPlay = btnPlay == btnPauseOn ? btnPauseOff : btnPlayOff;
						g.drawImage(btnRewindOn, ARROW_LEFT_LEFT, ARROW_LEFT_TOP, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
					}
					else if(holdingKeyCode == KeyConstants.VK_RIGHT || (isPointed() && pointerKeyCode == KeyConstants.VK_RIGHT))
					{
						btnPlay = btnPlay == btnPauseOn ? btnPauseOff : btnPlayOff;
						g.drawImage(btnFastForwardOn, ARROW_RIGHT_LEFT, ARROW_RIGHT_TOP, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
					}
					else if(isPointed() && pointerKeyCode == KeyConstants.VK_UP)
					{
						btnPlay = btnPlay == btnPauseOn ? btnPauseOff : btnPlayOff;
						g.drawImage(btnListUpOn, ARROW_UP_LEFT, ARROW_UP_TOP, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
					}
					else if(isPointed() && pointerKeyCode == KeyConstants.VK_DOWN)
					{
						btnPlay = btnPlay == btnPauseOn ? btnPauseOff : btnPlayOff;
						g.drawImage(btnListDownOn, ARROW_DOWN_LEFT, ARROW_DOWN_TOP, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
					}
					g.drawImage(btnPlay, width >> 1, CENTER_FRAME_VCENTER, PRIVOLIXGraphics.VCENTER | PRIVOLIXGraphics.HCENTER);
					
					//draw progress bar
					if(view.playerStarted && mediaDuration > 0)
					{
						g.setColor(App.WHITE);
						g.setFont(App.fontDefaultNormal);
						// Remaining time counts from the pending target if there is one, else from
						// the player's time, clamped at 0. A duration of 120000 and a position of
						// 45000 give "-" + msToString(75000).
						String time = "-" + ViewPlayer.msToString(Math.Max(0, mediaDuration - (mediaTimeToGo < 0 ? mediaTime : mediaTimeToGo)));
						// A leading space pads shorter strings to fill the reserved width.
						if(App.fontDefaultNormal.stringWidth(time) < NORMAL_TIME_WIDTH)
						{
							time = " " + time;
						}
						g.drawString(time, TIMER_START, TIMER_TOP, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
						
						// The fill scales the position over SLIDER_WIDTH - 2 and is capped there.
						// With SLIDER_WIDTH 100, position 30000 and duration 120000, 98 * 30000 /
						// 120000 gives 24 in integer division.
						int sliderWidth = (int)((SLIDER_WIDTH - 2) * (mediaTimeToGo < 0 ? mediaTime : mediaTimeToGo) / mediaDuration);
						sliderWidth = Math.Min(sliderWidth, SLIDER_WIDTH - 2);
						// Once the player's time is past 0, at least one pixel of fill is shown.
						if(sliderWidth <= 0 && mediaTime > 0)
						{
							sliderWidth = 1;
						}
						if(sliderWidth > 0)
						{
							g.drawRegion(progressFill, 0, 0, sliderWidth, PROGRESS_FILL_HEIGHT, PRIVOLIXGraphics.TRANS_NONE,
									SLIDER_START + 1, PROGRESS_FILL_TOP, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
						}
					}
				}
				catch (Exception)
				{
				}
			}
			
			public override void onNextFrame()
			{
				// The panel is marked invalid on every second frame, so the time and slider are
				// redrawn and the seek calculation below runs at least that often.
				setValid(true);
				frameCount++;
				if(frameCount % 2 == 0)
				{
					setValid(false);
				}
				if(holdingKeyCode == KeyConstants.VK_LEFT || pointerKeyCode == KeyConstants.VK_LEFT)
				{
					// The seek continues while the key is held or the panel is still pointed. Each
					// held frame speeds up the jump, at the player's frame rate.
					if(PRIVOLIXApplication.canvas.getHoldingKeyCode() == KeyConstants.VK_LEFT || isPointed())
					{
						holdingFrames ++;
						PRIVOLIXCanvas.setFramePerSecond(App.FRAME_PER_SECOND_PLAYER);
					}
					else
					{
						// Once neither the key nor the pointer holds the arrow, the pending target
						// is sent to the player and the hold state is cleared; mediaTimeToGo
						// itself stays set.
						if(mediaTimeToGo >= 0)
						{
							App.mediaPlayer.setMediaTime(mediaTimeToGo);
						}
						holdingKeyCode = 0;
						pointerKeyCode = 0;
						holdingFrames = 0;
					}
					setValid(false);
					AppPlayer.resetStreamingTimeout();
				}
				else if(holdingKeyCode == KeyConstants.VK_RIGHT || pointerKeyCode == KeyConstants.VK_RIGHT)
				{
					// Mirrors the LEFT branch for fast-forward.
					if(PRIVOLIXApplication.canvas.getHoldingKeyCode() == KeyConstants.VK_RIGHT || isPointed())
					{
						holdingFrames ++;
						PRIVOLIXCanvas.setFramePerSecond(App.FRAME_PER_SECOND_PLAYER);
					}
					else
					{
						if(mediaTimeToGo >= 0)
						{
							App.mediaPlayer.setMediaTime(mediaTimeToGo);
						}
						holdingKeyCode = 0;
						pointerKeyCode = 0;
						holdingFrames = 0;
					}
					setValid(false);
					AppPlayer.resetStreamingTimeout();
				}
				
				if(App.mediaPlayer != null && view.playerStarted)
				{
					// Duration and time are read only after the player has started;
					// passedMediaTime keeps the previous frame's reading.
					mediaDuration = App.mediaPlayer.getDuration();
					if(mediaDuration > 0)
					{
						passedMediaTime = mediaTime;
						mediaTime = App.mediaPlayer.getMediaTime();
						if(!isValid())
						{
							// A pending target more than 125000 away from the player's time is
							// dropped, then rebuilt below while the hold lasts. Each rebuild
							// starts from the player's current time, not the previous target, and
							// holdingFrames makes the jump larger.
							if(mediaTimeToGo >= 0 && Math.Abs(mediaTimeToGo - mediaTime) > 125000L)
							{
								mediaTimeToGo = -1;
							}
							if(holdingKeyCode == KeyConstants.VK_LEFT || (isPointed() && pointerKeyCode == KeyConstants.VK_LEFT))
							{
								mediaTimeToGo = ViewPlayerClip.calculateNewMediaTime(mediaDuration, mediaTime, holdingFrames, false);
							}
							else if(holdingKeyCode == KeyConstants.VK_RIGHT || (isPointed() && pointerKeyCode == KeyConstants.VK_RIGHT))
							{
								mediaTimeToGo = ViewPlayerClip.calculateNewMediaTime(mediaDuration, mediaTime, holdingFrames, true);
							}
						}
					}
				}
			}
			
			/// <summary>
			/// mediaTimeToGo is the pending seek target, -1 when there is none; the outer view
			/// reads passedMediaTime on pause and mediaTimeToGo on FIRE.
			/// </summary>
			internal long mediaDuration;
			internal long mediaTime;
			internal long passedMediaTime;
			internal long mediaTimeToGo;
			
			/// <summary>
			/// holdingKeyCode is the arrow pressed on the keypad and pointerKeyCode the zone under
			/// the pointer; holdingFrames counts the frames of the current hold.
			/// </summary>
			private int holdingKeyCode;
			private int holdingFrames;
			private int frameCount;
			private ViewPlayerClip view;
			private bool pointed;
			private int pointerKeyCode;
			
			/// <summary>
			/// Maps a touch to a key code by its zone in the centre frame, or to 0 outside the
			/// zones. Shift binds looser than + and -, so width 240 with CENTER_FRAME_WIDTH 88
			/// gives bounds 76, 105, 134 and 164: x 77-104 is LEFT, 135-163 is RIGHT and 106-133 is
			/// the middle column. Points exactly on a bound give 0.
			/// </summary>
			private int pointerMapToKeyCode(int px, int py)
			{
				int keyCode = 0;
				if(py > ViewPlayerClip.PROGRESS_BAR_HEIGHT && py < ViewPlayerClip.PANEL_HEIGHT)
				{
					if(px > width - ViewPlayerClip.CENTER_FRAME_WIDTH >> 1 && px < width - ViewPlayerClip.CENTER_FRAME_WIDTH / 3 >> 1)
					{
						keyCode = KeyConstants.VK_LEFT;
					}
					else if(px < width + ViewPlayerClip.CENTER_FRAME_WIDTH >> 1 && px > width + ViewPlayerClip.CENTER_FRAME_WIDTH / 3 >> 1)
					{
						keyCode = KeyConstants.VK_RIGHT;
					}
					else if(px > width - ViewPlayerClip.CENTER_FRAME_WIDTH / 3 >> 1 && px < width + ViewPlayerClip.CENTER_FRAME_WIDTH / 3 >> 1)
					{
						// py is made relative to the top of the button area before it is split
						// into UP, FIRE and DOWN thirds.
						py -= ViewPlayerClip.PROGRESS_BAR_HEIGHT;
						if(py < ViewPlayerClip.CONTROL_HEIGHT / 3)
						{
							keyCode = KeyConstants.VK_UP;
						}
						else if(py > ViewPlayerClip.CONTROL_HEIGHT * 2 / 3)
						{
							keyCode = KeyConstants.VK_DOWN;
						}
						else
						{
							keyCode = KeyConstants.VK_FIRE;
						}
					}
				}
				return keyCode;
			}
			
			public override bool onPointerPressed(int px, int py)
			{
				// Press and drag both request a repaint and track the zone under the pointer,
				// which onPaint and onNextFrame use.
				setValid(false);
				pointerKeyCode = pointerMapToKeyCode(px, py);
				return base.onPointerPressed(px, py);
			}
			
			public override bool onPointerDragged(int px, int py)
			{
				setValid(false);
				pointerKeyCode = pointerMapToKeyCode(px, py);
				return base.onPointerDragged(px, py);
			}
			
			public override bool onPointerReleased(int px, int py)
			{
				// The release is forwarded to parent.onKeyPressed only while the panel is still
				// marked pointed, and the mark is cleared either way.
				setValid(false);
				pointerKeyCode = pointerMapToKeyCode(px, py);
				if(isPointed() && parent != null)
				{
					parent.onKeyPressed(pointerKeyCode);
				}
				setPointed(false);
				return true;
			}
			
			public bool isPointed()
			{
				return pointed;
			}
			
			public void setPointed(bool pointed)
			{
				this.pointed = pointed;
			}
		}
		
		//Functions for jumping:
		
		public static readonly long JUMP_STEP_FIRST = 5000000L;
		/// <summary>
		/// Seek steps in the units of the player's media time: the first step, the slow per-frame
		/// step and the fast per-frame step. JUMP_SLOWER_BEFORE is 40 slow steps, which is
		/// 80000000.
		/// </summary>
		public static readonly long JUMP_STEP_SLOW = 2000000L;
		public static readonly long JUMP_STEP_FAST = 60000000L;
		public static readonly int JUMP_FASTER_AFTER = 5;
		public static readonly long JUMP_SLOWER_BEFORE = JUMP_STEP_SLOW * 40;
		
		/// <summary>
		/// Returns the seek target for a hold of the given number of frames, clamped to the range 0
		/// to mediaDuration, or 0 when the duration is not positive. The jump is JUMP_STEP_FIRST
		/// plus one slow step for each of the first 5 frames. Further frames take fast steps for as
		/// many whole fast steps as fit before JUMP_SLOWER_BEFORE from the end being approached,
		/// and slow steps after that.
		/// </summary>
		public static long calculateNewMediaTime(long mediaDuration, long mediaTime, int frames, bool forward)
		{
			if(mediaDuration <= 0)
			{
				return 0;
			}
			long time = JUMP_STEP_FIRST;
			if(frames < JUMP_FASTER_AFTER)
			{
				time += frames * JUMP_STEP_SLOW;
			}
			else
			{
				time += JUMP_FASTER_AFTER * JUMP_STEP_SLOW;
				frames -= JUMP_FASTER_AFTER;
				// For example, going forward with duration 1000000000, time 100000000 and 8 frames
				// gives 15000000 after the first five frames, leaving 3 frames. checkTime is then
				// 820000000, room for 13 fast frames, so all 3 remaining frames are fast and the
				// target is 100000000 + 195000000 = 295000000.
				long checkTime = 0, framesFast = 0, framesSlow = frames;
				if(forward)
				{
					checkTime = mediaDuration - mediaTime - JUMP_SLOWER_BEFORE;
				}
				else
				{
					checkTime = mediaTime - JUMP_SLOWER_BEFORE;
				}
				// A checkTime of 0 or less, close to the end being approached, leaves every
				// remaining frame slow.
				if(checkTime > 0)
				{
					framesFast = checkTime / JUMP_STEP_FAST;
					if(frames >= framesFast)
					{
						framesSlow = frames - framesFast;
					}
					else
					{
						framesFast = frames;
						framesSlow = 0;
					}
				}
				time += framesFast * JUMP_STEP_FAST + framesSlow * JUMP_STEP_SLOW;
			}
			if(forward)
			{
				return Math.Min(mediaDuration, mediaTime + time);
			}
			return Math.Max(0, mediaTime - time);
		}
		
		/// <summary>
		/// Frames without input after which the list is hidden again.
		/// </summary>
		public static readonly int DELAY_HIDE_LIST = 40;
	}
}
