/*
 * Section header label: the constructor turns a content type into a string resource, and onPaint
 * draws that text in the big font with an optional "(n)" count after it and an underline across
 * the width.
 */
using System;
using com.lanmevel.wm.lorvirex;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.component
{
    public class IconLabel : Component
    {
        public static readonly PRIVOLIXFont TEXT_FONT = App.fontDefaultBig;
        public static readonly int HEIGHT = TEXT_FONT.getHeight();
        public static readonly int TEXT_COLOR = App.LIGHT_BLUE;
        public static readonly int NUMBER_COLOR = App.LIGHT_BLUE;
        private String text, numberText = null;
        private int textWidth;

        public IconLabel(int width, int type): base(width, HEIGHT)
        {
            setEnabled(false);
            // Other (external) types map by offset, e.g. type 1002 gives string id 47.
            int resId = App.EXTERNAL_CONTENT_NAME_RINGTONE + type - App.EXTERNAL_CONTENT_TYPE_RINGTONE;
            // Clip types share one label and live types get the radio or TV label; any other type
            // keeps the offset id worked out above.
            switch (type)
            {
                case App.CONTENT_TYPE_AUDIO_CLIPS:
                case App.CONTENT_TYPE_VIDEO_CLIPS:
                    resId = App.MENU_MAIN_CLIPS;
                    break;
                case App.CONTENT_TYPE_LIVE_AUDIO:
                    resId = App.MENU_MAIN_RADIO;
                    break;
                case App.CONTENT_TYPE_LIVE_VIDEO:
                    resId = App.MENU_MAIN_TV;
                    break;
            }
            text = App.getString(resId);
            textWidth = TEXT_FONT.stringWidth(text);
        }

        override public void onPaint(PRIVOLIXGraphics g)
        {
            g.setFont(TEXT_FONT);
            g.setColor(TEXT_COLOR);
            // The text starts at x 12, and the count is drawn at textWidth + 14, leaving a 2-pixel
            // gap after the text.
            g.drawString(text, 12, 0, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
            if (numberText != null)
            {
                g.setColor(NUMBER_COLOR);
                g.drawString(numberText, textWidth + 14, 0,
                    PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
            }
            g.setColor(TEXT_COLOR);
            g.drawLine(2, height - 1, width - 3, height - 1);
        }

        /// <summary>
        /// For example, 7 gives "(7)", which appears from the next paint on.
        /// </summary>
        public void setNumber(int number)
        {
            numberText = "(" + number + ")";
        }
    }
}
