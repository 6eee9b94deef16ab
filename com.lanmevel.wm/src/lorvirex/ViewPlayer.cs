/*
 * Base view for playing one content item, and listener for the shared media player. Construction
 * or resumePlayer shows loading and calls AppPlayer.startToPlay, whose frame loop later calls
 * playContent. playContent closes any previous stream, registers this view as listener and plays
 * the item's url; the STARTED event then sets playerStarted, which AppPlayer checks to end its
 * wait. Pause, stop and close detach the listener first, so later player events no longer reach
 * this view. ViewPlayerTV adds a live TV layout with a channel list below the video.
 */
using System;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    public abstract class ViewPlayer : AppDataView, PlayerListener
    {
        /// <summary>
        /// Volume shared by all player views; it stays -1 until the first start records one.
        /// </summary>
        private static int savedVolume = -1;

        protected internal int playerState;
        protected internal bool playerStarted;
        protected internal long mediaTime;
        protected internal JSONObject contentToPlay;
        protected internal bool isLive;
        protected internal bool isVideo;
        protected internal bool isLocalFile;
        protected internal bool showMoreLikeThis;

        public ViewPlayer(JSONObject contentToPlay, JSONObject parentCategory, bool isVideo) : base(parentCategory)
        {
            setBgColor(App.WHITE);
            this.contentToPlay = contentToPlay;

            // Content whose id starts with "file:" counts as local: it gets no similar-content
            // request and, in AppPlayer, no resume reminder.
            this.isLocalFile = this.contentToPlay.optString("id").StartsWith("file:");
            this.showMoreLikeThis = parentCategory != null && !this.isLocalFile;

            this.isVideo = isVideo;
            showLoading();
            playerState = 0;
            mediaTime = 0;
            playerStarted = false;
            AppPlayer.startToPlay();
        }

        /// <summary>
        /// Live video maps to the TV section, live audio to radio, and every other type to clips.
        /// </summary>
        public int getSectionIndex()
        {
            int type = contentToPlay.optInt("type");
            if (type == App.CONTENT_TYPE_LIVE_VIDEO)
                return App.SECTION_TV;
            else if (type == App.CONTENT_TYPE_LIVE_AUDIO)
                return App.SECTION_RADIO;
            else
                return App.SECTION_CLIPS;
        }

        public void showLoading()
        {
            App.showLoading(null);
        }

        public JSONObject getContentPlaying()
        {
            return contentToPlay;
        }

        /// <summary>
        /// Returns the data of the focused ContentListItem when the list has focus and that item
        /// has data; otherwise it returns the content being played.
        /// </summary>
        public override JSONObject getCurrentData()
        {
            JSONObject jo = null;
            if (ssvContents != null && ssvContents.isFocused())
            {
                Component item = ssvContents.getActiveLeafComponent();
                if (item != null && item is ContentListItem)
                    jo = ((ContentListItem)item).getActionData();
            }
            if (jo == null)
                return contentToPlay;
            else
                return jo;
        }

        /// <summary>
        /// When the right soft key is labelled Faves, the current item is offered for adding if its
        /// id is a non-negative number and it is not yet a favourite. In every other case the
        /// favourites list opens. The key is consumed either way.
        /// </summary>
        public override int onKeyPressed(int keyCode)
        {
            if (keyCode == KeyConstants.VK_SOFT2 && menuBar.getSoftKeyRight() == App.BUTTON_FAVES)
            {//save as favorites
                JSONObject jo = null;
                if ((jo = getCurrentData()) != null)
                {
                    try
                    {
                        // Ids that are negative or not numbers cannot be saved as favourites and
                        // fall through to ACTION_OPEN_FAVES with null.
                        if (Int32.Parse(jo.optString("id")) < 0)
                            jo = null;
                    }
                    catch (Exception)
                    {
                        jo = null;
                    }
                }

                if (jo != null && !App.isFavorite(jo))
                {
                    // The "<x>" marker in the prompt is replaced by the item name in quotes on a
                    // line of its own.
                    String strPrompt = App.replaceString(App.getString(App.DIALOG_ADD_TO_FAVES_TEXT), "<x>", "\n\"" + jo.optString("name") + "\"\n");
                    App.showDialog(new AppDialog("", strPrompt, new ActionButton(App.BUTTON_ADD_TO_FAVES, jo, App.getString(App.BUTTON_OK)), new ActionButton(App.BUTTON_CANCEL)));
                }
                else
                {
                    App.actionHandler(App.ACTION_OPEN_FAVES, jo);
                }
                return KeyConstants.CONSUMED;
            }
            return base.onKeyPressed(keyCode);
        }

        public override void onNextFrame()
        {
            base.onNextFrame();
            if (playerState != App.mediaPlayer.getState())
            {
                playerState = App.mediaPlayer.getState();
            }
        }

        public void closePlayer()
        {
            App.mediaPlayer.setListener(null);
            App.mediaPlayer.close();
            playerStarted = false;
        }

        public void stopPlayer()
        {
            App.mediaPlayer.setListener(null);
            hideVideo();
            if (App.mediaPlayer.isPlaying())
                App.mediaPlayer.stop();
            playerStarted = false;
        }

        /// <summary>
        /// Before pausing, stores the known position under "savedMediaTime" in the content object;
        /// a position of zero is not stored.
        /// </summary>
        public virtual void pausePlayer()
        {
            if (mediaTime > 0)
            {
                try
                {
                    contentToPlay.put("savedMediaTime", mediaTime);
                }
                catch (JSONException) {}
            }
            
            App.mediaPlayer.setListener(null);
            if (App.mediaPlayer.isPlaying())
                App.mediaPlayer.pause();
            playerStarted = false;
        }
        
        /// <summary>
        /// Reattaches the listener and restarts through AppPlayer's frame loop, which calls
        /// playContent again. Loading shows only when this view is on screen.
        /// </summary>
        public virtual void resumePlayer()
        {
            App.mediaPlayer.setListener(this);
            if (this == PRIVOLIXApplication.canvas.getContent())
                showLoading();
            AppPlayer.startToPlay();
        }

        public void hideVideo()
        {
            if (isVideo)
                App.mediaPlayer.setVideoVisible(false);
        }

        public void showVideo()
        {
            if (isVideo)
                App.mediaPlayer.setVideoVisible(true);
        }

        protected internal void playContent()
        {
            try
            {
                if (contentToPlay != null)
                {
                    if (App.mediaPlayer != null)
	                    App.mediaPlayer.close();

                    // getString throws when "url" is missing; the catch below then shows the
                    // exception instead of playing.
                    String url = contentToPlay.getString("url");
                    // A missing type counts as a video clip, which like TV is passed to play as true.
                    int type = contentToPlay.optInt("type", App.CONTENT_TYPE_VIDEO_CLIPS);
                    App.mediaPlayer.setListener(this);

	                App.mediaPlayer.play(url, type == App.CONTENT_TYPE_VIDEO_CLIPS || type == App.CONTENT_TYPE_LIVE_VIDEO);
                    setDirty(true);
                }
            }
            catch (Exception e)
            {
                App.showExceptionMessage(e);
            }
        }

        /// <summary>
        /// Takes the time in microseconds: 125,000,000 is 125 seconds, shown as "02:05". Minutes
        /// have no cap, so 100 minutes print as "100:00".
        /// </summary>
        protected static String msToString(long mediaTime)
        {
            int m = (int)(mediaTime / 1000000) / 60;
            int s = (int)(mediaTime / 1000000) % 60;
            return (m < 10 ? "0" : "") + m + ":" + (s < 10 ? "0" : "") + s;
        }

        /// <summary>
        /// STARTED marks the view as started and reconciles the volume: the first start records it,
        /// and later starts restore the saved level when the new player differs. VOLUME_CHANGED
        /// updates the saved level. ERROR closes the player and shows a Retry/Cancel dialog for
        /// this content unless an AppDialog is already visible.
        /// </summary>
        public override void playerUpdate(Player player, String strEvent, Object eventData)
        {
            base.playerUpdate(player, strEvent, eventData);
            if (strEvent.Equals("PlayerListener.STARTED"))
            {
                playerStarted = true;
                mediaTime = 1L;

                int volumn = App.mediaPlayer.getVolume();
                if (savedVolume == -1)
                {   
                    //first online song
                    savedVolume = volumn;
                }
                else if (savedVolume != volumn)
                {
                    //volume is not initialized correctly
                    App.mediaPlayer.setVolume(savedVolume);
                }
            }
            else if (strEvent.Equals("PlayerListener.VOLUME_CHANGED"))
            {
                savedVolume = ((VolumeControl) eventData).getLevel();
            }
            else if (strEvent.Equals("PlayerListener.ERROR"))
            {
                if (player != null)
                    player.close();

                View vDialog = PRIVOLIXApplication.canvas.getDialog();
                if (vDialog == null || !vDialog.isVisible() || !(vDialog is AppDialog))
                {
                    App.showDialog(new AppDialog(App.getString(App.DIALOG_MEDIA_FAILED_TITLE), App.getString(App.DIALOG_MEDIA_FAILED_TEXT), new ActionButton(App.BUTTON_REPLAY, contentToPlay, App.getString(App.BUTTON_RETRY)), new ActionButton(App.ACTION_CANCEL_PLAYER, contentToPlay, App.getString(App.BUTTON_CANCEL))));
                }
            }
        }
    } //ViewPlayer

    /// <summary>
    /// Live TV view: a title bar, the video area, and below it the channels from viewData
    /// "contents", with the playing channel focused.
    /// </summary>
    public class ViewPlayerTV : ViewPlayer
    {
        private int listHeight;

        public ViewPlayerTV(JSONObject contentToPlay, JSONObject parentCategory) : base(contentToPlay, parentCategory, true)
        {
            isLive = true;
            // A position saved by an earlier pause is dropped for TV.
            contentToPlay.remove("savedMediaTime");
            
            App.mediaPlayer.setWidth(App.VIDEO_WIDTH);
            App.mediaPlayer.setHeight(App.VIDEO_HEIGHT);

            //title bar
            titleBar = new TitleBar(contentToPlay.optString("name", "unknown"), width);

            //tv list
            listHeight = App.VIEW_HEIGHT - TitleBar.HEIGHT - App.VIDEO_HEIGHT;
            // The list fills the height left under the title bar and the video. Its bottom margin
            // keeps the rows out of the strip that the bottom-aligned menu bar covers.
            ssvContents = new ShadowScrollView(width, listHeight - MenuBar.HEIGHT, Component.TOP);
            ssvContents.setScrollStepY(ContentListItem.HEIGHT);
            ssvContents.setHeight(listHeight);
            ssvContents.setMarginBottom(MenuBar.HEIGHT);
            ssvContents.setY(height - listHeight);
            JSONArray jsonArray = viewData.optJSONArray("contents");

            if (jsonArray != null)
            {
                int bw = ssvContents.getContentWidth();
                ShadowView items = new ShadowView(bw);
                // The rows are added in the loop below rather than through bind; setContentArray
                // only records the array behind them.
                items.setContentArray(jsonArray);
                
                int start = 0;
                for (int i = 0; i < jsonArray.Length; i++) 
                {
                    try 
                    {
                        JSONObject jo = jsonArray.getJSONObject(i);

                        if (jo != null) 
                        {
                            items.addSubview(new ContentListItem(jo, bw));
                            // The playing channel is matched by reference, so it is focused only
                            // when contentToPlay is this very array entry; otherwise the first row
                            // is used. A match at index 3 scrolls to 3 * ContentListItem.HEIGHT.
                            if (jo == this.contentToPlay)
                                start = i;
                        }
                    }
                    catch (JSONException) {}
                }
                ssvContents.addSubview(items);
                ssvContents.scrollTo(0, start * ContentListItem.HEIGHT);
                Component item = items.getSubview(start);
                ssvContents.setFocusTo(item);
            }

            //menu bar
            menuBar = new MenuBar(width, App.BUTTON_BACK, App.getState() >= App.STATE_LOGIN_SUCCESS ? App.BUTTON_FAVES : App.ACTION_NONE);
            menuBar.setFgColor(App.BLACK);

            //add everything
            addSubview(titleBar);
            App.mediaPlayer.setVisible(true);
            addSubview(App.mediaPlayer);
            addSubview(ssvContents);
            addSubview(menuBar, Component.BOTTOM);
        }

        public override int onKeyPressed(int keyCode)
        {
            switch (keyCode)
            {
                // Page keys are swallowed, while up, down and fire go straight to the channel
                // list. The method reports every key as consumed.
                case KeyConstants.VK_PAGE_UP:
                case KeyConstants.VK_PAGE_DOWN:
                    {
                        keyCode = KeyConstants.CONSUMED;
                        break;
                    }
                case KeyConstants.VK_UP:
                case KeyConstants.VK_DOWN:
                case KeyConstants.VK_FIRE:
                    {
                        ssvContents.onKeyPressed(keyCode);
                        ssvContents.setValid(false);
                        break;
                    }
                
                default:
                    {
                        base.onKeyPressed(keyCode);
                        break;
                    }
            }
            return KeyConstants.CONSUMED;
        }

        public override void onNextFrame()
        {
            ssvContents.setValid(true);
            base.onNextFrame();
        }
    }
}
