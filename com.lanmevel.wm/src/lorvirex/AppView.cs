/*
 * Common base for every screen: it fixes the view size, sets the background by view type, handles
 * the soft keys and does the per-frame housekeeping and the on-screen volume bar. Several pieces
 * of state are static and so shared by all views: the volume step and display counter, the
 * key-repeat counter and the pending-favourites counter. onNextFrame drives them each frame. It
 * sets the frame rate, periodically finishes pending favourites, ages the volume bar and
 * synthesises repeated up or down presses while such a key is held. Input handlers first reset the
 * streaming timeout, and the key, paint, frame and player handlers swallow every exception.
 */
using System;
using org.json.me;
using com.lanmevel.wm.toolkit.util;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    public class AppView : View
    {
        // for volume control
        public static readonly PNGImage imageVolume = PRIVOLIXApplication.loadIImage("/images/player_volume.png");
        /// <summary>
        /// Volume overlay geometry: on big screens it sits 9 px from the left and 78 px above the
        /// bottom, otherwise 7 px and 46 px; width and height come from the image.
        /// </summary>
        public static readonly int VOLUME_X = App.IS_BIG_SCREEN ? 9 : 7;
        public static readonly int VOLUME_Y = App.VIEW_HEIGHT - (App.IS_BIG_SCREEN ? 78 : 46);
        public static readonly int VOLUME_W = imageVolume.getWidth();
        public static readonly int VOLUME_H = imageVolume.getHeight();
        /// <summary>
        /// A level of 0 to 100 maps to 0 to 8 steps by integer division by 100 / 8 = 12.
        /// </summary>
        public static readonly int VOLUME_STEPS = 8;
        /// <summary>
        /// volumeCounter runs from 1 up to this value and then drops to 0, which hides the bar.
        /// </summary>
        public static readonly int VOLUME_SHOW_FOR = 24; // frames

        // key repeat
        public const int keyRepeatInitail = 6;
        public const int keyRepeatInterval = 2;
        /// <summary>
        /// Static, so the held-key count is shared by all views.
        /// </summary>
        private static int keyRepeatCounter = 0;

        // pending favorites
        public const int CHEKING_PENDING_INTERVAL = 80; // frames
        public const int FINISH_PENDING_INTERVAL = 80;  // frames
        /// <summary>
        /// Counts frames spent in the load-success state and goes back to 0 each time pending
        /// favourites are finished.
        /// </summary>
        private static int finishPendingCounter = 0;

        // view type
        protected const int TYPE_NORMAL = 0;
        protected const int TYPE_DIALOG = 1;
        protected const int TYPE_SPLASH = 2;
        protected const int TYPE_LOADING = 3;
        protected const int TYPE_BUFFERING = 4;

        // preset views
        public static readonly PNGImage splashBg = PRIVOLIXApplication.loadIImage("/images/splash_bg.png");
        public static readonly PNGImage loadingBg = PRIVOLIXApplication.loadIImage("/images/loading_bg.png");

        // volume
        private static int volumeCounter = 0;
        private static int volumeStep = 0;

        /// <summary>
        /// Fixed at construction; it decides the background, the preset image and whether an
        /// unhandled clear closes the view.
        /// </summary>
        private int viewType;

        /// <summary>
        /// Created by subclasses; the null checks below allow views that have no bars.
        /// </summary>
        protected TitleBar titleBar;
        protected internal NavigateBar navigateBar;
        protected MenuBar menuBar;

        public AppView(int viewType) : base(App.VIEW_WIDTH, App.VIEW_HEIGHT)
        {
            setFont(App.fontDefaultNormal);
            this.viewType = viewType;

            if (this.viewType == TYPE_NORMAL) {
                setBgColor(App.WHITE);
            } else if (this.viewType == TYPE_DIALOG) {
                setBgColor(App.BLACK);
            }

            // starting without drawing
            setValid(false);
        }

        public override void setFocused(bool focused)
        {
            base.setFocused(focused);
            // Gaining focus marks the view invalid so it is repainted, and losing focus marks it
            // valid.
            setValid(!focused);
        }

        /// <summary>
        /// Returns CONSUMED once a key has been consumed; any other value is passed on to the caller
        /// as unhandled. Exceptions are swallowed and the key code reached so far is returned.
        /// </summary>
        public override int onKeyPressed(int keyCode){
            try {
                AppPlayer.resetStreamingTimeout();

                // all keys to the player while playing
                if (App.mediaPlayer != null && App.mediaPlayer.isFullscreen()) {
                    App.actionHandler(App.ACTION_NORMAL_SCREEN, null);
                    return KeyConstants.CONSUMED;
                }

                switch (keyCode) {
                    case KeyConstants.VK_SOFT1:
                        // The left soft key is consumed even when the view has no menu bar. Back
                        // closes the view according to how it is shown: as main content it goes
                        // back, and as a dialog it is dismissed.
                        if (menuBar != null) {
                            // back & cancel
                            if (menuBar.getSoftKeyLeft() == App.BUTTON_BACK) {
                                if (this == PRIVOLIXApplication.canvas.getContent()) {
                                    App.goBack();
                                }else if(this == PRIVOLIXApplication.canvas.getDialog()) {
                                    App.dismissDialog();
                                }
                            } else if (menuBar.getSoftKeyLeft() == App.BUTTON_OPTION) {
                                App.showMenu();
                            } else if (menuBar.getSoftKeyLeft() == App.BUTTON_EXIT) {
                                App.actionHandler(App.BUTTON_EXIT,null);
                            }
                        }
                        keyCode = KeyConstants.CONSUMED;
                        break;
                    case KeyConstants.VK_SOFT2:
                        // The right soft key is consumed only when a menu bar exists; without one
                        // it falls through to View.
                        if (menuBar != null) {
                            if (menuBar.getSoftKeyRight() == App.BUTTON_OPTION) {
                                App.showMenu();
                            } else if (menuBar.getSoftKeyRight() == App.MENU_OPTION_ABOUT) {
                                App.actionHandler(App.MENU_OPTION_ABOUT, null);
                            }
                            keyCode = KeyConstants.CONSUMED;
                        }
                        break;
                } 

                // already handled
                if (keyCode == KeyConstants.CONSUMED) {
                    return KeyConstants.CONSUMED;
                }

                keyCode = base.onKeyPressed(keyCode);

                // catch the unhandled cancel for dialogs
                switch (keyCode) {
                    case KeyConstants.VK_CLEAR:
                        // Only dialogs close on an unhandled clear; normal views leave it to
                        // subclasses such as AppDataView.
                        if (viewType == TYPE_DIALOG){
                            if (this == PRIVOLIXApplication.canvas.getContent()) {
                                App.goBack();
                            }else if(this == PRIVOLIXApplication.canvas.getDialog()) {
                                App.dismissDialog();
                            }

                            keyCode = KeyConstants.CONSUMED;
                        }
                        break;
                }
            }
            catch (Exception) { }

            return keyCode;
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            try {
                // splash screen & loading
                if (viewType == TYPE_SPLASH) {
                    g.drawImage(splashBg, width>>1, height>>1, PRIVOLIXGraphics.VCENTER|PRIVOLIXGraphics.HCENTER);
                }else if (viewType == TYPE_LOADING) {
                    g.drawImage(loadingBg, width>>1, height>>1, PRIVOLIXGraphics.VCENTER|PRIVOLIXGraphics.HCENTER);
                }

                base.onPaint(g);

                // volume bar
                if(volumeCounter > 0) {
                    g.drawImage(imageVolume,
                        VOLUME_X, VOLUME_Y,
                        PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);

                    g.setColor(App.WHITE);
                    // Each step is one bar drawn upward. On big screens each bar is two 12 px
                    // lines, 3 px apart per step, starting at VOLUME_Y+28, so 8 steps reach
                    // VOLUME_Y+7. Otherwise each bar is one 8 px line every 2 px from VOLUME_Y+18
                    // up to VOLUME_Y+4.
                    if (App.IS_BIG_SCREEN) {
                        for (int i = 0, x = VOLUME_X + 5, y = VOLUME_Y + 28; i < volumeStep; i++) {
                            g.drawLine(x,y,x+12,y);
                            g.drawLine(x,y - 1,x + 12,y - 1);
                            y -= 3;
                        }
                    }else {
                        for (int i = 0, x = VOLUME_X + 4, y = VOLUME_Y + 18; i < volumeStep; i++) {
                            g.drawLine(x,y,x+8,y);
                            y -= 2;
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        public override void onNextFrame()
        {
            try {
                // The view is marked valid before the base frame work, so subclasses that call
                // this first can still invalidate afterwards.
                setValid(true);

                // video fps
                if (this == App.viewNowPlaying && App.viewNowPlaying.isVideo) {
                    PRIVOLIXCanvas.setFramePerSecond(App.FRAME_PER_SECOND_PLAYER);
                }else {
                    PRIVOLIXCanvas.setFramePerSecond(App.FRAME_PER_SECOND_NORMAL);
                }
                base.onNextFrame();

                // pending favorites
                if (App.getState() == App.STATE_LOAD_SUCCESS) {
                    // With an interval of 80, pending favourites are finished once every 80 frames
                    // spent loaded; frames in other states do not count.
                    finishPendingCounter++;
                    if (finishPendingCounter % FINISH_PENDING_INTERVAL == 0) {
                        App.finishPendingFaves();
                        finishPendingCounter = 0;
                    }
                }

                // volume bar
                if(volumeCounter > 0) {
                    // The counter set to 1 by playerUpdate grows each frame up to 24 and then
                    // resets to 0. The clip is still added on that last frame, so the region is
                    // repainted without the bar.
                    if (volumeCounter == VOLUME_SHOW_FOR)
                        volumeCounter = 0;
                    else
                        volumeCounter++;
                    PRIVOLIXApplication.canvas.addClip(VOLUME_X, VOLUME_Y, VOLUME_W, VOLUME_H);
                }

                // key holding
                int keyCode = PRIVOLIXApplication.canvas.getHoldingKeyCode();
                if (keyCode == KeyConstants.VK_DOWN || keyCode == KeyConstants.VK_UP) {
                    // && binds tighter than ||, so this fires when the count is exactly 6, or when
                    // it is above 6 and an even distance past 6; any other key, or none, resets
                    // the count.
                    if (++keyRepeatCounter > keyRepeatInitail
                        && ((keyRepeatCounter - keyRepeatInitail) % keyRepeatInterval) == 0
                        || keyRepeatCounter == keyRepeatInitail) {
                        // Virtual call, so the repeated press goes through subclass handlers just
                        // like a real one.
                        onKeyPressed(keyCode);
                    }
                } else {
                    keyRepeatCounter = 0;
                }
            }
            catch (Exception) { }
        }

        /**
         * This will be triggered by player when updated for subclasses.
         */
        public virtual void playerUpdate(Player player, string strEvent, object eventData)
        {
            try {
                // Only volume events are handled; eventData must then be a VolumeControl, and a
                // failed cast is swallowed.
                if (strEvent.Equals("PlayerListener.VOLUME_CHANGED")) {
                    AppPlayer.resetStreamingTimeout();
                    // For example, level 50 gives 50 / 12 = 4 steps, and level 100 gives 8.
                    int step = ((VolumeControl)eventData).getLevel() / (100 / VOLUME_STEPS);
                    if (volumeStep != step) {
                        volumeStep = step;
                    }
                    // Any volume event restarts the display, even when the step did not change.
                    volumeCounter = 1;  // start to show
                }
            }
            catch (Exception) { }
        }

        public override bool onPointerPressed(int px, int py)
        {
            AppPlayer.resetStreamingTimeout();

            // A press marks each bar as pointed only if it is the component hit, and repaints both
            // so the highlight follows the pointer.
            Component pointed = getPointedComponent(px, py);
            if (navigateBar != null) {
                navigateBar.setPointed(navigateBar == pointed);
                navigateBar.setValid(false);
            }
            if (menuBar != null) {
                menuBar.setPointed(menuBar == pointed);
                menuBar.setValid(false);
            }

            return base.onPointerPressed(px, py);
        }

        public override bool onPointerDragged(int px, int py)
        {
            AppPlayer.resetStreamingTimeout();

            Component pointed = getPointedComponent(px, py);
            // Dragging off a pointed bar clears its highlight; dragging back onto it does not
            // restore the highlight.
            if (navigateBar != null
                && navigateBar.isPointed()
                && navigateBar != pointed) {
                navigateBar.setPointed(false);
                navigateBar.setValid(false);
            }
            if (menuBar != null
                && menuBar.isPointed()
                && menuBar != pointed) {
                menuBar.setPointed(false);
                menuBar.setValid(false);
            }

            return base.onPointerDragged(px, py);
        }

        public override bool onPointerReleased(int px, int py)
        {
            AppPlayer.resetStreamingTimeout();

            // Release repaints both bars without clearing their pointed flags.
            if (navigateBar != null) {
                navigateBar.setValid(false);
            }
            if (menuBar != null) {
                menuBar.setValid(false);
            }

            return base.onPointerReleased(px, py);
        }
    }
}
