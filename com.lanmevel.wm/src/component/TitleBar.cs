/*
 * Header bar that paints a fixed background image and shows a title over it in a rotating label.
 */
using System;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.lorvirex;

namespace com.lanmevel.wm.component
{
    public class TitleBar : View
    {
        public static readonly PNGImage imageBackground = PRIVOLIXApplication.loadIImage("/images/header.png");

        /// <summary>
        /// These sizes are read once, when the class is initialized, so every title bar is exactly
        /// as tall as the header image.
        /// </summary>
        public static readonly int IMAGE_WIDTH = imageBackground.getWidth();

        public static readonly int HEIGHT = imageBackground.getHeight();

        private RotateLabel rlText;

        public TitleBar(String title, int width)
            : base(width, HEIGHT)
        {
            setFgColor(App.WHITE);
            setEnabled(false);

            // The label runs from TITLE_MARGIN_LEFT to the right edge and is centered vertically.
            rlText = new RotateLabel(title, App.fontDefaultBig, App.TITLE_MARGIN_LEFT, 0, width - App.TITLE_MARGIN_LEFT);
            addSubview(rlText, VCENTER);
        }

        public void setText(String text)
        {
            rlText.setText(text);
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            // The background is drawn before base.onPaint so that the title label paints on top of
            // it.
            g.drawImage(imageBackground, 0, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);

            base.onPaint(g);
        }
    }
}
