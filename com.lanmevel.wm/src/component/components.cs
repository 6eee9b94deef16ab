/*
 * Provides list widgets for the media views: a vertical list of content rows with an optional drop
 * shadow, a scroll view that paints edge shadows, a label that shortens long text and scrolls it
 * while focused, and a page indicator. ShadowView turns a JSON array into one ContentListItem row
 * per object. ShadowScrollView.clearContent empties the scroll view and sets its scroll step to
 * that row height. ShadowScrollView marks itself invalid on scrolls and key presses and valid
 * again each frame, while RotateLabel stays invalid only while its text is moving.
 */
using System;
using org.json.me;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.lorvirex;

namespace com.lanmevel.wm.component
{
    /// <summary>
    /// Vertical stack that grows to fit its rows; with withShadow set, it draws the shadow image
    /// along its top before the base painting.
    /// </summary>
    public class ShadowView : View
    {
        public static readonly PNGImage shadowDown = PRIVOLIXApplication.loadIImage("/images/shadow_down.png");
        public static readonly int SHADOW_HEIGHT = shadowDown.getHeight();

        private bool withShadow;
        private JSONArray contentArray;

        public ShadowView(int width) : this(width, false)
        {
        }

        public ShadowView(int width, bool withShadow) : base(width, 0)
        {
            this.withShadow = withShadow;
            setAutoSize(Component.VERTICAL);
            setLayout(new SimpleLayout());
        }

        public void bind(JSONArray contentArray)
        {
            // A null array clears the view, as in the three-argument form.
            bind(contentArray, 0, contentArray == null ? 0 : contentArray.Length);
        }

        /// <summary>
        /// Rebuilds the rows from scratch: it stores the array, removes every subview, then adds
        /// one ContentListItem for each object in the clamped range.
        /// </summary>
        public void bind(JSONArray contentArray, int index, int length)
        {
            this.contentArray = contentArray;
            removeAllSubviews();

            if (contentArray != null)
            {
                int bw = getContentWidth();
                int max = contentArray.Length;
                // Example: with 5 entries, index 3 and length 10 give start 3 and end 5, so rows 3
                // and 4. An empty array gives start 0 and end 0, so no rows.
                int start = Math.Max(0, Math.Min(index, max - 1));
                int end = Math.Max(0, Math.Min(index + length, max));

                for (int i = start; i < end; i++)
                {
                    // An entry that is not a JSON object throws and is skipped, and the later
                    // entries still get rows.
                    try
                    {
                        JSONObject jo = contentArray.getJSONObject(i);
                        ContentListItem item = new ContentListItem(jo, bw);
                        addSubview(item);
                    }
                    catch (JSONException) {}
                }
            }
        }

        public JSONArray getContentArray()
        {
            return contentArray;
        }

        /// <summary>
        /// Only records the array and adds or removes no rows, so a caller that builds the rows
        /// itself can still keep the data behind them.
        /// </summary>
        public void setContentArray(JSONArray contentArray)
        {
            this.contentArray = contentArray;
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            if (withShadow)
                g.drawRegion(shadowDown, 0, 0, width, SHADOW_HEIGHT, PRIVOLIXGraphics.TRANS_NONE, 0, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
            base.onPaint(g);
        }
    }

    /// <summary>
    /// The shadowPosition bits choose which edges get a shadow. TOP draws the down shadow at the
    /// top, BOTTOM draws the up shadow anchored at y = height, and both bits may be set.
    /// </summary>
    public class ShadowScrollView : ScrollView
    {
        public static readonly PNGImage shadowDown = PRIVOLIXApplication.loadIImage("/images/shadow_down.png");
        public static readonly PNGImage shadowUp = PRIVOLIXApplication.loadIImage("/images/shadow_up.png");
        public static readonly int SHADOW_HEIGHT = shadowDown.getHeight();
        
        private int shadowPosition;

        public ShadowScrollView(int width, int height) : this(width, height, Component.BOTTOM)
        {
        }

        public ShadowScrollView(int width, int height, int shadowPosition) : base(width, height)
        {
            this.shadowPosition = shadowPosition;
            clearContent();
        }
        
        /// <summary>
        /// Resets to an empty list: it removes the subviews and old scroll bars, adds one
        /// always-shown bar and reserves ScrollBar.WIDTH for it in the last margin. Because update
        /// methods call this before refilling, rows are not added twice.
        /// </summary>
        public void clearContent()
        {
            removeAllSubviews();
            removeAllScrollBars();
            addScrollBar(new ScrollBar());
            setAutoHideScrollBars(false);
            setMargins(1, 0, 0, ScrollBar.WIDTH);
            setLayout(new SimpleLayout());
            scrollTo(0, 0);
            setScrollStepY(ContentListItem.HEIGHT);
        }
        
        /// <summary>
        /// Every scroll marks the view invalid; onNextFrame marks it valid again.
        /// </summary>
        public override void scrollTo(int offsetX, int offsetY)
        {
            base.scrollTo(offsetX, offsetY);
            setValid(false);
        }

        /// <summary>
        /// Invalidated on every key, whether or not the key scrolls.
        /// </summary>
        public override int onKeyPressed(int keyCode)
        {
            setValid(false);
            return base.onKeyPressed(keyCode);
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            if ((shadowPosition & Component.TOP) == Component.TOP)
            {
                g.drawRegion(shadowDown, 0, 0, width, SHADOW_HEIGHT, PRIVOLIXGraphics.TRANS_NONE, 0, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
            }
            if ((shadowPosition & Component.BOTTOM) == Component.BOTTOM)
            {
                g.drawRegion(shadowUp, 0, 0, width, SHADOW_HEIGHT, PRIVOLIXGraphics.TRANS_NONE, 0, height, PRIVOLIXGraphics.BOTTOM | PRIVOLIXGraphics.LEFT);
            }
            base.onPaint(g);
        }

        public override void onNextFrame()
        {
            setValid(true);
            base.onNextFrame();
        }
    }

    /// <summary>
    /// Label fitted into maxWidth. Unfocused, it draws a shortened copy ending in "..". Focused, it
    /// draws the full text moved left by offset, and clipping hides whatever overflows.
    /// </summary>
    public class RotateLabel : FocusableComponent
    {
        public const int aniPauseAtBeginning = 10;
        public const int aniPauseAtEnd = 6;

        private String text;
        private String textShort;
        private int textWidth;
        private int offset;
        /// <summary>
        /// Static, so all RotateLabel instances share one pause counter.
        /// </summary>
        private static int aniCounter;
        private int maxWidth;

        public RotateLabel(String text, PRIVOLIXFont font, int x, int y, int maxWidth) : base(x, y, maxWidth, font.getHeight())
        {
            setFont(font);
            setClip(true);

            this.text = text;
            setMaxWidth(maxWidth);
        }

        /// <summary>
        /// Ignores values of zero or less and the current value. A smaller maximum first shrinks
        /// the width, then update recomputes the text. Because the field starts at 0, the first
        /// positive value always applies.
        /// </summary>
        public void setMaxWidth(int maxWidth)
        {
            if (maxWidth > 0 && this.maxWidth != maxWidth)
            {
                this.maxWidth = maxWidth;
                if (maxWidth < width)
                    width = this.maxWidth;

                update();
            }
        }

        public String getText()
        {
            return text;
        }

        public void setText(String text)
        {
            if (text == null)
                this.text = "";
            else
                this.text = text;
            update();
        }

        /// <summary>
        /// Measures the text, then either sets the width to the text width or caps it at maxWidth
        /// and builds the shortened copy. Example with 6-pixel characters, maxWidth 60 and a
        /// 15-character text (90 pixels): ".." is 12 pixels, the loop starts at 13 characters (78 +
        /// 12 = 90) and stops at 8 (48 + 12 = 60), giving 8 characters plus "..".
        /// </summary>
        public override void update()
        {
            PRIVOLIXFont font = getFont();
            textWidth = font.stringWidth(text);
            if (textWidth > maxWidth)
            {
                setWidth(Math.Min(maxWidth, textWidth));
                int w = font.stringWidth("..");
                // The cut can only happen when the text is wider than maxWidth; it stops at no
                // characters, leaving ".." alone.
                int iLen = Math.Max(0, text.Length - 2);
                while (iLen > 0 && font.stringWidth(text.Substring(0, iLen)) + w > width)
                    iLen--;
                textShort = text.Substring(0, iLen) + "..";
            }
            else
            {
                textShort = text;
                setWidth(textWidth);
            }
            offset = 0;
        }

        /// <summary>
        /// Each focus change restarts the text from its first pixel; the shared pause counter is
        /// not reset.
        /// </summary>
        public override void setFocused(bool focused)
        {
            offset = 0;
            base.setFocused(focused);
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            g.setColor(getFgColor());
            g.setFont(getFont());
            if (isFocused())
            {
                g.drawString(text, -offset, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
            }
            else
            {
                g.drawString(textShort, 0, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
            }
        }

        /// <summary>
        /// Runs only while focused with text wider than the label. At offset 0 it waits
        /// aniPauseAtBeginning frames, then moves one pixel per frame until the end of the text is
        /// inside the label. It then waits aniPauseAtEnd frames and jumps back to 0. For a 90-pixel
        /// text in a 60-pixel label, offset 0 lasts 11 frames, moving stops at offset 31, and that
        /// offset is held for 7 frames.
        /// </summary>
        public override void onNextFrame()
        {
            base.onNextFrame();
            if (isFocused() && textWidth > width)
            {
                setValid(false);
                if (offset == 0)
                {
                    if (aniCounter < aniPauseAtBeginning)
                    {
                        aniCounter++;
                    }
                    else
                    {
                        offset++;
                        aniCounter = 0;
                    }
                }
                else
                {
                    if (textWidth - offset < width)
                    {
                        if (aniCounter < aniPauseAtEnd)
                        {
                            aniCounter++;
                        }
                        else
                        {
                            aniCounter = 0;
                            offset = 0;
                            aniCounter = 0;
                        }
                    }
                    else
                    {
                        offset++;
                    }
                }
            }
            else
            {
                setValid(true);
            }
        }
    } //RotateLabel
    
    /// <summary>
    /// 16-pixel bar with "current/total" centred, "[*] Prev" only after page 1 and "Next [#]" only
    /// before the last page; both values are fixed at construction. Page 1 of 3 shows "1/3" and
    /// only the Next hint.
    /// </summary>
    public class PageBar : View
    {
        private int totalPage;
        private int currentPage;

        public PageBar(int width, int currentPage, int totalPage, int fgColor) : base(width, 16)
        {
            setFgColor(fgColor);
            setMargins(0, 0, 12, 6);
            this.totalPage = totalPage;
            this.currentPage = currentPage;
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            g.setFont(App.fontDefaultNormal);
            g.setColor(base.getFgColor());
            g.drawString(currentPage + "/" + totalPage, width >> 1, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.HCENTER);
            if (currentPage > 1)
                g.drawString("[*] Prev", 12, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
            if (currentPage < totalPage)
                g.drawString("Next [#]", width - 6, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.RIGHT);
        }
    } //PageBar
}
