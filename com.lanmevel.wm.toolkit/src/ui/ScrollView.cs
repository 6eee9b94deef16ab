/*
 * A View that clips its content and scrolls it by arrow keys, by pointer drags and flicks, and
 * through attached Slider scroll bars. All scrolling goes through scrollTo, which clamps the
 * offsets and refreshes the bars through updateScrollBarPositions when an offset changes; that
 * method turns the offsets and content sizes into percentages for each Slider. Each pointer event
 * is offered to the scroll bars first, then to the base View, and only then is treated as a drag
 * of the content. A release after a long enough drag stores a distance in offsetToScroll, which
 * onNextFrame then consumes in halving steps. The bars are painted after the base content, in the
 * order they were added.
 */
using System.Collections.Generic;

namespace com.lanmevel.wm.toolkit.ui
{
    public class ScrollView : View
    {

        /// <summary>
        /// Holds Components, but every read casts them to Slider, so only Sliders belong here;
        /// addScrollBar is the only adder, and null stands for no bars.
        /// </summary>
        protected List<Component> scrollBars = null;

        /// <summary>
        /// Pixels moved per arrow-key press; scrollStepY is also the minimum drag distance for a
        /// flick on release.
        /// </summary>
        private int scrollStepX = 32;
        private int scrollStepY = 32;

        /// <summary>
        /// When true, a bar is hidden whenever the content in its direction fits inside the view.
        /// </summary>
        protected bool autoHideScrollBars = true;

        /// <summary>
        /// Set only when a press was taken by neither a scroll bar nor the base View; it enables
        /// drag scrolling and the flick on release.
        /// </summary>
        private bool pointerPressed = false;
        /// <summary>
        /// Start of the press, used on release to measure the whole drag.
        /// </summary>
        private int pointerPressedY = 0;
        /// <summary>
        /// Last seen y, used to turn each drag event into an incremental scroll.
        /// </summary>
        private int pointerLastY = 0;

        /// <summary>
        /// Vertical distance still to animate; positive values raise offsetY (content moves up),
        /// negative values lower it.
        /// </summary>
        private int offsetToScroll = 0;

        public ScrollView(int width, int height)
            : this(0, 0, width, height)
        {
        }

        public ScrollView(int x, int y, int width, int height)
            : base(x, y, width, height)
        {
            autoSize = NONE;
            clip = true;
        }

        /// <summary>
        /// The view takes focus whenever its content overflows in either direction, so the arrow
        /// keys can scroll it even with no focusable child; otherwise the base decides.
        /// </summary>
        protected internal override bool isFocusable()
        {
            bool focusable = false;

            if (enabled && visible)
            {
                if (getActualHeight() > height || getActualWidth() > width)
                    focusable = true;
                else
                    focusable = base.isFocusable();
            }

            return focusable;
        }

        /// <summary>
        /// The base is asked first; if it refuses, the view still qualifies when it is fully
        /// visible and its content overflows.
        /// </summary>
        public override bool canBeFocused()
        {
            bool focusable = false;

            if (enabled && visible)
            {
                focusable = base.canBeFocused();
                if (!focusable)
                    focusable = (getVisibleState() == Component.FULLY_VISIBLE && (getActualHeight() > height || getActualWidth() > width));
            }

            return focusable;
        }

        /// <summary>
        /// Does nothing when focus is unchanged, so repeated calls such as the one at the end of a
        /// flick cause no extra work.
        /// </summary>
        public override void setFocused(bool focused)
        {
            if (isFocused() != focused)
            {
                base.setFocused(focused);

                updateScrollBarPositions();
            }
        }

        /// <summary>
        /// The base View gets the key first, and the switch acts only on an arrow code returned by
        /// the base. Each case scrolls by one step at most, but never past that edge, then offers
        /// the key to the base again with the content moved; that second result is returned.
        /// Example: offsetY 10 with step 32 gives an up scroll of 10.
        /// </summary>
        public override int onKeyPressed(int keyCode)
        {
            int result = base.onKeyPressed(keyCode);
            int scroll = 0;

            switch (result)
            {
                case KeyConstants.VK_LEFT:
                    // Max with the initial 0 turns a negative distance into no scroll at all.
                    scroll = System.Math.Max(scroll, System.Math.Min(scrollStepX, getOffsetX()));
                    if (scroll > 0)
                    {
                        this.scroll(-scroll, 0);
                        result = base.onKeyPressed(keyCode);
                    }
                    break;
                case KeyConstants.VK_RIGHT:
                    scroll = System.Math.Max(scroll, System.Math.Min(scrollStepX, getActualWidth() - getOffsetX() - width));
                    if (scroll > 0)
                    {
                        this.scroll(scroll, 0);
                        result = base.onKeyPressed(keyCode);
                    }
                    break;
                case KeyConstants.VK_UP:
                    scroll = System.Math.Max(scroll, System.Math.Min(scrollStepY, getOffsetY()));
                    if (scroll > 0)
                    {
                        this.scroll(0, -scroll);
                        result = base.onKeyPressed(keyCode);
                    }
                    break;
                case KeyConstants.VK_DOWN:
                    // Distance left to the bottom edge; e.g. actual height 500, offsetY 400,
                    // height 80 gives min(32, 20) = 20.
                    scroll = System.Math.Max(scroll, System.Math.Min(scrollStepY, getActualHeight() - getOffsetY() - height));
                    if (scroll > 0)
                    {
                        this.scroll(0, scroll);
                        result = base.onKeyPressed(keyCode);
                    }
                    break;
			}

            // Runs even when nothing scrolled, so the bars reflect any change made by the base.
            updateScrollBarPositions();

            return result;
        }

        /// <summary>
        /// The base paints the content first, so the bars end up drawn on top of it.
        /// </summary>
        public override void onPaint(PRIVOLIXGraphics g)
        {
            base.onPaint(g);

            // Paint the scroll bars
            if (scrollBars != null)
            {
                for (int i = 0; i < scrollBars.Count; i++)
                {
                    Slider scrollBar = (Slider)scrollBars[i];
                    if (scrollBar != null && scrollBar.isVisible())
                    {
                        // Each bar paints in its own coordinates; translating back keeps later
                        // bars in view coordinates.
                        g.translate(scrollBar.x, scrollBar.y);
                        scrollBar.onPaint(g);
                        g.translate(-scrollBar.x, -scrollBar.y);
                    }
                }
            }
        }

        public int getScrollStepX()
        {
            return scrollStepX;
        }

        public void setScrollStepX(int scrollStepX)
        {
            this.scrollStepX = scrollStepX;
        }

        public int getScrollStepY()
        {
            return scrollStepY;
        }

        public void setScrollStepY(int scrollStepY)
        {
            this.scrollStepY = scrollStepY;
        }

        /// <summary>
        /// Lays the new bar out beside the bars already present, which keep their size. Each
        /// earlier horizontal bar takes its height off maxHeight and, if top-aligned, pushes y
        /// down; each vertical bar takes its width off maxWidth and, if left-aligned, pushes x
        /// right. Example on a 200x100 view: a right vertical bar of width 8 goes to (192,0) with
        /// height 100, and a later bottom horizontal bar of height 8 gets width 192 at (0,92).
        /// </summary>
        public void addScrollBar(Slider scrollBar)
        {
            int x = 0, y = 0, maxWidth = width, maxHeight = height;
            if (scrollBars == null)
                scrollBars = new List<Component>();
            else
            {
                // Get the total height that will be taken by the scroll bars which are about to be placed at this view - simplified algorithm
                for (int i = 0; i < scrollBars.Count; i++)
                {
                    Slider currentScrollBar = (Slider)scrollBars[i];
                    int currentScrollBarWidth = currentScrollBar.getWidth();
                    int currentScrollBarHeight = currentScrollBar.getHeight();
                    if ((currentScrollBar.getOrientation() & Component.HORIZONTAL) == Component.HORIZONTAL)
                    {
                        maxHeight -= currentScrollBarHeight;
                        if ((currentScrollBar.getAlignment() & Component.TOP) == Component.TOP)
                            y += currentScrollBarHeight;
                    }
                    else
                    {
                        maxWidth -= currentScrollBarWidth;
                        if ((currentScrollBar.getAlignment() & Component.LEFT) == Component.LEFT)
                            x += currentScrollBarWidth;
                    }
                }
            }
            scrollBar.setParent(this);
            scrollBars.Add(scrollBar);
            // A bar whose orientation is neither horizontal nor vertical is still added, but it is
            // neither sized nor placed.
            if ((scrollBar.getOrientation() & Component.HORIZONTAL) == Component.HORIZONTAL)
            {
                scrollBar.setWidth(maxWidth);
                if ((scrollBar.getAlignment() & Component.TOP) == Component.TOP)
                    scrollBar.setLocation(x, y);
                else
                    scrollBar.setLocation(x, maxHeight - scrollBar.getHeight());
            }
            else if ((scrollBar.getOrientation() & Component.VERTICAL) == Component.VERTICAL)
            {
                scrollBar.setHeight(maxHeight);
                if ((scrollBar.getAlignment() & Component.LEFT) == Component.LEFT)
                    scrollBar.setLocation(x, y);
                else
                    scrollBar.setLocation(maxWidth - scrollBar.getWidth(), y);
            }
        }

        /// <summary>
        /// Dropping the list makes painting, layout and pointer handling behave as if no bar had
        /// been added.
        /// </summary>
        public void removeAllScrollBars()
        {
			scrollBars = null;
        }

        /// <summary>
        /// Relative form of scrollTo; clamping happens there.
        /// </summary>
        public void scroll(int dOffsetX, int dOffsetY)
        {
            scrollTo(offsetX + dOffsetX, offsetY + dOffsetY);
        }

        /// <summary>
        /// Each offset is clamped to [0, actual size - view size]; when the content is smaller, Min
        /// goes negative and Max yields 0. Example: actual height 300, height 100, request 250
        /// gives 200. Nothing is set or refreshed when both clamped values equal the current ones.
        /// </summary>
        public virtual void scrollTo(int offsetX, int offsetY)
        {
            offsetX = System.Math.Max(0, System.Math.Min(offsetX, getActualWidth() - width));
            offsetY = System.Math.Max(0, System.Math.Min(offsetY, getActualHeight() - height));

            if (this.offsetX != offsetX || this.offsetY != offsetY)
            {
                setOffsetX(offsetX);
                setOffsetY(offsetY);

                // Update the scroll bar positions here (for key event scrolls)
                updateScrollBarPositions();
            }
        }

		/// <summary>
		/// After the base update the content size may differ, so the bars are refreshed.
		/// </summary>
		public override void update()
		{
			base.update();
			updateScrollBarPositions();
		}

		/// <summary>
		/// Thumb position and length are integer percentages of the content size minus margins.
		/// Example: content 400, height 100, offsetY 298 gives position 74 and length 25; since 74
		/// + 25 &gt;= 99, the position snaps to 75, which pins the thumb to the end. Empty content
		/// leaves a full-length thumb at 0.
		/// </summary>
		protected internal virtual void updateScrollBarPositions()
        {
            if (scrollBars != null)
            {
				for (int i = 0; i < scrollBars.Count; i++)
				{
					Slider currentScrollBar = (Slider)scrollBars[i];
					if (currentScrollBar == null)
						continue;

					if ((currentScrollBar.getOrientation() & Component.HORIZONTAL) == Component.HORIZONTAL)
					{
						int actualWidth = getActualWidth() - marginLeft - marginRight;

						// Horizontal hiding compares with getWidth(), while the vertical branch
						// compares with the height field.
						if (autoHideScrollBars && actualWidth <= getWidth())
						{
							currentScrollBar.setVisible(false);
						}
						else
						{
							currentScrollBar.setVisible(true);

							int sliderPosition = 0;
							int sliderWidth = 100;

							if (actualWidth > 0)
							{
								sliderPosition = (offsetX * 100) / actualWidth;
								sliderWidth = (width * 100) / actualWidth;
								if ((sliderWidth + sliderPosition) >= 99)
									sliderPosition = 100 - sliderWidth;
							}
							currentScrollBar.updateSliderPosition(sliderPosition, sliderWidth);
						}
					}
					else
					{
						int actualHeight = getActualHeight() - marginTop - marginBottom;

						if (autoHideScrollBars && actualHeight <= height)
						{
							currentScrollBar.setVisible(false);
						}
						else
						{
							currentScrollBar.setVisible(true);

							int sliderPosition = 0;
							int sliderHeight = 100;

							if (actualHeight > 0)
							{
								sliderPosition = (offsetY * 100) / actualHeight;
								sliderHeight = (height * 100) / actualHeight;
								if ((sliderHeight + sliderPosition) >= 99)
									sliderPosition = 100 - sliderHeight;
							}
							currentScrollBar.updateSliderPosition(sliderPosition, sliderHeight);
						}
					}
				}
			}
		}

        public bool isAutoHideScrollBars()
        {
            return autoHideScrollBars;
        }

        public void setAutoHideScrollBars(bool autoHideScrollBars)
        {
            this.autoHideScrollBars = autoHideScrollBars;
        }

        /// <summary>
        /// Each frame moves half the remaining distance, rounded away from zero: 10 runs as 5, 3,
        /// 1, 1 and -5 runs as -3, -1, -1. Because scroll clamps, the remaining distance is used up
        /// even when the view is already at an edge.
        /// </summary>
        public override void onNextFrame()
        {
            int move = 0;

            if (offsetToScroll > 0)
            {
                move = (offsetToScroll >> 1) + offsetToScroll % 2;
                offsetToScroll -= move;
            }
            else if (offsetToScroll < 0)
            {
                move = -(-offsetToScroll >> 1) - -offsetToScroll % 2;
                offsetToScroll -= move;
            }
            if (move != 0)
            {
                scroll(0, move);

                // Focus is taken once the animation finishes.
                if (offsetToScroll == 0)
                {
                    setFocused(true);
                }

                // Marked invalid on frames that moved and valid on idle frames.
                setValid(false);
            }
            else
                setValid(true);

            base.onNextFrame();
        }

        // PointerEventListener methods

        public override bool onPointerPressed(int px, int py)
        {
            bool handled = false;

            // Give scroll bars the first chance to consume pointer events
            if (scrollBars != null)
            {
                // Bars are hit-tested from the last added to the first, using view coordinates.
                for (int i = scrollBars.Count - 1; i >= 0; i--)
                {
                    Slider scrollBar = (Slider)scrollBars[i];
                    if (scrollBar.isVisible() && px >= scrollBar.x && px < scrollBar.x + scrollBar.width && py >= scrollBar.y && py < scrollBar.y + scrollBar.height)
                    {
                        // The bar sets its thumb from the point local to the bar. The resulting
                        // percentage is then mapped back to an offset, e.g. 50% of a 400-pixel
                        // content gives offset 200.
                        scrollBar.setSliderPosition(px - scrollBar.x, py - scrollBar.y);

                        // Only an exact VERTICAL orientation scrolls vertically; every other value
                        // scrolls horizontally.
                        if (scrollBar.getOrientation() == Component.VERTICAL)
                            scrollTo(offsetX, ((getActualHeight() - marginTop - marginBottom) * scrollBar.getSliderPosition()) / 100);
                        else
                            scrollTo(((getActualWidth() - marginLeft - marginRight) * scrollBar.getSliderPosition()) / 100, offsetY);

                        handled = true;
                        break;
                    }
                }
            }

            // Otherwise, fall back to the default behavior
            if (!handled)
                handled = base.onPointerPressed(px, py);

            // If still not handled yet, remember where the pointer was
            if (!handled)
            {
                // Only a press that nothing else took can later scroll the content.
                pointerPressed = true;
                pointerPressedY = py;
                pointerLastY = py;
            }

            return handled;
        }

        public override bool onPointerDragged(int px, int py)
        {
            bool handled = false;

            // Give scroll bars the first chance to consume pointer events
            if (scrollBars != null)
            {
                // Dragging over a bar moves its thumb and scrolls just as a press does.
                for (int i = scrollBars.Count - 1; i >= 0; i--)
                {
                    Slider scrollBar = (Slider)scrollBars[i];
                    if (scrollBar.isVisible() && px >= scrollBar.x && px < scrollBar.x + scrollBar.width && py >= scrollBar.y && py < scrollBar.y + scrollBar.height)
                    {
                        scrollBar.setSliderPosition(px - scrollBar.x, py - scrollBar.y);

                        if (scrollBar.getOrientation() == Component.VERTICAL)
                            scrollTo(offsetX, ((getActualHeight() - marginTop - marginBottom) * scrollBar.getSliderPosition()) / 100);
                        else
                            scrollTo(((getActualWidth() - marginLeft - marginRight) * scrollBar.getSliderPosition()) / 100, offsetY);

                        handled = true;
                        break;
                    }
                }
            }

            // Otherwise, fall back to the default behavior
            if (!handled)
                handled = base.onPointerDragged(px, py);

            if (!handled)
            {
                if (pointerPressed)
                {
                    // The finger moving up by 20 pixels scrolls the content down by 20.
                    scroll(0, pointerLastY - py);
                    pointerLastY = py;

                    handled = true;
                }
            }
            else
            {
                // Need to set this to handle proper scrolling

                // If a batch of events were generated from the same dragging action
                // (the device did not release the dragging operation until multiple events were generated),
                // do not necessarily want to resume scrolling the view or changing its focused state.
                // To protect against this, need to set this variable back to false once we know
                // that some other child view has consumed pointer events before this one.

                pointerPressed = false;
            }

            return handled;
        }

        public override bool onPointerReleased(int px, int py)
        {
            bool handled = false;

            // Do not want to perform the default behavior before knowing whether a scroll bar
            // consumes the pointer event or not, so check at the scroll bars first
            if (scrollBars != null)
            {
                // A release over a visible bar counts as handled and changes nothing, so the base
                // never sees it.
                for (int i = scrollBars.Count - 1; i >= 0; i--)
                {
                    Slider scrollBar = (Slider)scrollBars[i];
                    if (scrollBar.isVisible() && px >= scrollBar.x && px < scrollBar.x + scrollBar.width && py >= scrollBar.y && py < scrollBar.y + scrollBar.height)
                    {
                        handled = true;
                        break;
                    }
                }
            }

            // Otherwise, fall back to the default behavior
            if (!handled)
                handled = base.onPointerReleased(px, py);

            // Handle the pointer releasing from scrolling actions
            if (pointerPressed)
            {
                // Should execute scrolling only if the drag gesture was intended
                if (py != pointerLastY)
                {
                    // Positive means the finger moved down. Example for a downward drag: offsetY
                    // 300, py 60, height 100 gives max(-300, -40) = -40. Example for an upward
                    // drag: py 30 with 500 pixels left below gives 30. Drags no longer than
                    // scrollStepY start nothing.
                    int dragDistance = py - pointerPressedY;

                    if (System.Math.Abs(dragDistance) > scrollStepY)
                    {
                        if (dragDistance > 0)
                            offsetToScroll = System.Math.Max(-offsetY, py - height); // Go to the top
                        else if (dragDistance < 0)
                            offsetToScroll = System.Math.Min(py, getActualHeight() - getContentY() - height - offsetY); // Go to the bottom
                        // Resume scrolling process using the onNextFrame()
                    }
                }
                else
                {
                    // Update the scroll bar positions after releasing (to clear the selection status in the slider)
                    updateScrollBarPositions();
                }
                // The press ends here, so a later press that a child takes starts no flick.
                pointerPressed = false;
            }

            return handled;
        }
    }
}
