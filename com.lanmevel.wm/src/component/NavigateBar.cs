/*
 * Section switcher for the TV, radio and clips sections. The current section's lit icon and name
 * are centred, and the other two sections sit to the left and right. An index of -1 makes it
 * follow App.getSectionIndex() at paint time. A touch on the left or right zone is stored while
 * pressing or dragging, and on release it becomes VK_LEFT or VK_RIGHT for the parent's
 * onKeyPressed.
 */
using com.lanmevel.wm.lorvirex;
using org.json.me;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.component
{
    public class NavigateBar : Component
    {
        public static readonly PNGImage imageBackground = PRIVOLIXApplication.loadIImage("/images/nav_bg.png");
        /// <summary>
        /// icons[0] holds the unlit images and icons[1] the lit ones; the inner order TV, radio,
        /// clips matches names and the section index.
        /// </summary>
        public static readonly PNGImage[][] icons = { new PNGImage[]{
            PRIVOLIXApplication.loadIImage("/images/nav_tv_off.png"),
            PRIVOLIXApplication.loadIImage("/images/nav_radio_off.png"),
            PRIVOLIXApplication.loadIImage("/images/nav_video_off.png") },
            new PNGImage[]{
            PRIVOLIXApplication.loadIImage("/images/nav_tv_on.png"),
            PRIVOLIXApplication.loadIImage("/images/nav_radio_on.png"),
            PRIVOLIXApplication.loadIImage("/images/nav_video_on.png") } };
        public static readonly string[] names = {App.getString(App.MENU_MAIN_TV),
                App.getString(App.MENU_MAIN_RADIO), App.getString(App.MENU_MAIN_CLIPS) };

        public static readonly int IMAGE_WIDTH = imageBackground.getWidth();
        public static readonly int IMAGE_HEIGHT = imageBackground.getHeight();
        /// <summary>
        /// The background image is taller than the bar by MenuBar.HEIGHT.
        /// </summary>
        public static readonly int HEIGHT = IMAGE_HEIGHT - MenuBar.HEIGHT;
        public static readonly int TEXT_BOTTOM = App.IS_BIG_SCREEN ? HEIGHT : HEIGHT + 4;
        private int index;
        private bool pointed;
        private int pointerKeyCode;

        public NavigateBar(int width, int index): base(width, HEIGHT)
        {
            this.index = index;
        }

        public NavigateBar(int width): this(width, -1)
        {
        }

        override public void onPaint(PRIVOLIXGraphics g)
        {
            g.drawImage(imageBackground, 0, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
            // si must be 0, 1 or 2 to index icons and names.
            int si = index == -1 ? App.getSectionIndex() : index;
            g.drawImage(icons[1][si], width >> 1, (height >> 1) - 4,
                PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
            // The left slot shows section (si + 1) mod 3 and the right slot shows (si + 2) mod 3;
            // for example, si 0 (TV) puts radio on the left and clips on the right. A slot is lit
            // while a touch is on its side.
            g.drawImage(icons[isPointed() && pointerKeyCode == KeyConstants.VK_LEFT
                ? 1 : 0][(si + 1) % icons[0].Length], (width >> 1) - width / 3, height >> 1,
                PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
            g.drawImage(icons[isPointed() && pointerKeyCode == KeyConstants.VK_RIGHT
                ? 1 : 0][(si + 2) % icons[0].Length], (width >> 1) + width / 3, height >> 1,
                PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
            g.setFont(App.fontDefaultNormal);
            g.setColor(App.WHITE);
            g.drawString(names[si], width >> 1, TEXT_BOTTOM,
                    PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.BOTTOM);
        }

        public int getIndex()
        {
            return index;
        }

        public void setIndex(int index)
        {
            this.index = index;
        }

        override public void onNextFrame()
        {
            // Never asks for a repaint by itself; setEnabled is what invalidates it.
            setValid(true);
        }

        override public void setEnabled(bool enabled)
        {
            setValid(false);
            base.setEnabled(enabled);
        }

        private int pointerMapToKeyCode(int px, int py)
        {
            int keyCode = 0;
            // The left two fifths map to VK_LEFT and the right two fifths to VK_RIGHT; the middle
            // fifth maps to 0.
            if (px >= 0 && px < width * 2 / 5)
            {
                // For example, with width 240, x 0 to 95 gives VK_LEFT, x 144 to 239 gives
                // VK_RIGHT, and 96 to 143 gives 0.
                keyCode = KeyConstants.VK_LEFT;
            }
            else if (px >= width * 3 / 5 && px < width)
            {
                keyCode = KeyConstants.VK_RIGHT;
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
                // The key comes from the release position, and 0 is sent when the release lands in
                // the middle fifth.
                pointerKeyCode = pointerMapToKeyCode(px, py);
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
}
