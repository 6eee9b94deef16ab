/*
 * Draws one frame at a time from a sprite sheet laid out as a grid of equal cells. setImage splits
 * the image into columns and rows and resets the frame sequence to 0..n-1. onPaint clips to one
 * cell-sized box and shifts the whole image so the chosen cell lands at the origin. onNextFrame
 * steps through the sequence only while the animating flag is set.
 */
namespace com.lanmevel.wm.toolkit.ui {
    using System;
	using com.lanmevel.wm.toolkit.ui;
	
	public class AnimatedImage : Component
	{
	    private PNGImage image;
	    private int rows;
	    private int columns;
	    private int frameIndex;
	    private int[] frameSequence;
	    private bool animating;
		
		public int[] getFrameSequence()
	    {
	        return frameSequence;
	    }

	    /// <summary>
	    /// Replacing the sequence restarts playback at its first entry. Entries are frame numbers
	    /// counted row by row from the top left, which is how onPaint decodes them.
	    /// </summary>
	    public void setFrameSequence(int[] frameSequence)
	    {
	        this.frameSequence = frameSequence;
	        frameIndex = 0;
	    }
	    
	    public int getFrameIndex()
	    {
	        return frameIndex;
	    }

	    /// <summary>
	    /// An out-of-range index is ignored without error, so the current frame stays as it was.
	    /// </summary>
	    public void setFrameIndex(int frameIndex)
	    {
	        if (frameIndex >= 0 && frameIndex < frameSequence.Length)
	        {
	            this.frameIndex = frameIndex;
	        }
	    }

	    public AnimatedImage(PNGImage image)
	    {
	        setImage(image);
	    }

	    public AnimatedImage(PNGImage image, int frameWidth, int frameHeight)
	    {
	        setImage(image, frameWidth, frameHeight);
	    }

	    private PNGImage getImage()
	    {
	        return image;
	    }

	    public void setImage(PNGImage image)
	    {
	        // Treats the whole image as one frame, so columns and rows are both 1 and the sequence
	        // is {0}.
	        setImage(image, image.getWidth(), image.getHeight());
	    }

	    public void setImage(PNGImage image, int frameWidth, int frameHeight)
	    {
	        // A zero frame size clears the image so onPaint draws nothing, and it returns before
	        // the divisions below, which would divide by zero.
	        if (frameWidth == 0 || frameHeight == 0)
	        {
	            this.image = null;
	            return;
	        }

	        this.image = image;

	        this.width = frameWidth;
	        this.height = frameHeight;

	        // columns holds the frame count across and rows the count down, each at least 1. A 96x64
	        // image in 32x32 frames gives 3 and 2, so 6 frames.
	        this.columns = Math.Max(1, image.getWidth() / frameWidth);
	        this.rows = Math.Max(1, image.getHeight() / frameHeight);
	        int k = columns * rows;
	        frameSequence = new int[k];
	        for (int i = 0; i < k; i++)
	        {
	            frameSequence[i] = i;
	        }

	        frameIndex = 0;
	    }

	    public override void onPaint(PRIVOLIXGraphics g)
	    {
	        if (image == null)
	        {
	            return;
	        }

	        /* save graphics clip area */
	        int clipX = g.getClipX();
	        int clipY = g.getClipY();
	        int clipWidth = g.getClipWidth();
	        int clipHeight = g.getClipHeight();

	        /* clip animation area */
	        g.clipRect(0, 0, width, height);

	        // Frame 4 with 3 columns gives cell (1, 1). With 32x32 frames the image is drawn at
	        // (-32, -32), so that cell falls inside the clipped 0..32 box.
	        int frame = frameSequence[this.frameIndex];
	        int cellX = frame % this.columns;
	        int cellY = frame / this.columns;
	        int imageX = cellX * width;
	        int imageY = cellY * height;
	        g.drawImage(image, -imageX, -imageY, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);

	        /* restore graphics clip area */
	        g.setClip(clipX, clipY, clipWidth, clipHeight);
	    }

	    public override void onNextFrame()
	    {
	        if (animating)
	        {
	            // Wraps to the start after the last entry, so an 8-entry sequence runs 0..7 and
	            // then returns to 0.
	            frameIndex = (frameIndex + 1) % frameSequence.Length;
	        }
	    }
	   
	    public bool isAnimating()
	    {
	        return animating;
	    }

	    public void setAnimating(bool animating)
	    {
	        this.animating = animating;
	    }
	}
}
