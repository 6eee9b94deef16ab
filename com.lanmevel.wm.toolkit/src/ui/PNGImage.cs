namespace com.lanmevel.wm.toolkit.ui
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.IO;
    
    using com.lanmevel.wm.toolkit;
    using com.lanmevel.wm.toolkit.util;

    public class PNGImage
    {
        private IImage iimage;
        private int pixelWidth, pixelHeight;
        private int physicalWidth, physicalHeight;
        private Rectangle srcRect, dstRect;
        private int physicalWidth_divBy_pixelWidth, physicalHeight_divBy_pixelHeight;

        /// <summary>
        /// Throws DivideByZeroException if the image reports a zero pixel width or height, from the
        /// ratio division below.
        /// </summary>
        public PNGImage(string path) 
        {
            
            IImagingFactory factory = new ImagingFactory();
            factory.CreateImageFromFile(path, out this.iimage);
            ImageInfo info;
            iimage.GetImageInfo(out info);
            this.pixelWidth = (int)info.Width;
            this.pixelHeight = (int)info.Height;
            Size sizeRet;
            iimage.GetPhysicalDimension( out sizeRet);
            this.physicalWidth = sizeRet.Width;
            this.physicalHeight = sizeRet.Height;
            this.srcRect = new System.Drawing.Rectangle(0, 0, this.physicalWidth, this.physicalHeight);
            this.dstRect = new System.Drawing.Rectangle(0, 0, this.physicalWidth, this.physicalHeight);
            // Physical-units-per-pixel ratios use integer division, so the fraction is dropped:
            // 2540 physical by 96 pixels gives 26, not 26.46.
            this.physicalWidth_divBy_pixelWidth = this.physicalWidth / this.pixelWidth;
            this.physicalHeight_divBy_pixelHeight = this.physicalHeight / this.pixelHeight;
        }

        /// <summary>
        /// The Width and Height fields are filled with the right and bottom edges (x + width, y +
        /// height), not sizes. The source is the whole image, whatever an earlier region draw set.
        /// </summary>
        public uint Draw(IntPtr hdc, int x, int y)
        {
            this.srcRect = new System.Drawing.Rectangle(0, 0, this.physicalWidth, this.physicalHeight);
            this.dstRect.X = x;
            this.dstRect.Y = y;
            this.dstRect.Width = x + this.pixelWidth;
            this.dstRect.Height = y + this.pixelHeight;
            return this.iimage.Draw(hdc, ref this.dstRect, ref this.srcRect);
        }

        /// <summary>
        /// Source coordinates come in pixels and are scaled into physical units by the truncated
        /// ratio: srcx 10, srcw 20, ratio 26 gives a source of 260 to 780.
        /// </summary>
        public uint Draw(IntPtr hdc, int srcx, int srcy, int srcw, int srch, int x, int y)
        {
            int srcx1 = (int)(((long)srcx) * this.physicalWidth_divBy_pixelWidth);
            int srcy1 = (int)(((long)srcy) * this.physicalHeight_divBy_pixelHeight);
            int srcx2 = (int)(((long)(srcx + srcw)) * this.physicalWidth_divBy_pixelWidth);
            int srcy2 = (int)(((long)(srcy + srch)) * this.physicalHeight_divBy_pixelHeight);
            
            this.srcRect.X = srcx1;
            this.srcRect.Y = srcy1;
            this.srcRect.Width = srcx2;
            this.srcRect.Height = srcy2;
            this.dstRect.X = x;
            this.dstRect.Y = y;
            this.dstRect.Width = x + srcw;
            this.dstRect.Height = y + srch;
            return this.iimage.Draw(hdc, ref this.dstRect, ref this.srcRect);
        }

        public int getWidth()
        {
            return this.pixelWidth;
        }

        public int getHeight()
        {
            return this.pixelHeight;
        }

        /// <summary>
        /// Copies scanlength * height ints from the first row of a 32bpp ARGB copy of the whole
        /// image into rgbData at offset. rgbData must have room for them or Marshal.Copy throws.
        /// </summary>
        public void getRGB(int[] rgbData, int offset, int scanlength, int x, int y, int width, int height)
        {
            IBitmapImage iBitmapImage;
            BitmapData bitmapData;
            System.Drawing.Rectangle rect;
            IImagingFactory factory = new ImagingFactory();
            factory.CreateBitmapFromImage(this.iimage, (uint)pixelWidth, (uint)pixelHeight, PixelFormatID.PixelFormat32bppARGB, InterpolationHint.InterpolationHintDefault, out iBitmapImage);

            rect = new System.Drawing.Rectangle(0, 0, this.pixelWidth, this.pixelHeight);
            iBitmapImage.LockBits(ref rect, 0, PixelFormatID.PixelFormat32bppARGB, out bitmapData); 
            Marshal.Copy(bitmapData.Scan0, rgbData, offset, scanlength*height);
            iBitmapImage.UnlockBits(ref bitmapData);
        }

        /// <summary>
        /// Little-endian, as BMP headers require: 0x0120 is stored as 0x20, 0x01.
        /// </summary>
        private static void writeShort(byte[] buf, int offset, int value)
        {
            buf[offset] = (byte)(value & 0xFF);
            buf[offset + 1] = (byte)((value >> 8) & 0xFF);
        }

        /// <summary>
        /// Little-endian: 0x11223344 is stored as 0x44, 0x33, 0x22, 0x11.
        /// </summary>
        private static void writeInt(byte[] buf, int offset, int value)
        {
            buf[offset] = (byte)(value & 0xFF);
            buf[offset + 1] = (byte)((value >> 8) & 0xFF);
            buf[offset + 2] = (byte)((value >> 16) & 0xFF);
            buf[offset + 3] = (byte)((value >> 24) & 0xFF);
        }

        /// <summary>
        /// Buffer is 4 bytes per pixel plus the 54 header bytes: a 2x2 image (4 ints) gives 70
        /// bytes.
        /// </summary>
        public static PNGImage createRGBImage(int[] rgbData, int w, int h, bool processAlpha)
        {
            //construct image from raw RGB bytes, add a BMP header
            const int FILE_HEADER_SIZE = 14;
            const int INFO_HEADER_SIZE = 40;

            byte[] bmp = new byte[(((rgbData.Length)) << 2) + FILE_HEADER_SIZE + INFO_HEADER_SIZE];

            //Write the bmp header

            //signature
            bmp[0] = (byte)(66);
            bmp[1] = (byte)('M');
            //size on file
            writeInt(bmp, 2, 0);
            //reserved -- MUST be zero
            writeInt(bmp, 6, 0);
            //offset
            writeInt(bmp, 10, FILE_HEADER_SIZE + INFO_HEADER_SIZE);

            //Write the Bitmap information
            //information header size
            writeInt(bmp, FILE_HEADER_SIZE + 0, INFO_HEADER_SIZE);
            //width
            writeInt(bmp, FILE_HEADER_SIZE + 4, w);
            //height
            writeInt(bmp, FILE_HEADER_SIZE + 8, h);
            //planes -- must be 1
            writeShort(bmp, FILE_HEADER_SIZE + 12, 1);
            //BPP -- we use 32bit always
            writeShort(bmp, FILE_HEADER_SIZE + 14, 32);
            //Compression - we use none
            writeInt(bmp, FILE_HEADER_SIZE + 16, 0);
            //Bitmap data size -- may be 0 for BI_RGB bitmaps
            writeInt(bmp, FILE_HEADER_SIZE + 20, 0);
            //H-Res -- we don't care 
            writeInt(bmp, FILE_HEADER_SIZE + 24, 0);
            //V-Res -- we don't care
            writeInt(bmp, FILE_HEADER_SIZE + 28, 0);
            //used colors -- we don't care
            writeInt(bmp, FILE_HEADER_SIZE + 32, 0);
            //Important colors -- we don't care
            writeInt(bmp, FILE_HEADER_SIZE + 36, 0);
            
            //now write the raw data
            int i, j;
            // Each int goes in little-endian, so an 0xAARRGGBB pixel lands as B, G, R, A, the byte
            // order of a 32-bit BMP. With a positive height the BMP is bottom-up, so rgbData[0]
            // starts the bottom row.
            for (i = 0, j = FILE_HEADER_SIZE + INFO_HEADER_SIZE; i < rgbData.Length; i++)
            {
                writeInt(bmp, j, rgbData[i]);
                j += 4;
            }
            //now write out the file
            string file = Path.GetTempFileName();
            FileStream stream = new FileStream(file, FileMode.Create);
            // The stream is closed before the file is reopened for decoding. Each call writes a
            // file of its own, which the returned image reads from.
            stream.Write(bmp, 0, bmp.Length);
            stream.Close();
            return new PNGImage(file);
        }
    }
}
