/*
 * Shows text as a stack of Label subviews, one per line. With wrapping off, a single label holds
 * the whole text and the view takes its size. With wrapping on, initialize breaks the text to the
 * content width: after spaces, around hyphens, at newlines or inside an overlong word, and it
 * expands tabs into spaces. Every setter that affects layout rebuilds the lines, but only when the
 * value actually changes; update does the same when the font changes. updateVisibleStates uses the
 * fixed line height to find the visible lines without testing each label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace com.lanmevel.wm.toolkit.ui
{
    public class TextView : View
    { 
        protected string text; 

        /// <summary>
        /// The font the current lines were built with; update compares it with getFont to detect a
        /// change.
        /// </summary>
        private PRIVOLIXFont textFont; 

        /// <summary>
        /// Tab stop spacing in characters; setTabWidth accepts only 3 to 15.
        /// </summary>
        private int tabWidth = 4;

        protected bool wrap = false; 

        protected int textAlignment = Component.LEFT;

        public TextView(string text)
            : this(text, null, 0)
        {
        }
 
        public TextView(string text, PRIVOLIXFont font)
            : this(text, font, 0)
        {
        }

        public TextView(string text, int width)
            : this(text, null, width)
        {
        }

        public TextView(string text, PRIVOLIXFont font, int width)
            : this(text, font, width, LEFT)
        {
        }

        public TextView(string text, PRIVOLIXFont font, int width, int textAlignment) : base(width, 0)
        {
            this.text = text;
            // Any positive width turns wrapping on; width 0 gives one unwrapped line.
            wrap = width > 0;
            setFont(font);
            textFont = getFont();
            setLayout(new SimpleLayout(VERTICAL, 0));
            this.textAlignment = textAlignment;
            // Called last because it reads text, wrap, textFont and textAlignment.
            initialize(this);
        }

       
        public string getText()
        {
            return text;
        }
 
        public new void setText(string text)
        {
            // String != compares values, so setting equal text does not rebuild the lines.
            if (this.text != text)
            {
                this.text = text;
                initialize(this);
            }
        }
 
        public override void setWidth(int width)
        {
            if (this.width != width)
            {
                base.setWidth(width);
                initialize(this);
            }
        }

       
        public bool isWrap()
        {
            return wrap;
        }
 
        public void setWrap(bool wrap)
        {
            if (this.wrap != wrap)
            {
                this.wrap = wrap;
                initialize(this);
            }
        }
 

        public override void setMarginTop(int marginTop)
        {
            if (this.marginTop != marginTop)
            {
                base.setMarginTop(marginTop);
                initialize(this);
            }
        }
 
        public override void setMarginBottom(int marginBottom)
        {
            if (this.marginBottom != marginBottom)
            {
                base.setMarginBottom(marginBottom);
                initialize(this);
            }
        }
 
        public override void setMarginLeft(int marginLeft)
        {
            if (this.marginLeft != marginLeft)
            {
                base.setMarginLeft(marginLeft);
                initialize(this);
            }
        }
 
        public override void setMarginRight(int marginRight)
        {
            if (this.marginRight != marginRight)
            {
                base.setMarginRight(marginRight);
                initialize(this);
            }
        }
 
        public override void setMargins(int marginTop, int marginBottom, int marginLeft, int marginRight)
        {
            if (this.marginTop != marginTop || this.marginBottom != marginBottom || this.marginLeft != marginLeft || this.marginRight != marginRight)
            {
                base.setMargins( marginTop,  marginBottom,  marginLeft,  marginRight);
                initialize(this);
            }
        }
 
        public override void update()
        {
            PRIVOLIXFont font = this.getFont();
            if (font != textFont)
            {
                textFont = font;
                initialize(this);
            }
        }
 
        public string getText(int lineIndex)
        {
            string text = "";
            // An index outside the built lines returns an empty string.
            if (lineIndex >= 0 && lineIndex < subviews.Count)
            {
                text = ((Label)subviews[lineIndex]).getText();
            }
            return text;
        }

        public int getLineCount()
        {
            return subviews.Count;
        }
 
        public int getLineHeight()
        {
            return textFont.getHeight();
        }
 
        private static void initialize(TextView textView)
        {
            // Old lines are discarded and the actual size is reset before the new lines are added.
            textView.subviews = new List<Component>();
            textView.setActualWidth(0);
            textView.setActualHeight(0);
            if (!textView.wrap)
            {
                Label label = new Label(textView.text, textView.textFont);
                textView.addSubview(label);
                // Without wrapping, the view's width and height are copied from the actual size as
                // it stands after the label is added.
                textView.width = textView.getActualWidth();
                textView.height = textView.getActualHeight();
                return;
            }

            try
            {
                int textAlignment = textView.getTextAlignment();
                char[] buf = textView.text.ToCharArray();
                int maxWidth = textView.getContentWidth();

                // lineWidth is the pixel width of the current line so far. validLineWidth is that
                // width up to the last break point, and last is the index of the first character
                // not yet copied into sb.
                int lineWidth = 0;
                int validLineWidth = 0;
                int last = 0;

                int charWidth;

                StringBuilder sb = new StringBuilder();
                bool newLine = false; 

                int spaceWidth = textView.textFont.charWidth(' ');

                for (int i = 0, e = buf.Length; i < e; ++i)
                {
                    charWidth = textView.textFont.charWidth(buf[i]);
                    switch (buf[i])
                    {

                        // The space is copied with the text before it, which makes it a break
                        // point.
                        case ' ':
                            sb.Append(buf, last, i - last + 1);
                            last = i + 1;
                            lineWidth += spaceWidth;
                            validLineWidth = lineWidth;
                            break;
                        // The '\n' is kept in the label text and ends the line with width 0.
                        case '\n':
                            sb.Append(buf, last, i - last + 1);
                            last = i + 1;
                            lineWidth = 0;
                            validLineWidth = lineWidth; ;
                            newLine = true;
                            break;
                        // A '\r' is skipped; only the text before it is copied.
                        case '\r':
                            sb.Append(buf, last, i - last);
                            last = i + 1;
                            validLineWidth = lineWidth;
                            break;
                        // last stays on the hyphen, and validLineWidth is taken before the
                        // hyphen's width. If the hyphen overflows, it moves to the next line;
                        // otherwise the block below appends it.
                        case '-':
                            sb.Append(buf, last, i - last);
                            last = i;
                            validLineWidth = lineWidth;
                            lineWidth += charWidth;
                            break;
                        case '\t':
                            sb.Append(buf, last, i - last);
                            last = i + 1;
                            // sb holds only the current line, so its length is the column.
                            // Example: tabWidth 4 and length 6 give spaceCount 2; two spaces are
                            // added, reaching column 8.
                            int spaceCount = sb.Length % textView.tabWidth;
                            do
                            {
                                sb.Append(' ');
                                lineWidth += spaceWidth;
                            } while ((++spaceCount) % textView.tabWidth != 0);
                            validLineWidth = lineWidth; ;
                            break;
                        default:
                            lineWidth += charWidth;
                            break;
                    }

                    // On overflow, a word that alone is wider than maxWidth, or one that starts
                    // the line, is cut before the current character, which then opens the next
                    // line. Otherwise the whole pending word moves down. Example: maxWidth 100,
                    // validLineWidth 80 and a word that pushes the line to 110; the next line
                    // starts at 110 - 80 = 30.
                    if (lineWidth > maxWidth)
                    {
                        if (lineWidth - validLineWidth > maxWidth || sb.Length == 0)
                        {
                            sb.Append(buf, last, i - last);
                            last = i;
                            lineWidth = charWidth;
                        }
                        else
                        {
                            lineWidth -= validLineWidth;
                        }
                        // The new line has no break point yet beyond its carried width.
                        validLineWidth = lineWidth;
                        newLine = true;
                    }

                    if (!newLine && buf[i] == '-')
                    {
                        sb.Append('-');
                        ++last;
                        validLineWidth += charWidth;
                    }

                    // sb is cleared after each label, so it always holds only the current line.
                    if (newLine)
                    {
                        Label l = new Label(sb.ToString(), textView.textFont);
                        textView.addSubview(l, textAlignment);
                        sb.Remove(0, sb.Length);
                        newLine = false;
                    }
                }

                // Characters after the last break point are not in sb yet.
                if (last < buf.Length)
                {
                    sb.Append(buf, last, buf.Length - last);
                }

                // An empty text still gets one empty line.
                if (sb.Length > 0 || textView.getLineCount() == 0)
                {
                    Label l = new Label(sb.ToString(), textView.textFont);
                    textView.addSubview(l, textAlignment);
                }
            }
            catch (Exception e)
            {
            }

            // With wrapping, only the height is taken from the lines; the width stays as set.
            textView.height = textView.getActualHeight();
        }

        /**
     * Returns the tab width (in number of characters)
     * @return the tabWidth
     */
        public int getTabWidth()
        {
            return tabWidth;
        }

        public void setTabWidth(int tabWidth)
        {
            // Values outside 3 to 15 are ignored without error.
            if ((tabWidth > 2) && (tabWidth < 16))
            {
                this.tabWidth = tabWidth;
            }
        }


        public override void setFocused(bool focused)
        {
            // Only the flag is stored; base.setFocused is not called.
            this.focused = focused;
        }

        protected internal override bool isFocusable()
        {
            return false;
        }

        public override int onKeyPressed(int keyCode)
        {
            return keyCode;
        }
        protected internal override void updateVisibleStates(int viewportLeft, int viewportTop, int viewportRight, int viewportBottom)
        {

            visibleState = Component.checkVisibleState(viewportLeft, viewportTop, viewportRight, viewportBottom,
                    x, y, (x + width), (y + height));

            // These offsets move the viewport into content coordinates, allowing for margins and
            // the scroll offset; the results are clipped to the content area.
            int offsetLeft = x + marginLeft - offsetX;
            int offsetTop = y + marginTop - offsetY;
            viewPortLeft = Math.Max(viewportLeft - offsetLeft, offsetX);
            viewPortTop = Math.Max(viewportTop - offsetTop, offsetY);
            viewPortRight = Math.Min(viewportRight - offsetLeft, offsetX + getContentWidth());
            viewPortBottom = Math.Min(viewportBottom - offsetTop, offsetY + getContentHeight());

            if (visibleState == Component.PARTLY_VISIBLE)
            {
                int lineHeight = getLineHeight();
                int topLine = viewPortTop / lineHeight;
                int bottomLine = viewPortBottom / lineHeight;

                for (int i = 0; i < topLine && i < subviews.Count; ++i)
                {
                    ((Label)subviews[i]).visibleState = Component.FULLY_INVISIBLE;

                }
                if (topLine >= 0 && topLine < subviews.Count)
                {
                    ((Label)subviews[topLine]).updateVisibleStates(
                            viewPortLeft, viewPortTop, viewPortRight, viewPortBottom);
                    for (int i = (topLine + 1); i < bottomLine && i < subviews.Count; ++i)
                    {
                        ((Label)subviews[i]).visibleState = Component.FULLY_VISIBLE;
                    }
                }
                if (bottomLine >= 0 && bottomLine < subviews.Count)
                {
                    ((Label)subviews[bottomLine]).updateVisibleStates(
                            viewPortLeft, viewPortTop, viewPortRight, viewPortBottom);
                    for (int i = bottomLine + 1; i < subviews.Count; ++i)
                    {
                        ((Label)subviews[i]).visibleState = Component.FULLY_INVISIBLE;

                    }
                }
            }
            else
            {
                // A view that is fully visible or fully invisible gives that same state to every
                // line.
                for (int i = 0; i < subviews.Count; ++i)
                {
                    ((Label)subviews[i]).visibleState = visibleState;
                }
            }
        }

        public int getTextAlignment()
        {
            return textAlignment;
        }

        public void setTextAlignment(int textAlignment)
        {
            if (this.textAlignment != textAlignment)
            {
                this.textAlignment = textAlignment;
                // Alignment is applied as each line is added, so changing it needs a rebuild.
                initialize(this);
            }
        }

 
    }
}
