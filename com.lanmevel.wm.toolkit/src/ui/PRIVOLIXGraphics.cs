/*
 * Draws into an off-screen bitmap of fixed size through a GDI+ Graphics, and keeps a translation
 * offset, a rectangular clip, a current colour and a current font as state. The drawing methods
 * add translateX and translateY to the caller's coordinates. The clip is stored already
 * translated, in buffer coordinates, so the clip getters subtract the offset again. The colour is
 * held as one packed ARGB int and copied into a shared pen and brush. PNG images and block copies
 * go through the Graphics' device context, which is taken and released around each call, while
 * drawRGB edits the bitmap's pixels directly.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// This class defines the basic graphical operations. This class is highly
	/// correlated with Graphics class in Java language.
	/// </summary>
    public sealed class PRIVOLIXGraphics
	{
		#region Plain properties, constants, fields and their accessors

		// constants
		public const int HCENTER = 1;
        /// <summary>
        /// The anchor values, starting with HCENTER above, are distinct bits that are combined with
        /// |, so HCENTER | VCENTER is 3. The draw methods test the horizontal and vertical flags
        /// separately.
        /// </summary>
        public const int VCENTER = 2;
        public const int LEFT = 4;
        public const int RIGHT = 8;
        public const int TOP = 16;
        public const int BOTTOM = 32;
        public const int BASELINE = 64;
        public const int SOLID = 0;
        public const int DOTTED = 1;
        public const int TRANS_NONE = 0; // this is the only thing that works
        /// <summary>
        /// In the code shown, drawRegion only ever compares these transform codes with TRANS_NONE.
        /// </summary>
        public const int TRANS_ROT90 = 5;
        public const int TRANS_ROT180 = 3;
        public const int TRANS_ROT270 = 6;
        public const int TRANS_MIRROR = 2;
        public const int TRANS_MIRROR_ROT90 = 7;
        public const int TRANS_MIRROR_ROT180 = 1;
        public const int TRANS_MIRROR_ROT270 = 4;

        // fields
        internal IntPtr hdc;
        /// <summary>
        /// graphics draws into bufferImage. pen and brush carry the colour last given to setColor,
        /// or the constructor's opaque black.
        /// </summary>
        internal Graphics graphics;
        internal Brush brush;
        internal Pen pen;
        private Bitmap bufferImage;
        private PRIVOLIXFont font;
        private int color;
        internal int width, height;
        /// <summary>
        /// Translation offset that the drawing methods add to the caller's coordinates.
        /// </summary>
        internal int translateX;
        internal int translateY;
        /// <summary>
        /// The clip rectangle is kept in buffer coordinates, with the translation in force when it
        /// was set already applied. It is mirrored into graphics.Clip.
        /// </summary>
        internal int clipX, clipY, clipWidth, clipHeight;

		#endregion

		#region Methods operated in default Platform

		/// <summary>
		/// Copy bitmap block from hdcSrc to hdcDst
		/// </summary>
		[DllImport("coredll.dll")]
        public static extern bool BitBlt(IntPtr hdcDst, int xDst, int yDst, int cx, int cy, IntPtr hdcSrc, int xSrc, int ySrc, uint ulRop);
		#endregion

		#region Constructor, Destructor
        /// <summary>
        /// Starts with opaque black, a white buffer and no translation. The clip covers the whole
        /// buffer, which matches the Region set on graphics.
        /// </summary>
        public PRIVOLIXGraphics(int width, int height)
        {
			this.width = width;
			this.height = height;

            bufferImage = new Bitmap(width, height);

            color = unchecked((int)0xFF000000);
            pen = new Pen(Color.FromArgb(color));
            brush = new SolidBrush(Color.FromArgb(color));
            graphics = Graphics.FromImage(bufferImage);
            graphics.Clip = new Region(new Rectangle(0, 0, width, height));

            //Clear to white
            graphics.Clear(Color.White);

            translateX = 0;
            translateY = 0;
            clipX = 0;
            clipY = 0;
            clipWidth = width;
            clipHeight = height;
        }

        /// <summary>
        /// Disposes the Graphics before the bitmap it draws into. The object cannot draw
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            graphics.Dispose();
            bufferImage.Dispose();
            pen.Dispose();
            brush.Dispose();
        }
		#endregion

		#region Miscellaneous

		public Graphics getGraphics()
        {
            return graphics;
		}

        public System.Drawing.Image getImage()
        {
            return bufferImage;
		}

        /// <summary>
        /// Returns the clip origin in the caller's current coordinates. After translate(10, 5) and
        /// setClip(0, 0, 20, 20), clipX is 10 and this returns 0. A later translate changes the
        /// result without moving the clip.
        /// </summary>
        public int getClipX()
        {
            return clipX - translateX;
        }

        public int getClipY()
        {
            return clipY - translateY;
        }
		
		/// <summary>
		/// Width and height need no adjustment, because translation only moves the origin.
		/// </summary>
		public int getClipWidth()
		{
			return clipWidth;
		}

		public int getClipHeight()
		{
			return clipHeight;
		}


		
		/// <summary>
		/// Replaces the clip outright instead of intersecting it with the old one; clipRect does
		/// the intersection.
		/// </summary>
		public void setClip(int x, int y, int width, int height)
        {
            setClipTranslated(x + translateX, y + translateY, width, height);
        }

        /// <summary>
        /// Stores the clip in buffer coordinates and rebuilds graphics.Clip only when one of the
        /// four values changes.
        /// </summary>
        void setClipTranslated( int cx, int cy, int cw, int ch)
        {
            if (cx != clipX || cy != clipY || cw != clipWidth || ch != clipHeight)
            {
                clipX = cx;
                clipY = cy;
                clipWidth = cw;
                clipHeight = ch;
                graphics.Clip = new Region(new Rectangle(clipX, clipY, clipWidth, clipHeight));
            }
        }

        /// <summary>
        /// Narrows the clip to its intersection with the given rectangle. With the clip at (0, 0,
        /// 100, 100) and no translation, clipRect(50, 50, 100, 100) gives (50, 50, 50, 50). A
        /// rectangle that misses the clip gives a width or height of 0, and then nothing is drawn.
        /// </summary>
        public void clipRect(int x, int y, int width, int height)
        {
            int new_x = Math.Max(clipX, x + translateX);
            int new_y = Math.Max(clipY, y + translateY);
            int new_w = Math.Max(0, Math.Min(clipX + clipWidth, x + translateX + width) - new_x);
            int new_h = Math.Max(0, Math.Min(clipY + clipHeight, y + translateY + height) - new_y);
            setClipTranslated(new_x, new_y, new_w, new_h);
        }

        /// <summary>
        /// Widens the clip to the bounding box of the clip and the given rectangle, which also
        /// covers any gap between them. Clip (0, 0, 10, 10) with addClip(20, 20, 5, 5) gives (0, 0,
        /// 25, 25).
        /// </summary>
        public void addClip(int x, int y, int width, int height)
        {
            int new_x = Math.Min(clipX, x + translateX);
            int new_y = Math.Min(clipY, y + translateY);
            int new_w = Math.Max(0, Math.Max(clipX + clipWidth, x + translateX + width) - new_x);
            int new_h = Math.Max(0, Math.Max(clipY + clipHeight, y + translateY + height) - new_y);
            setClipTranslated(new_x, new_y, new_w, new_h);
        }

        public void drawArc(int x, int y, int width, int height, int startAngle, int arcAngle)
		{
            // Angles run counter-clockwise from three o'clock; GDI+ runs them clockwise.
            getGraphics().DrawArc(pen, x + translateX, y + translateY, width, height, -startAngle, -arcAngle);
		}

		/// <summary>
		/// The anchor picks which point of the image lands on (x, y). RIGHT wins over HCENTER and
		/// BOTTOM wins over VCENTER; with neither, the top-left corner is used. HCENTER on a
		/// 31-pixel-wide image moves x left by 15, because the shift rounds down.
		/// </summary>
		public void drawImage(System.Drawing.Image img, int x, int y, int anchor)
        {
            if ((anchor & RIGHT) == RIGHT)
                x -= img.Width;
            else if ((anchor & HCENTER) == HCENTER)
                x -= (img.Width >> 1);
            if ((anchor & BOTTOM) == BOTTOM)
                y -= img.Height;
            else if ((anchor & VCENTER) == VCENTER)
                y -= (img.Height >> 1);

            getGraphics().DrawImage(img, x + translateX, y + translateY);
		}

		/// <summary>
		/// Uses the same anchor rules as above, but the image draws itself onto the device context
		/// instead of through GDI+.
		/// </summary>
		public void drawImage(PNGImage img, int x, int y, int anchor)
		{
            int width = img.getWidth();
            int height = img.getHeight();

            if ((anchor & RIGHT) == RIGHT)
                x -= width;
            else if ((anchor & HCENTER) == HCENTER)
                x -= (width >> 1);
            if ((anchor & BOTTOM) == BOTTOM)
                y -= height;
            else if ((anchor & VCENTER) == VCENTER)
                y -= (height >> 1);

            // The device context is taken only for the call: while it is out, the Graphics can't draw.
            hdc = graphics.GetHdc();
            img.Draw(hdc, x + translateX, y + translateY);
            graphics.ReleaseHdc(hdc);
        }

		public void drawLine(int x1, int y1, int x2, int y2)
        {
            getGraphics().DrawLine(pen, x1 + translateX, y1 + translateY, x2 + translateX, y2 + translateY);
		}

		public void drawRect(int x, int y, int width, int height)
        {
            getGraphics().DrawRectangle(pen, x + translateX, y + translateY, width, height);
		}

        /// <summary>
        /// setFont must be called first, because the font both measures and draws the text. Here
        /// HCENTER is tested before RIGHT, and vertically VCENTER comes before BASELINE, which
        /// comes before BOTTOM. TOP, or no vertical flag, leaves y at the top. This method does not
        /// translate the point it hands to the font.
        /// </summary>
        public void drawString(string str, int x, int y, int anchor)
        {
            int width = font.stringWidth(str);
            int height = font.getHeight();

            if ((anchor & HCENTER) == HCENTER)
                x -= (width >> 1);
            else if ((anchor & RIGHT) == RIGHT)
                x -= width;

            if ((anchor & VCENTER) == VCENTER)
                y -= (height >> 1);
            else if ((anchor & BASELINE) == BASELINE)
                y -= font.getBaseline();
            else if ((anchor & BOTTOM) == BOTTOM)
                y -= height;

            font.drawString(this, str, x, y);
        }

		public void drawChar(char c, int x, int y, int anchor)
        {
            drawString(c.ToString(), x, y, anchor);
		}

        /// <summary>
        /// Fills with the brush, so a setColor call takes effect on the next fill.
        /// </summary>
        public void fillRect(int x, int y, int width, int height)
        {
            getGraphics().FillRectangle(brush, x + translateX, y + translateY, width, height);
		}
		#endregion

		#region Methods and Properties

		public PRIVOLIXFont getFont()
        {
            return font;
		}

		public int getColor()
        {
            return color;
		}

		public int getAlpaComponent()
        {
            // The shift is done unsigned, so opaque black gives 255.
            return (int)((uint)color >> 24);
		}

		/// <summary>
		/// Masking first drops the alpha byte, so the result stays in 0..255 even for a negative
		/// colour: 0xFF336699 gives 0x33, which is 51.
		/// </summary>
		public int getRedComponent()
        {
            return (color & 0x00ff0000) >> 16;
		}

		public int getGreenComponent()
        {
            return (color & 0x0000ff00) >> 8;
		}

		public int getBlueComponent()
        {
            return color & 0x000000ff;
		}

		public int getTranslateX()
        {
            return translateX;
		}

		public int getTranslateY()
        {
            return translateY;
		}

		/// <summary>
		/// Each channel is masked to its low 8 bits before packing, so red = 300 is stored as 44.
		/// </summary>
		public void setColor(uint alpha, uint red, uint green, uint blue)
        {
            setColor((int)((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF)));
        }

		/// <summary>
		/// Alpha is fixed at 255, so the colour is opaque.
		/// </summary>
		public void setColor(uint red, uint green, uint blue)
        {
            setColor(unchecked((int)0xFF000000) | (int)((red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF)));
		}

		public void setColor(int color)
        {
            this.color = color;

            // The existing brush and pen are recoloured in place.
            ((SolidBrush)brush).Color = Color.FromArgb(this.color);

            pen.Color = Color.FromArgb(this.color);
        }

        public void setFont(PRIVOLIXFont font)
        {
            this.font = font;
		}
		
		/// <summary>
		/// Offsets add up: calling translate(5, 0) twice moves the origin by 10. To undo a
		/// translation, call translate with the negated values.
		/// </summary>
		public void translate(int x, int y)
        {
			translateX += x;
			translateY += y;
		}
		#endregion

		#region Codes for Windows Mobile


		/// <summary>
		/// Writes a block of packed ARGB values into the buffer. The whole bitmap is locked and
		/// copied into a managed array, changed there, then copied back. UnlockBits sits in
		/// finally, so the lock is released even if an index into rgbData throws. From offset,
		/// rgbData must hold a full row for each row that survives the clip.
		/// </summary>
		public void drawRGB(uint[] rgbData, int offset,int scanlength, int x, int y, int width, int height, bool processAlpha)
        {
            Rectangle r = new Rectangle(0, 0, bufferImage.Width, bufferImage.Height);
            System.Drawing.Imaging.BitmapData data = bufferImage.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try
            {
                int size = bufferImage.Width * bufferImage.Height * 4;
                byte[] pixels = new byte[size];

                Marshal.Copy(data.Scan0, pixels, 0, size);
                // The area is translated, then cut to the clip and the buffer, as every other
                // drawing is.
                int left = Math.Max(x + translateX, Math.Max(clipX, 0));
                int top = Math.Max(y + translateY, Math.Max(clipY, 0));
                // Clamping right and bottom to the buffer size keeps pixelpos inside the array. If
                // the area misses the clip, left is not below right and the loops do nothing.
                int right = Math.Min(x + translateX + width, Math.Min(clipX + clipWidth, bufferImage.Width));
                int bottom = Math.Min(y + translateY + height, Math.Min(clipY + clipHeight, bufferImage.Height));
                for (int i = top; i < bottom; i++)
                {
                    // Byte offset of pixel (left, i) in the copied buffer. For example, with a
                    // 240-pixel-wide buffer, left = 10 and i = 2 gives 2 * 240 * 4 + 10 * 4 = 1960.
                    int pixelpos = i * (bufferImage.Width) * 4 + (left * 4);
                    for (int j = left; j < right; j++)
                    {
                        // Each source row starts scanlength values after the one before.
                        Color c = System.Drawing.Color.FromArgb((int)rgbData[offset + (i - y - translateY) * scanlength + (j - x - translateX)]);
                        // Without processAlpha the pixel is opaque; with it, it is blended over what
                        // is there. Format32bppArgb stores each pixel in memory as blue, green, red,
                        // alpha, so the bytes are written in that order.
                        int a = processAlpha ? c.A : 255;
                        // Blending example: with a = 128, source blue 255 over destination blue 0
                        // gives (255 * 128 + 0) / 255 = 128.
                        pixels[pixelpos] = (byte)((c.B * a + pixels[pixelpos] * (255 - a)) / 255);
                        pixels[pixelpos + 1] = (byte)((c.G * a + pixels[pixelpos + 1] * (255 - a)) / 255);
                        pixels[pixelpos + 2] = (byte)((c.R * a + pixels[pixelpos + 2] * (255 - a)) / 255);
                        // Alpha combines as a + dst * (255 - a) / 255. An opaque destination stays
                        // 255: 128 + 255 * 127 / 255 = 255. A transparent destination takes a.
                        pixels[pixelpos + 3] = (byte)(a + pixels[pixelpos + 3] * (255 - a) / 255);
                        pixelpos += 4;
                    }
                }
                Marshal.Copy(pixels, 0, data.Scan0, size);
            }
            finally
            {
                bufferImage.UnlockBits(data);
            }
        }
        
        /// <summary>
        /// Source and destination both use translated coordinates and share one device context, so
        /// the block is copied within the buffer itself. An exception from the call is only
        /// printed. ReleaseHdc still runs afterwards, and the Graphics cannot draw again until it
        /// does.
        /// </summary>
        public void copyArea(int x_src, int y_src, int width, int height, int x_dest, int y_dest)
        {
            // The device context is taken only for the call: while it is out, the Graphics can't draw.
            hdc = graphics.GetHdc();
            try
            {
                BitBlt(hdc, x_dest + translateX, y_dest + translateY, width, height, hdc, x_src + translateX, y_src + translateY, 0x00CC0020/*SRCCOPY*/);
            }
            catch(Exception e)
            {
                Console.Out.WriteLine(e.StackTrace);
            }
            graphics.ReleaseHdc(hdc);

        }
        

        /// <summary>
        /// Any transform other than TRANS_NONE only logs a message, and the region is then drawn
        /// untransformed. The anchor applies to the region's width and height. Only the destination
        /// is translated; x_src and y_src address the source image as given.
        /// </summary>
        public void drawRegion(PNGImage src, int x_src, int y_src, int width, int height, int transform, int x_dest, int y_dest, int anchor)
        {
			if(transform != TRANS_NONE)
			{
                Console.Error.WriteLine("Transform other than TRANS_NONE is not supportted.");
            }
            
			if ((anchor & RIGHT) == RIGHT)
				x_dest -= width;
            else if ((anchor & HCENTER) == HCENTER)
				x_dest -= (width >> 1);
			if ((anchor & BOTTOM) == BOTTOM)
				y_dest -= height;
            else if ((anchor & VCENTER) == VCENTER)
				y_dest -= (height >> 1);
			
			
			hdc = graphics.GetHdc();
			src.Draw(hdc, x_src, y_src, width, height, x_dest + translateX, y_dest + translateY);
			graphics.ReleaseHdc(hdc);

		}
       
  
		/// <summary>
		/// The three corners are translated, then filled with the current brush; FillPolygon closes
		/// the shape.
		/// </summary>
		public void fillTriangle(int x1, int y1, int x2, int y2, int x3, int y3)
		{
            Point[] points = new Point[3];
            points[0] = new Point(x1 + translateX, y1 + translateY);
            points[1] = new Point(x2 + translateX, y2 + translateY);
            points[2] = new Point(x3 + translateX, y3 + translateY);
            getGraphics().FillPolygon(brush, points);
        }

        private static PRIVOLIXFont defaultFont = PRIVOLIXFont.getDefaultFont();

#endregion
    }
}
