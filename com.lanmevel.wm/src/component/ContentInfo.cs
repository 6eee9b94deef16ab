/*
 * Shows one content item from a JSON object as a list row: a name label, a description clipped to
 * a fixed box that scrolls up and down when its text is taller, and either a five-star rating or a
 * content icon. setContent works out the description box height, rebuilds the subviews through
 * init and sets the row height; onPaint then adds the stars and a bottom separator line.
 * onNextFrame drives the description scrolling with a per-instance frame counter. It also shares
 * icon loading across all rows through static fields: one ContentIcon at a time is the download
 * target, and the static setImage hands a loaded image to it.
 */
using System;
using System.Threading;
using com.lanmevel.wm.toolkit;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;
using com.lanmevel.wm.lorvirex;

namespace com.lanmevel.wm.component
{
    public class ContentInfo : View
    {
        public static readonly PNGImage imageStarOff = PRIVOLIXApplication.loadIImage("/images/star_blue_off.png");
        public static readonly PNGImage imageStarOn = PRIVOLIXApplication.loadIImage("/images/star_blue_on.png");
        public static readonly int MARGIN_TOP = 4;
        public static readonly int MARGIN_BOTTOM = 4;
        public static readonly int MARGIN_LEFT = App.VIEW_MARGIN_LEFT >> 1;
        public static readonly int MARGIN_RIGHT = App.VIEW_MARGIN_RIGHT;
        public static readonly int SPACING_X = 6;
        public static readonly int SPACING_Y = 2;
        public static readonly int ICON_WIDTH = ContentIcon.WIDTH;
        /// <summary>
        /// Stars sit at the right of the row, so RATING_WIDTH reserves room for five stars plus the
        /// right view margin.
        /// </summary>
        public static readonly int STAR_WIDTH = imageStarOff.getWidth();
        /// <summary>
        /// Y at which stars are vertically centred: the big-font name line, the spacing, then one
        /// normal-font line, which puts them beside the description.
        /// </summary>
        public static readonly int STAR_VCENTER = App.fontDefaultBig.getHeight() + SPACING_Y + App.fontDefaultNormal.getHeight();
        public static readonly int RATING_WIDTH = STAR_WIDTH * 5 + App.VIEW_MARGIN_RIGHT;
        public static readonly int COLOR_SEPARATOR = unchecked((int)0xffcbcbcb);
        /// <summary>
        /// Counted in onNextFrame calls, not in clock time.
        /// </summary>
        public static readonly int LOADING_TIME_OUT = 80;
        /// <summary>
        /// SCROLL_LINE_* give the number of description lines visible at once; SCROLL_START and
        /// SCROLL_END are pauses in frames at the top and bottom, and SCROLL_INTERVAL is the number
        /// of frames per one-pixel step (1 means every frame).
        /// </summary>
        public const int SCROLL_LINE_NORMAL = 2;
        public const int SCROLL_LINE_PLAYING = 2;
        public const int SCROLL_START = 12;
        public const int SCROLL_INTERVAL = 1;
        public const int SCROLL_END = 16;

        private int frameCount;
        /// <summary>
        /// Static, so a single download timeout counter is shared by every row.
        /// </summary>
        private static int frameCounterDownload = 0;
        private static Thread loadingThread = null;
        /// <summary>
        /// -1 means no stars are painted; 0 to 5 gives the number of lit stars.
        /// </summary>
        private int starNumber;
        private JSONObject content;
        private TextView tvDesc;
        private ContentIcon contentIcon;
        /// <summary>
        /// The icon that setImage currently fills; only one row's icon is the download target at a
        /// time.
        /// </summary>
        public static ContentIcon contentIconDownloading = null;
        private bool nowPlaying;
        private int maxTextHeight;

        /// <summary>
        /// With null content, setContent skips init, so the row only gets its height.
        /// </summary>
        public ContentInfo(int width) : this(width, null, false)
        {
        }

        public ContentInfo(int width, JSONObject content, bool nowPlaying)
            : base(width, 0)
        {
            setMargins(MARGIN_TOP, MARGIN_BOTTOM, MARGIN_LEFT, MARGIN_RIGHT);
            setEnabled(false);
            this.nowPlaying = nowPlaying;
            starNumber = -1;
            setContent(content);
        }

        public JSONObject getContent()
        {
            return content;
        }

        /// <summary>
        /// maxTextHeight must be set before init, because init sizes the description box with it.
        /// Example for a normal row with a big font of 20 and a normal font of 16: 4 + 20 + 2 + 32
        /// + 2 + 4 = 64 pixels. When content is null, the subviews from any earlier content stay in
        /// place.
        /// </summary>
        public void setContent(JSONObject content)
        {
            maxTextHeight = App.fontDefaultNormal.getHeight() * (nowPlaying ?
                SCROLL_LINE_PLAYING : SCROLL_LINE_NORMAL);
            this.content = content;
            if (this.content != null)
            {
                init();
                resetScroll();
            }
            if (nowPlaying)
            {
                // A now-playing row stacks extra elements, so its height follows actualHeight
                // instead of the fixed formula below.
                setHeight(actualHeight);
            }
            else
            {
                setHeight(MARGIN_TOP + App.fontDefaultBig.getHeight() +
                    SPACING_Y + maxTextHeight + SPACING_Y + MARGIN_BOTTOM);
            }
        }

        /// <summary>
        /// Needs non-null content. It clears the old subviews and stacks new ones from top to
        /// bottom, with y tracking the next free row.
        /// </summary>
        public void init()
        {
            removeAllSubviews();
            int type = content.optInt("type");
            int width = getContentWidth();
            int y = 0;
            // Live video and live audio show an icon and no stars; every other type may show stars.
            if (type == App.CONTENT_TYPE_LIVE_VIDEO || type == App.CONTENT_TYPE_LIVE_AUDIO)
            {
                starNumber = -1;
                if (nowPlaying)
                {
                    Component cmp = new TextView(App.getString(
                        App.MENU_OPTION_NOW_PLAYING), App.fontDefaultNormal);
                    addSubview(cmp, HCENTER);
                    y += App.fontDefaultNormal.getHeight() + SPACING_Y;
                    contentIcon = new ContentIcon(false);
                    contentIcon.setY(y);
                    this.addSubview(contentIcon, HCENTER);
                    y += ContentIcon.HEIGHT + SPACING_Y;
                    cmp = new TextView(content.optString("name"),
                        App.fontDefaultNormal);
                    cmp.setY(y);
                    addSubview(cmp, HCENTER);
                    // Spacing is added twice here, leaving a wider gap above the description.
                    y += App.fontDefaultNormal.getHeight() + SPACING_Y + SPACING_Y;
                    tvDesc = new TextView(content.optString("descr"),
                        App.fontDefaultNormal, width);
                    tvDesc.setY(y);
                    tvDesc.setHeight(maxTextHeight);
                    tvDesc.setClip(true);
                    addSubview(tvDesc);
                }
                else
                {
                    RotateLabel rl = new RotateLabel(content.optString("name"),
                        App.fontDefaultBig, 0, 0, width);
                    rl.setFgColor(App.LIGHT_BLUE);
                    rl.setFocused(true);
                    rl.setY(y);
                    addSubview(rl);
                    y += rl.getHeight() + SPACING_Y;
                    contentIcon = new ContentIcon(false);
                    // Centres the icon vertically on the description box; for example, a 32-pixel
                    // box and a 24-pixel icon give an offset of (32 - 24) >> 1 = 4.
                    contentIcon.setY(y + ((maxTextHeight -
                        ContentIcon.HEIGHT) >> 1));
                    addSubview(contentIcon, RIGHT);
                    tvDesc = new TextView(content.optString("descr"),
                        App.fontDefaultNormal, width - ICON_WIDTH - SPACING_X);
                    tvDesc.setY(y);
                    tvDesc.setHeight(maxTextHeight);
                    tvDesc.setClip(true);
                    addSubview(tvDesc);
                }
            }
            else
            {
                // A missing avgRating reads as 0.
                starNumber = content.optInt("avgRating", 0);
                if (starNumber == -1)
                { // Consider non-reviewed content with 0 stars
                    starNumber = 0;
                }
                // Do not show stars for categories or local files
                if (content.optBoolean("isCategory") ||
                    content.optString("id").StartsWith(
                    "file:"))
                {
                    starNumber = -1;
                }
                RotateLabel rl = new RotateLabel(content.optString(
                    "name"), App.fontDefaultBig, 0, 0, width);
                rl.setFgColor(App.LIGHT_BLUE);
                rl.setFocused(true);
                addSubview(rl);
                y += rl.getHeight() + SPACING_Y;
                tvDesc = new TextView(content.optString("descr"),
                    App.fontDefaultNormal, starNumber >= 0 ? width - RATING_WIDTH : width);
                tvDesc.setY(y);
                tvDesc.setHeight(maxTextHeight);
                tvDesc.setClip(true);
                addSubview(tvDesc);
            }
            if (contentIcon != null)
            {
                // A cache miss leaves the image null, and onNextFrame then asks for a download.
                contentIcon.setImage(App.userAgent.getContentIconFromCache(content));
            }
            update();
        }

        /// <summary>
        /// Restarts the scroll cycle at the top with a fresh pause.
        /// </summary>
        public void resetScroll()
        {
            frameCount = 0;
            if (tvDesc != null)
            {
                tvDesc.setOffsetY(0);
            }
        }

        override public void onPaint(PRIVOLIXGraphics g)
        {
            base.onPaint(g);
            if (starNumber >= 0)
            {
                int sx = width - RATING_WIDTH;
                for (int i = 0; i < 5; i++)
                {
                    // Stars below starNumber are lit; for example, starNumber 3 gives three lit
                    // stars and two unlit ones.
                    g.drawImage(i < starNumber ? imageStarOn :
                        imageStarOff, sx + i * STAR_WIDTH,
                        STAR_VCENTER, PRIVOLIXGraphics.VCENTER | PRIVOLIXGraphics.LEFT);
                }
            }
            g.setColor(COLOR_SEPARATOR);
            // One-pixel separator on the row's last line.
            g.drawLine(0, height - 1, width - 1, height - 1);
        }

        override public void onNextFrame()
        {
            // The row itself is marked valid; only the description is invalidated below when it
            // scrolls.
            setValid(true);
            if (contentIcon != null && contentIcon.getImage() == null)
            {
                // Another row's download is still pending. Once it has waited more than
                // LOADING_TIME_OUT calls, that load is cancelled and this row takes over. The
                // counter grows on each call from any row still missing an icon.
                if (contentIconDownloading != null && contentIconDownloading.getImage() == null)
                {
                    if (frameCounterDownload > LOADING_TIME_OUT)
                    {
                        App.userAgent.cancelAction(loadingThread);
                        // This item keeps its own icon and switches the loading to it
                        contentIconDownloading = contentIcon;
                        frameCounterDownload = 0;
                        loadingThread = App.userAgent.getContentIcon(this);
                    }
                    else
                    {
                        frameCounterDownload++;
                    }
                }
                else
                {
                    // No download is pending, or the last one already delivered its image, so this
                    // row starts its own.
                    contentIconDownloading = contentIcon;
                    frameCounterDownload = 0;
                    loadingThread = App.userAgent.getContentIcon(this);
                }
            }
            if (tvDesc != null)
            {
                // Pixels hidden below the box; for example, text 48 pixels tall in a 32-pixel box
                // gives 16, so the offset runs from 0 to 16.
                int extraHeight = tvDesc.getActualHeight() - maxTextHeight;
                if (extraHeight > 0)
                {
                    int offsetY = tvDesc.getOffsetY();
                    if (offsetY == 0)
                    {
                        // Waits at the top until frameCount reaches SCROLL_START, then moves off 0
                        // so the middle branch takes over.
                        if (frameCount == SCROLL_START)
                        {
                            frameCount = 0;
                            tvDesc.setOffsetY(1);
                        }
                    }
                    else if (offsetY == extraHeight)
                    {
                        // Waits at the bottom until frameCount reaches SCROLL_END, then jumps back
                        // to the top.
                        if (frameCount == SCROLL_END)
                        {
                            frameCount = 0;
                            tvDesc.setOffsetY(0);
                        }
                    }
                    else
                    {
                        if (frameCount % SCROLL_INTERVAL == 0)
                        {
                            tvDesc.setOffsetY(offsetY + 1);
                            if (tvDesc.getOffsetY() == extraHeight)
                            {
                                // Resets the counter on reaching the bottom so the SCROLL_END
                                // pause is timed from here.
                                frameCount = 0;
                            }
                        }
                    }
                    frameCount++;
                    // The description must be repainted each frame while it can scroll.
                    tvDesc.setValid(false);
                }
                else
                {
                    tvDesc.setValid(true);
                }
            }
            base.onNextFrame();
        }

        /// <summary>
        /// Callback for a finished download; it fills whichever icon is the current target, and the
        /// image is dropped if there is none.
        /// </summary>
        public static void setImage(PNGImage image)
        {
            if (contentIconDownloading != null)
            {
                contentIconDownloading.setImage(image);
            }
        }
    }
}
