/*
 * A text label that sizes itself to its string. When it has a font, update() sets the width from
 * stringWidth and the height from the font height. onPaint then fills the background, if one was
 * specified, and draws the text from the top-left corner.
 */
namespace com.lanmevel.wm.toolkit.ui
{
    public class Label : Component
    {
        // Fields
        protected string text = "";

        public Label(string text)
            : this(text, null)
        {
            
        }

        public Label(string text, PRIVOLIXFont font)
        {
            // The text and font must be set before update(), because update() measures the text
            // with that font.
            this.text = text;
            this.setFont(font);
            this.update();
        }

        public Label(string text, PRIVOLIXFont font, int color)
        {
            this.text = text;
            this.setFont(font);
            this.setFgColor(color);
            this.update();
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            if (this.isBgColorSpecified())
            {
                g.setColor(this.getBgColor());
                g.fillRect(0, 0, this.width, this.height);
            }
            // Null text skips drawing. The background fill above still happens, if one was
            // specified.
            if (this.text != null)
            {
                g.setFont(this.getFont());
                g.setColor(this.getFgColor());
                g.drawString(this.text, 0, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
            }
        }

        public string getText()
        {
            return this.text;
        }

        public void setText(string text)
        {
            this.text = text;
            this.update();
        }

        /// <summary>
        /// With no font, the size is left unchanged. The text is measured again on every call, so
        /// setText() resizes the label.
        /// </summary>
        public override void update()
        {
            PRIVOLIXFont font = this.getFont();
            if (font != null)
            {
                this.setWidth(font.stringWidth(this.text));
                this.setHeight(font.getHeight());
            }
            // base.update() runs after the new width and height are set.
            base.update();
        }
    }
}
