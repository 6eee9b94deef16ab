/*
 * A push button that paints itself in one of three visual states: focused, normal or disabled. The
 * state comes from isEnabled() and isFocused(). For each state, onPaint draws either an image or a
 * filled background color. It then sets that state's foreground color and draws the optional text
 * centered over the background. The constructors and setters only store images, colors and text.
 * Nothing changes on screen until the next onPaint call.
 */
namespace com.lanmevel.wm.toolkit.ui
{
    public class Button : FocusableComponent
    {
        // Fields
        protected int bgColorDisabled = -1;
        protected int bgColorFocused = -1;
        protected int bgColorNormal = -1;
        protected int fgColorDisabled = -16777216;
        protected int fgColorFocused = -16777216;
        protected int fgColorNormal = -16777216;
        /// <summary>
        /// When a state has an image, onPaint draws it instead of filling that state's background
        /// color.
        /// </summary>
        protected PNGImage imageDisabled;
        protected PNGImage imageFocused;
        protected PNGImage imageNormal;
        protected string text;

        /// <summary>
        /// A text-only button gets a fixed 40x16 size. It is not fitted to the text width.
        /// </summary>
        public Button(string text)
        {
            this.width = 40;
            this.height = 16;
            this.setText(text);
        }

        public Button(int width, int height) : this(width, height, null)
        {
        }

        public Button(int width, int height, string text)
        {
            this.width = width;
            this.height = height;
            this.setText(text);
        }

        public Button(PNGImage imageNormal, PNGImage imageFocused) : this(imageNormal, imageFocused, null)
        {
        }

        /// <summary>
        /// The size comes from the normal image, or from the focused image if there is no normal
        /// one. If both are null, this constructor sets no size.
        /// </summary>
        public Button(PNGImage imageNormal, PNGImage imageFocused, PNGImage imageDisabled)
        {
            this.imageNormal = imageNormal;
            this.imageFocused = imageFocused;
            this.imageDisabled = imageDisabled;
            if (imageNormal != null)
            {
                this.setSize(imageNormal.getWidth(), imageNormal.getHeight());
            }
            else if (imageFocused != null)
            {
                this.setSize(imageFocused.getWidth(), imageFocused.getHeight());
            }
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            // Enabled takes priority over focused: a disabled button always paints in the disabled
            // state, even when it has focus.
            if (this.isEnabled())
            {
                if (this.isFocused())
                {
                    if (this.imageFocused != null)
                    {
                        // Anchoring at half width and half height with HCENTER|VCENTER centers the
                        // image. An image larger than the button overflows evenly on both sides.
                        g.drawImage(this.imageFocused, this.width >> 1, this.height >> 1, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
                    }
                    else if (this.bgColorFocused != 0)
                    {
                        g.setColor(this.bgColorFocused);
                        g.fillRect(0, 0, this.width, this.height);
                    }
                    // The foreground color is set after the background because the fill above uses
                    // the same color slot. Setting it here leaves the text color active.
                    g.setColor(this.fgColorFocused);
                }
                else
                {
                    // Unlike the disabled branch, a missing focused image does not fall back to
                    // the normal image. The unfocused branch simply uses the normal image
                    // directly.
                    if (this.imageNormal != null)
                    {
                        g.drawImage(this.imageNormal, this.width >> 1, this.height >> 1, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
                    }
                    else if (this.bgColorNormal != 0)
                    {
                        g.setColor(this.bgColorNormal);
                        g.fillRect(0, 0, this.width, this.height);
                    }
                    g.setColor(this.fgColorNormal);
                }
            }
            else
            {
                // For the disabled state, the disabled image is tried first. If it is missing, the
                // normal image is used. Only when both are missing is the disabled color filled.
                if (this.imageDisabled != null)
                {
                    g.drawImage(this.imageDisabled, this.width >> 1, this.height >> 1, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
                }
                else if (this.imageNormal != null)
                {
                    g.drawImage(this.imageNormal, this.width >> 1, this.height >> 1, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
                }
                else if (this.bgColorDisabled != 0)
                {
                    g.setColor(this.bgColorDisabled);
                    g.fillRect(0, 0, this.width, this.height);
                }
                g.setColor(this.fgColorDisabled);
            }
            // Null or empty text draws nothing, so an image-only button paints just its image.
            if ((this.text != null) && (this.text.Length > 0))
            {
                // If the component has no font of its own, the text uses the graphics context's
                // current font height.
                int fontHeight = g.getFont().getHeight();
                PRIVOLIXFont font = this.getFont();
                if (font != null)
                {
                    g.setFont(font);
                    fontHeight = font.getHeight();
                }
                // With a BOTTOM anchor at (height + fontHeight) / 2, the text is centered
                // vertically. For example, height 16 and font height 10 give y = 13, so the text
                // spans from 3 to 13.
                g.drawString(this.text, this.width >> 1, (this.height + fontHeight) >> 1, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.BOTTOM);
            }
        }

        public void setNormalColors(int fgColorNormal, int bgColorNormal)
        {
            this.fgColorNormal = fgColorNormal;
            this.bgColorNormal = bgColorNormal;
        }

        public void setFocusedColors(int fgColorFocused, int bgColorFocused)
        {
            this.fgColorFocused = fgColorFocused;
            this.bgColorFocused = bgColorFocused;
        }

        public void setDisabledColors(int fgColorDisabled, int bgColorDisabled)
        {
            this.fgColorDisabled = fgColorDisabled;
            this.bgColorDisabled = bgColorDisabled;
        }

        public void setNormalImage(PNGImage imageNormal)
        {
            this.imageNormal = imageNormal;
        }

        public void setFocusedImage(PNGImage imageFocus)
        {
            this.imageFocused = imageFocus;
        }

        public void setDisabledImage(PNGImage imageDisabled)
        {
            this.imageDisabled = imageDisabled;
        }

        public string getText()
        {
            return this.text;
        }

        /// <summary>
        /// This only stores the text. Unlike Label.setText, it does not resize the button.
        /// </summary>
        public void setText(string text)
        {
            this.text = text;
        }
    }
}
