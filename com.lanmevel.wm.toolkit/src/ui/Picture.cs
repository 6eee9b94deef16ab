using System;

namespace com.lanmevel.wm.toolkit.ui {

	/// <summary>
	/// A component that displays a PNG image.
	/// You must set the minimum size of the picture to the size of
	/// the image if you want to see the whole image otherwise it may
	/// be clippped (likely on the right and left sides).
	/// </summary>
	public class Picture : Component {

		protected PNGImage image;
		private int minWidth;
		private int minHeight;

		private static String noImageMssage = "Image unavailable";

		#region Constructors

		/// <summary>
		/// Size is automatically set to max(image.size, this.minSize)
		/// </summary>
		public Picture(PNGImage image) : base(0,0) {
			this.autoSize = HORIZONTAL | VERTICAL;
			setImage(image);
		}

		public Picture(int width, int height) : this(null, width, height) {}

		public Picture(PNGImage image, int width, int height) : base(0,0,width,height) {
			setMinWidth(width);
			setMinHeight(height);
			autoSize = NONE;
			setImage(image);
		}
		#endregion

		#region Interface Methods
		/// <summary>
		/// Paint the picture.
		/// If the clip bounds are not reset to their original values then
		/// the component transformed about is likely to paint strangely.
		/// </summary>
		/// <param name="g"></param>
		public override void onPaint(PRIVOLIXGraphics g) {
			
			if(image == null) {
				int fontHeight = g.getFont().getHeight();
				PRIVOLIXFont newFont = getFont();
				if(newFont != null) {
					fontHeight = newFont.getHeight();
					g.setFont(newFont);
				}
				g.setColor(getFgColor());
				// Anchored HCENTER|BOTTOM, the y of (height + fontHeight) / 2 puts the text's vertical
				// middle near the centre, e.g. height 40, font 12 gives 26.
				g.drawString(noImageMssage, width >> 1, (height + fontHeight) >> 1, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.BOTTOM);
				g.drawRect(2, 2, width - 4, height - 4);
			} else {
				int imgX = (width - image.getWidth()) >> 1;
				int imgY = (height - image.getHeight()) >> 1;
				// A picture taller than the area is shown from its top edge rather than centred,
				// so its upper part stays visible; wider pictures are still centred and lose both
				// sides.
				if(height < image.getHeight()) { imgY = 0; }
				// The caller's clip is saved so it can be put back after clipping to this
				// component's bounds.
				int clipX = g.getClipX();
				int clipY = g.getClipY();
				int clipW = g.getClipWidth();
				int clipH = g.getClipHeight();

				g.clipRect(0, 0, width, height);
				try {
					g.drawImage(image, imgX, imgY, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
				} catch(Exception) { }
				// This restore follows the try block, so it still runs when drawImage throws.
				g.setClip(clipX, clipY, clipW, clipH);
			}
		}

		#endregion
		#region Accessors

		public PNGImage getImage() {
			return this.image;
		}

		public void setImage(PNGImage image) {
			this.image = image;
			// With no image, the size falls back to the minimum, even if autoSize is NONE.
			if(image == null) {
				width = minWidth;
				height = minHeight;
			} else {
				if((autoSize & HORIZONTAL) == HORIZONTAL)
					width = Math.Max(minWidth, image.getWidth());
				if((autoSize & VERTICAL) == VERTICAL)
					height = Math.Max(minHeight, image.getHeight());
			}
		}

		public int getMinWidth() {
			return this.minWidth;
		}

		public void setMinWidth(int minWidth) {
			this.minWidth = minWidth;
			// Raising the minimum grows the size, but lowering it never shrinks it.
			width = Math.Max(width, this.minWidth);
		}

		public int getMinHeight() {
			return this.minHeight;
		}

		public void setMinHeight(int minHeight) {
			this.minHeight = minHeight;
			height = Math.Max(height, this.minHeight);
		}

		public String getNoImageMssage() {
			return noImageMssage;
		}

		/// <summary>
		/// The message is static, so changing it affects every Picture.
		/// </summary>
		public void setNoImageMssage(String noImageMssage) {
			Picture.noImageMssage = noImageMssage;
		}

		#endregion
	}
}
