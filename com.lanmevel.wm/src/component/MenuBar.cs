/*
 * Bottom soft-key bar with a left and a right button from the softkey images, each carrying a
 * string resource label, and a clock centred between them. Setting a key also works out its label
 * offset, which onPaint uses. onNextFrame repaints only when the time string changes. Touch events
 * record which button is under the pointer; on release the matching key code is sent to the
 * parent's onKeyPressed, so a tap acts like a key press.
 */
using System;
using com.lanmevel.wm.lorvirex;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;

namespace com.lanmevel.wm.component
{
    public class MenuBar : Component
    {
        public static readonly PNGImage imageNormal = PRIVOLIXApplication.loadIImage("/images/softkey_off.png");
        public static readonly PNGImage imageDown = PRIVOLIXApplication.loadIImage("/images/softkey_on.png");
        /// <summary>
        /// The left button draws the rightmost BUTTON_WIDTH pixels of the image, and the right
        /// button draws the leftmost.
        /// </summary>
        private static readonly int IMAGE_WIDTH = imageNormal.getWidth();
        public static readonly int HEIGHT = imageNormal.getHeight();
        public static readonly int BUTTON_WIDTH = 81;
        public static readonly int TEXT_MARGIN = 9;
        private String lastTime = null;
        private int softKeyLeft, softKeyRight;
        private int offsetLeft, offsetRight;
        private bool pointed;
        private int pointerKeyCode;

        /// <summary>
        /// The right key is only shown once signed in; ACTION_NONE leaves it empty.
        /// </summary>
        public MenuBar(int width): this(width, App.BUTTON_OPTION,
            App.getState() >= App.STATE_LOGIN_SUCCESS ? App.BUTTON_FAVES : App.ACTION_NONE)
        {
        }

        public MenuBar(int width, int softKeyLeft, int softKeyRight): base(width,
            HEIGHT)
        {
            setFgColor(App.WHITE);
            lastTime = App.getTimeString();
            setSoftKeyLeft(softKeyLeft);
            setSoftKeyRight(softKeyRight);
        }

        public int getSoftKeyLeft()
        {
            return softKeyLeft;
        }

        public void setSoftKeyLeft(int softKeyLeft)
        {
            this.softKeyLeft = softKeyLeft;
            // Centres the label in the button minus TEXT_MARGIN; for example, a 40-pixel label
            // gives (81 - 9 - 40) >> 1 = 16. The left label starts 16 pixels from the left edge,
            // and the right label ends 16 pixels from the right edge.
            this.offsetLeft = (BUTTON_WIDTH - TEXT_MARGIN -
                App.fontDefaultBig.stringWidth(App.getString(
                this.softKeyLeft))) >> 1;
        }

        public int getSoftKeyRight()
        {
            return softKeyRight;
        }

        public void setSoftKeyRight(int softKeyRight)
        {
            this.softKeyRight = softKeyRight;
            this.offsetRight = (BUTTON_WIDTH - TEXT_MARGIN -
                App.fontDefaultBig.stringWidth(App.getString(
                this.softKeyRight))) >> 1;
        }

        override public void onPaint(PRIVOLIXGraphics g)
        {
            // The pressed image shows only while pointed, when the key is set and the touch is
            // over that same button.
            g.drawRegion(isPointed() && softKeyLeft != -1
                && pointerKeyCode == KeyConstants.VK_SOFT1 ?
                imageDown : imageNormal, IMAGE_WIDTH - BUTTON_WIDTH,
                0, BUTTON_WIDTH, HEIGHT, PRIVOLIXGraphics.TRANS_NONE, 0, 0, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
            g.drawRegion(isPointed() && softKeyRight != -1
                && pointerKeyCode == KeyConstants.VK_SOFT2 ?
                imageDown : imageNormal, 0, 0, BUTTON_WIDTH, HEIGHT, PRIVOLIXGraphics.TRANS_NONE,
                width - BUTTON_WIDTH, 0, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.TOP);
            g.setFont(App.fontDefaultBig);
            g.setColor(App.WHITE);
            // A negative key id leaves its button without a label.
            if(softKeyLeft >= 0)
            {
                g.drawString(App.getString(softKeyLeft), offsetLeft,
                    height >> 1, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
            }
            if (softKeyRight >= 0)
            {
                g.drawString(App.getString(softKeyRight), width -
                    offsetRight, height >> 1, PRIVOLIXGraphics.RIGHT |
                    PRIVOLIXGraphics.VCENTER);
            }
            g.setFont(App.fontDefaultNormal);
            // The clock turns light blue when app data was loaded from a file.
            g.setColor(App.appDataLoadFromFile ? App.LIGHT_BLUE : getFgColor());
            g.drawString(lastTime, width >> 1, (height >> 1) + 2,
                PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
        }

        override public void onNextFrame()
        {
            String s = App.getTimeString();
            // Comparing strings means the bar repaints only when the shown time changes.
            if(lastTime.Equals(s))
            {
                setValid(true);
            }
            else
            {
                lastTime = s;
                setValid(false);
            }
        }

        /// <summary>
        /// Maps a touch to VK_SOFT1 on the left button, VK_SOFT2 on the right, and 0 between them.
        /// </summary>
        private int pointerMapToKeyCode(int px, int py)
        {
            int keyCode = 0;
            if(px >= 0 && px < BUTTON_WIDTH)
            {
                keyCode = KeyConstants.VK_SOFT1;
            }
            else if (px >= width - BUTTON_WIDTH && px < width)
            {
                keyCode = KeyConstants.VK_SOFT2;
            }
            return keyCode;
        }

        override public bool onPointerPressed(int px, int py)
        {
            pointerKeyCode = pointerMapToKeyCode(px, py);
            return base.onPointerPressed(px, py);
        }

        override public bool onPointerDragged(int px, int py)
        {
            pointerKeyCode = pointerMapToKeyCode(px, py);
            return base.onPointerDragged(px, py);
        }

        override public bool onPointerReleased(int px, int py)
        {
            if (isPointed() && parent != null)
            {
                // The key comes from the release position, so dragging off onto the centre area
                // sends 0.
                pointerKeyCode = pointerMapToKeyCode(px, py);
                parent.onKeyPressed(pointerKeyCode);
            }
            // Pointed is cleared on every release, whether or not a key was sent.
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
}
