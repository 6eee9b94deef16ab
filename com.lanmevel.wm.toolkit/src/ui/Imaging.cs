
namespace com.lanmevel.wm.toolkit.ui {
    
    /// <remarks/>
    public struct BitmapData {
        
        /// <remarks/>
        public uint Width;
        
        /// <remarks/>
        public uint Height;
        
        /// <remarks/>
        public int Stride;
        
        /// <remarks/>
        public PixelFormatID PixelFormat;
        
        /// <remarks/>
        public System.IntPtr Scan0;
        
        /// <remarks/>
        public System.IntPtr Reserved;
    }
    
    /// <remarks/>
    public enum BufferDisposalFlag {
        
        /// <remarks/>
        BufferDisposalFlagNone,

        /// <remarks/>
        BufferDisposalFlagGlobalFree,

        /// <remarks/>
        BufferDisposalFlagCoTaskMemFree,

        /// <remarks/>
        BufferDisposalFlagUnmapView,
    }
    
    /// <remarks/>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("327ABDAA-072B-11D3-9D7B-0000F81EF32E")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IBitmapImage {
        
        /// <remarks/>
        uint GetSize(out System.Drawing.Size size);
        
        /// <remarks/>
        uint GetPixelFormatID(out PixelFormatID pixelFormat);
        
        /// <remarks/>
        uint LockBits(ref System.Drawing.Rectangle rect, uint flags, PixelFormatID pixelFormat, out BitmapData lockedBitmapData);
        
        /// <remarks/>
        uint UnlockBits(ref BitmapData lockedBitmapData);
        
        /// <remarks/>
        uint GetPalette();
        
        /// <remarks/>
        uint SetPalette();
    }
    
    /// <remarks/>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IImage {
        
        /// <remarks/>
        uint GetPhysicalDimension(out System.Drawing.Size size);
        
        /// <remarks/>
        uint GetImageInfo(out ImageInfo info);
        
        /// <remarks/>
        uint SetImageFlags(uint flags);
        
        /// <remarks/>
        uint Draw(System.IntPtr hdc, ref System.Drawing.Rectangle dstRect, ref System.Drawing.Rectangle srcRect);
        
        /// <remarks/>
        uint PushIntoSink();
        
        /// <remarks/>
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }
    
    /// <remarks/>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("327ABDA7-072B-11D3-9D7B-0000F81EF32E")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IImagingFactory {
        
        /// <remarks/>
        uint CreateImageFromStream();
        
        /// <remarks/>
        uint CreateImageFromFile(string filename, out IImage image);
        
        /// <remarks/>
        uint CreateImageFromBuffer();
        
        /// <remarks/>
        uint CreateNewBitmap();
        
        /// <remarks/>
        uint CreateBitmapFromImage(IImage image, uint width, uint height, PixelFormatID pixelFormat, InterpolationHint hints, out IBitmapImage bitmap);
    }
    
    /// <remarks/>
    public struct ImageInfo {
        
        /// <remarks/>
        public uint GuidPart1;
        
        /// <remarks/>
        public uint GuidPart2;
        
        /// <remarks/>
        public uint GuidPart3;
        
        /// <remarks/>
        public uint GuidPart4;
        
        /// <remarks/>
        public PixelFormatID pixelFormat;
        
        /// <remarks/>
        public uint Width;
        
        /// <remarks/>
        public uint Height;
        
        /// <remarks/>
        public uint TileWidth;
        
        /// <remarks/>
        public uint TileHeight;
        
        /// <remarks/>
        public double Xdpi;
        
        /// <remarks/>
        public double Ydpi;
        
        /// <remarks/>
        public uint Flags;
    }
    
    /// <remarks/>
    public enum InterpolationHint {
        
        /// <remarks/>
        InterpolationHintDefault,

        /// <remarks/>
        InterpolationHintNearestNeighbor,

        /// <remarks/>
        InterpolationHintBilinear,

        /// <remarks/>
        InterpolationHintAveraging,

        /// <remarks/>
        InterpolationHintBicubic,
    }
    
    /// <remarks/>
    public enum PixelFormatID {
        
        /// <remarks/>
        PixelFormatIndexed = 65536,
        
        /// <remarks/>
        PixelFormatGDI = 131072,
        
        /// <remarks/>
        PixelFormatAlpha = 262144,
        
        /// <remarks/>
        PixelFormatPAlpha = 524288,
        
        /// <remarks/>
        PixelFormatExtended = 1048576,
        
        /// <remarks/>
        PixelFormatCanonical = 2097152,
        
        /// <remarks/>
        PixelFormatUndefined = 0,
        
        /// <remarks/>
        PixelFormatDontCare = 0,
        
        /// <remarks/>
        PixelFormat1bppIndexed = 196865,
        
        /// <remarks/>
        PixelFormat4bppIndexed = 197634,
        
        /// <remarks/>
        PixelFormat8bppIndexed = 198659,
        
        /// <remarks/>
        PixelFormat16bppRGB555 = 135173,
        
        /// <remarks/>
        PixelFormat16bppRGB565 = 135174,
        
        /// <remarks/>
        PixelFormat16bppARGB1555 = 397319,
        
        /// <remarks/>
        PixelFormat24bppRGB = 137224,
        
        /// <remarks/>
        PixelFormat32bppRGB = 139273,
        
        /// <remarks/>
        PixelFormat32bppARGB = 2498570,
        
        /// <remarks/>
        PixelFormat32bppPARGB = 925707,
        
        /// <remarks/>
        PixelFormat48bppRGB = 1060876,
        
        /// <remarks/>
        PixelFormat64bppARGB = 3424269,
        
        /// <remarks/>
        PixelFormat64bppPARGB = 1851406,
        
        /// <remarks/>
        PixelFormatMax = 15,
    }
}
