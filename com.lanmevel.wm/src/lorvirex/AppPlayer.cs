/*
 * Drives media playback from the frame loop through static state shared by every instance.
 * startToPlay resets a frame counter so that, on the frame where it reaches START_IN, onNextFrame
 * calls showLoading and playContent on App.viewNowPlaying; pausePlay moves the counter past that
 * frame instead. After a start, each frame checks whether the player reports it is playing, giving
 * up after PLAYER_TIMEOUT. While media plays, the loop turns the backlight back on, moves windowed
 * video to full screen and periodically shows a resume reminder.
 */
using System;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;

namespace com.lanmevel.wm.lorvirex
{
    public class AppPlayer : View 
    {
        public const int START_IN = 2;
        public const int PLAYER_TIMEOUT = 60000; //60 seconds
        public const int REMIND_IN = 90 * 60 * 1000; //90 minutes
        public const int REMIND_FOR = 60; //args to resume dialog, show remind in 60 seconds
        public const int BACKLIGHT_IN = 10000;
        
        /// <summary>
        /// Counts frames since startToPlay. Playback starts on the frame where it equals START_IN,
        /// and values above that mean no start is pending.
        /// </summary>
        private static int frameCounter;
        private bool playerLoading;
        private static long playerTimer;
        private static long streamingTimer;
        private static long backlightTimer;
        
        public AppPlayer() : base(App.VIEW_WIDTH, App.VIEW_HEIGHT)
        {
            // Starting past START_IN means that creating this view starts nothing until
            // startToPlay is called.
            frameCounter = START_IN + 1;
            backlightTimer = System.Environment.TickCount;
            streamingTimer = backlightTimer;
        }

        public static void startToPlay() 
        {
            frameCounter = 0;
        }

        public static void pausePlay() 
        {
            frameCounter = START_IN + 1;
        }

        /// <summary>
        /// Restarts both the backlight clock and the reminder clock, and closes a visible resume
        /// reminder.
        /// </summary>
        public static void resetStreamingTimeout()
        {
            backlightTimer = System.Environment.TickCount;
            streamingTimer = backlightTimer;

            View vDialog = PRIVOLIXApplication.canvas.getDialog();
            if (vDialog != null && vDialog.isVisible() && vDialog is DialogResume)
                App.dismissDialog();
        }

        public override void onNextFrame()
        {
            setValid(true);
            if (frameCounter < START_IN)
            {
                setValid(false);
            }
            else if (frameCounter == START_IN)
            {
                setValid(false);
                if (App.viewNowPlaying != null)
                {//(un)pause
                    // playerLoading stays set until the player reports started or the timeout
                    // below fires; playerTimer records when the wait began.
                    playerLoading = true;
                    playerTimer = System.Environment.TickCount;
		            App.viewNowPlaying.showLoading();
		            App.viewNowPlaying.playContent();
                }
            }
            frameCounter++;

            long time = System.Environment.TickCount;
            if (App.viewNowPlaying != null && playerLoading)
            {
                if (App.viewNowPlaying.playerStarted && App.mediaPlayer.isPlaying())
                {//when mediaPlayer started
                    playerLoading = false;
                    // Only when the playing view is the screen content does it hide any visible
                    // dialog, move the native player control onto the canvas and clip the whole
                    // view for it. For audio the control is then hidden.
                    if (App.viewNowPlaying == PRIVOLIXApplication.canvas.getContent()) {
                        View vDialog = PRIVOLIXApplication.canvas.getDialog();
                        if (vDialog != null && vDialog.isVisible())
                        {
                            vDialog.setVisible(false);
                            App.viewNowPlaying.showVideo();
                            App.mediaPlayer.getPlayer().Parent = PRIVOLIXApplication.canvas;
                            PRIVOLIXApplication.canvas.addClip(0, 0, App.VIEW_WIDTH, App.VIEW_HEIGHT);
                        }

                        if (App.mediaPlayer.isVideo())
                            App.mediaPlayer.getPlayer().Show();
                        else
                            App.mediaPlayer.getPlayer().Hide();
                    }

                    if (!App.viewNowPlaying.isLive && App.viewNowPlaying.showMoreLikeThis)
                    {
                        App.userAgent.getMoreLikeThis(App.viewNowPlaying.contentToPlay);
                    }
                }
                else if ((int)(time - playerTimer) > PLAYER_TIMEOUT)
                {
                    playerLoading = false;

		            App.viewNowPlaying.playerUpdate(App.mediaPlayer.getPlayer(), "PlayerListener.ERROR", "Time out.");
                }
            }

            if (App.viewNowPlaying != null && App.mediaPlayer.isPlaying())
            {
                // Every 10 seconds of video the backlight is switched on again so the screen does
                // not dim. Times are compared by their difference, which stays right after the
                // tick count wraps past int.MaxValue.
                if ((int)(time - backlightTimer) > BACKLIGHT_IN)
                {
                    backlightTimer = time;
                    if (App.mediaPlayer.isVideo())
                    {
                        // After each 10-second interval of video, a windowed player that is the
                        // current content, with no dialog showing, is switched to full screen
                        // through the menu action.
                        App.enableBacklight(true);
                        if (App.mediaPlayer != null
                            && !App.mediaPlayer.isFullscreen())
                        {
                            View vDialog = PRIVOLIXApplication.canvas.getDialog();
                            View vCurrent = PRIVOLIXApplication.canvas.getContent();
                            if (vDialog == null || !vDialog.isVisible())
                            {
                                if (App.viewNowPlaying == vCurrent)
                                {
                                    App.actionHandler(App.MENU_OPTION_FULL_SCREEN, null);
                                }
                            }
                        }
                    }
                }
                // After 90 minutes without resetStreamingTimeout, streamed content shows
                // DialogResume with REMIND_FOR. Local files never get the reminder, and the clock
                // restarts in both cases.
                if ((int)(time - streamingTimer) > REMIND_IN)
                {
                    streamingTimer = time;
                    if (!App.viewNowPlaying.isLocalFile)
                        App.showDialog(new DialogResume(REMIND_FOR));
                }
            }
        }
    }
}
