/*
 * Wraps a System.Drawing Font for toolkit text. Metrics are derived from the font's point size,
 * widths are measured with the canvas's offscreen Graphics, and drawing applies that graphics'
 * translation and brush. The protected constructor leaves the Font null. Metrics then come from
 * the height, ascent and face fields, widths are 0 and drawString draws nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace com.lanmevel.wm.toolkit.ui
{
	public class PRIVOLIXFont
	{
		public const FontStyle STYLE_PLAIN = System.Drawing.FontStyle.Regular;
		public const FontStyle STYLE_BOLD = System.Drawing.FontStyle.Bold;
		public const FontStyle STYLE_ITALIC = System.Drawing.FontStyle.Italic;
		public const FontStyle STYLE_UNDERLINED = System.Drawing.FontStyle.Underline;
		public const FontStyle STYLE_STRIKEOUT = System.Drawing.FontStyle.Strikeout;

		protected FontStyle style;
		protected int height;
		protected int ascent;
		protected String face;

		private Font font;


		/// <summary>
		/// P/Invoke into coredll.dll, the Windows CE system library, to add or remove a font
		/// resource file.
		/// </summary>
		[DllImport("coredll.dll")]
		public static extern int AddFontResource(String resPath);

		[DllImport("coredll.dll")]
		public static extern bool RemoveFontResource(String resPath);

		public static PRIVOLIXFont getDefaultFont()
		{
			return new PRIVOLIXFont("Tahoma", 12, STYLE_PLAIN);
		}

		protected PRIVOLIXFont(String fontName, FontStyle fontStyle)
		{
			face = fontName;
			style = fontStyle;
		}

		public PRIVOLIXFont(String fontName, int size, FontStyle fontStyle)
		{
			this.font = new Font(fontName, size, fontStyle);
		}

		public int getHeight()
		{
			// Twice the point size, so the Tahoma 12 default reports a height of 24.
			return (font != null) ? ((int)font.Size) << 1: height;
		}

		public String getFace()
		{
			return (font != null)? font.Name: face;
		}

		public FontStyle getStyle()
		{
			return (font != null) ? font.Style : style;
		}

		public int getBaseline()
		{
			// Ascent and baseline are two thirds of the point size and descent is one third: size
			// 12 gives 8 and 4, which add up to the size rather than to getHeight.
			return (font != null) ? ((int)(font.Size * 2F / 3)) : ascent;
		}

		public int getAscent()
		{
			return (font != null) ? ((int)(font.Size * 2F / 3)) : ascent;
		}

		public int getDescent()
		{
			return (font != null) ? ((int)(font.Size / 3)) : (height - ascent);
		}

		public virtual int stringWidth(String str)
		{
			// Measures with the canvas offscreen graphics, so PRIVOLIXApplication.canvas must
			// exist first. The width is truncated to int, and is 0 without a font.
			return (font != null) ? ((int)PRIVOLIXApplication.canvas.g.graphics.MeasureString(str, this.font).Width) : 0;
		}

		public virtual int charsWidth(char[] chars)
		{
			return charsWidth(chars, 0, chars.Length);
		}

		public virtual int charsWidth(char[] chars, int offset, int length)
		{
			return (font != null) ? ((int)PRIVOLIXApplication.canvas.g.graphics.MeasureString(new String(chars, offset, length), this.font).Width) : 0;
		}

		public virtual int charWidth(char c)
		{
			return (font != null) ? ((int)PRIVOLIXApplication.canvas.g.graphics.MeasureString(c.ToString(), this.font).Width) : 0;
		}

		public virtual void drawString(PRIVOLIXGraphics g, String str, int x, int y)
		{
			// The translation set by the canvas for the current view is added to the position.
			if(font != null)
				g.graphics.DrawString(str, this.font, g.brush, x + g.translateX, y + g.translateY);
		}
	}
}
