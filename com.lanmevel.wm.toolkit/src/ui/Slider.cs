/*
 * Draws a scroll-bar style thumb as a foreground rectangle over a background track, horizontally
 * or vertically. Position and thumb size are percentages of the track length, so they keep their
 * meaning when the component is resized. setSliderPosition(int, int) turns pointer coordinates
 * into such a percentage.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public class Slider : Component
	{
	    private int orientation;
        /// <summary>
        /// Start of the thumb as a percentage of the track length; only the pointer overload of
        /// setSliderPosition clamps it.
        /// </summary>
        protected int sliderPosition;
        protected int sliderWidth;

        public Slider(int orientation, int width)
            : this(orientation, width, 0)
        {
        }

        public Slider(int orientation, int width, int alignment)
        {
            this.width = width;
            this.height = width;
            this.alignment = alignment;
            // Runs after alignment is stored so setOrientation can add a default edge to it.
            this.setOrientation(orientation);
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            g.setColor(this.getBgColor());
            g.fillRect(0, 0, this.width, this.height);
            if (this.orientation == Component.HORIZONTAL)
            {
                // Example: width 200, sliderWidth 25 and sliderPosition 50 give a 50-pixel thumb
                // starting at x 100.
                int w = this.sliderWidth * this.width / 100;
                int x = this.sliderPosition * this.width / 100;
                g.setColor(this.getFgColor());
                g.fillRect(x, 0, w, this.height);
            }
            else
            {
                int h = this.sliderWidth * this.height / 100;
                int y = this.sliderPosition * this.height / 100;
                g.setColor(this.getFgColor());
                g.fillRect(0, y, this.width, h);
            }
        }

        public int getSliderPosition()
        {
            return this.sliderPosition;
        }

        public void setSliderPosition(int sliderPosition)
        {
            this.sliderPosition = sliderPosition;
        }

        public int getSliderWidth()
        {
            return this.sliderWidth;
        }

        public void setSliderWidth(int sliderWidth)
        {
            this.sliderWidth = sliderWidth;
        }

        public void updateSliderPosition(int sliderPosition, int sliderWidth)
        {
            this.sliderPosition = sliderPosition;
            this.sliderWidth = sliderWidth;
        }

        public int getOrientation()
        {
            return this.orientation;
        }

        public void setOrientation(int orientation)
        {
            // Any value other than VERTICAL or HORIZONTAL is ignored and leaves the orientation
            // and alignment unchanged.
            if (orientation == Component.VERTICAL)
            {
                this.orientation = orientation;
                // If neither LEFT nor RIGHT is set, RIGHT is added. The horizontal
                // case does the same with TOP/BOTTOM, adding BOTTOM.
                if ((this.alignment & (Component.LEFT | Component.RIGHT)) == 0)
                {
                    this.alignment |= Component.RIGHT;
                }
            }
            else if (orientation == Component.HORIZONTAL)
            {
                this.orientation = orientation;
                if ((this.alignment & (Component.TOP | Component.BOTTOM)) == 0)
                {
                    this.alignment |= Component.BOTTOM;
                }
            }
        }

        public void setSliderPosition(int px, int py)
        {
            if (this.orientation == Component.VERTICAL)
            {
                // Centres the thumb on the pointer and clamps it to 0..100-sliderWidth. Example:
                // height 200, sliderWidth 20 and py 150 give 75 - 10 = 65, below the upper limit
                // of 80.
                this.sliderPosition = System.Math.Max(0, System.Math.Min(py * 100 / this.height - (this.sliderWidth >> 1),
                        100 - this.sliderWidth));
            }
            else
            {
                this.sliderPosition = System.Math.Max(0, System.Math.Min(px * 100 / this.width - (this.sliderWidth >> 1),
                        100 - this.sliderWidth));
            }
        }
	}
}
