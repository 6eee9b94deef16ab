/*
 * Makes a text view that can take focus. Its foreground switches between a normal and a focused
 * color, and a select key press is passed to a listener that the link keeps for itself. Whether it
 * may take focus depends on being enabled and visible, and on how much of it is on screen: a
 * one-line link must be fully visible, while a link of several lines only needs to be partly
 * visible.
 */
using System.Windows.Forms;

namespace com.lanmevel.wm.toolkit.ui
{
    /**
     * Link is a TextView that implements Focusable
     */
    public class Link : TextView, Focusable
    {
        /// <summary>
        /// getEventListener and setEventListener are declared with new, so they hide the base
        /// members; onKeySelectPressed uses only this field.
        /// </summary>
        private EventListener eventListener = null;

        protected int colorNormal;


        protected int colorFocused;

        public Link(string text, int colorNormal, int colorFocused)
            : this(text, null, colorNormal, colorFocused)
        {
        }

        public Link(string text, int width, int colorNormal, int colorFocused)
            : this(text, null, width, colorNormal, colorFocused)
        {
        }

        public Link(string text, PRIVOLIXFont font, int colorNormal, int colorFocused)
            : this(text, font, 0, colorNormal, colorFocused)
        {
        }

        /// <summary>
        /// No width reaches the base as 0, and TextView then turns wrapping off. The foreground
        /// starts as colorNormal and changes only through setFocused.
        /// </summary>
        public Link(string text, PRIVOLIXFont font, int width, int colorNormal, int colorFocused)
            : base(text, font, width)
        {
            setColorNormal(colorNormal);
            setColorFocused(colorFocused);
            this.setFgColor(colorNormal);
        }

        public override void setFocused(bool focused)
        {
            // The color is chosen again on every call, so a color set by setColorNormal or
            // setColorFocused shows only after the next setFocused.
            fgColor = focused ? colorFocused : colorNormal;;
            base.setFocused(focused);
        }

        protected internal override bool isFocusable()
        {
            return enabled && visible;
        }

        public override bool canBeFocused()
        {
            // The line count is the number of Label subviews built by TextView. A multi-line link
            // accepts any visible state whose value is at least PARTLY_VISIBLE.
            if (getLineCount() <= 1)
            {
                return isFocusable() && getVisibleState() == FULLY_VISIBLE;
            }
            else
            {
                return isFocusable() && getVisibleState() >= PARTLY_VISIBLE;
            }
        }

        public int getColorNormal()
        {
            return colorNormal;
        }

        public void setColorNormal(int colorNormal)
        {
            this.colorNormal = colorNormal;
        }

        public int getColorFocused()
        {
            return colorFocused;
        }

        public void setColorFocused(int colorFocused)
        {
            this.colorFocused = colorFocused;
        }
 
        /// <summary>
        /// Without a listener, a select press does nothing.
        /// </summary>
        public void onKeySelectPressed()
        {
            if (eventListener != null)
            {
                eventListener.onSelected(this);
            }
        }
 
        public new EventListener getEventListener()
        {
            return this.eventListener;
        }

        public new void setEventListener(EventListener eventListener)
        {
            this.eventListener = eventListener;
        }
    }

}
