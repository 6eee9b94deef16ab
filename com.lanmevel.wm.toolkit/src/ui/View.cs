/*
 * Implements a container that lays out, paints and routes input to an ordered list of child
 * components, with scrolling and visibility culling. Each view keeps a viewport rectangle in its
 * own content coordinates; offset, position and size changes shift it, and updateVisibleStates
 * recomputes it from the parent's viewport and passes it down so children can tell how visible
 * they are. Painting, hit testing and pointer events convert between view and content coordinates
 * using margins minus offsets. Keyboard focus follows currentIndex: one child per view is current,
 * key presses go to it, and the focus methods walk the tree to keep each level's index and flags
 * in step.
 */
using com.lanmevel.wm.toolkit.ui;
using System;

namespace com.lanmevel.wm.toolkit.ui
{
    /// <summary>
    /// A view holding subviews.
    /// 1. view port support. This include view-port(part of the view is visible) and scrolling.
    /// 2. layout support. 
    /// </summary>
	public class View : Component
	{
        /// <summary>
        /// One Layout instance is used by every view until setLayout replaces it, so any state it
        /// holds is shared across those views.
        /// </summary>
        protected static Layout defautLayout = new Layout();

        /*margins = padding so it add gap between subviews*/
        internal int marginTop, marginBottom, marginLeft, marginRight;

        protected int offsetX, offsetY; /*how much does the content moved to the left and top ie its offset
        *.e.g. offsetY = 60, means that the layout content starts from its content y + 60; offsetx = 10, means the content starts from its content x + 10*/

        internal int viewPortLeft, viewPortTop, viewPortRight, viewPortBottom;

        /// <summary>
        /// Children in paint order; later entries paint over earlier ones and win hit tests.
        /// </summary>
        protected internal System.Collections.Generic.List<Component> subviews;
        /// <summary>
        /// Index of the child that receives key presses and focus; removeSubview keeps it within
        /// range, or at 0 when the list is empty.
        /// </summary>
        protected internal int currentIndex;

        /// <summary>
        /// set layout for subviews for this component: VERTICAL, HORIZONTAL, GRID, LIST, CUSTOM
        /// </summary>
        protected internal Layout layout;


        public View() : this(0, 0, 0, 0) { }
        public View(int width, int height) : this(0, 0, width, height) { }
        public View(int x, int y, int width, int height) : base(x, y, width, height)
        {
            this.marginTop = 0;
            this.marginBottom = 0;
            this.marginLeft = 0;
            this.marginRight = 0;

            // The viewport is the visible rectangle in content coordinates, where children are
            // positioned; it starts equal to the view's own bounds.
            this.viewPortTop = 0; /*this is to show bottom of the y-Offset content */
            this.viewPortBottom = height;/*this is to show top area of the y-Offset content*/
            this.viewPortLeft = 0;/*this is to show right area of X-Offset content*/
            this.viewPortRight = width;/*this is to show left area of X-Offset content*/

            // With no auto-size, update leaves width and height unchanged.
            this.autoSize = Component.NONE;

            this.subviews = new System.Collections.Generic.List<Component>();

            layout = View.defautLayout;
           
        }

        /** get x offset */
        public int getOffsetX()
        {
            return this.offsetX;
        }

        /** set x offset to move content to left and shift left side out of view*/
        public void setOffsetX(int offsetX)
        {
            // Works on the change rather than the new value so the viewport keeps its size: offset
            // 0 to 60 moves viewPortLeft..viewPortRight from 0..100 to 60..160.
            int dX = offsetX - this.offsetX;
            if (dX != 0)
            {
                this.offsetX += dX;

                this.viewPortLeft += dX;
                this.viewPortRight += dX;

                this.updateSubVisibleStates();
            }
        }


        /** get y offset */
        public int getOffsetY()
        {
            return this.offsetY;
        }

        /** set y offset to move content up and shift top side out of view*/
        public void setOffsetY(int offsetY)
        {
            // The vertical viewport edges move by the same change as the offset, then every
            // child's visibility is recomputed.
            int dY = offsetY - this.offsetY;
            if (dY != 0)
            {
                this.offsetY += dY;
                this.viewPortTop += dY;
                this.viewPortBottom += dY;

                this.updateSubVisibleStates();
            }
        }

        public int getMarginBottom()
        {
            return this.marginBottom;
        }

        public virtual void setMarginBottom(int marginBottom)
        {
            this.marginBottom = marginBottom;
        }

        public int getMarginLeft()
        {
            return this.marginLeft;
        }

        public virtual void setMarginLeft(int marginLeft)
        {
            this.marginLeft = marginLeft;
        }

        public int getMarginRight()
        {
            return this.marginRight;
        }

        public virtual void setMarginRight(int marginRight)
        {
            this.marginRight = marginRight;
        }

        public int getMarginTop()
        {
            return this.marginTop;
        }

        public virtual void setMarginTop(int marginTop)
        {
            this.marginTop = marginTop;
        }

        public virtual void setMargins(int marginTop, int marginBottom, int marginLeft, int marginRight)
        {
            this.marginTop = marginTop;
            this.marginBottom = marginBottom;
            this.marginLeft = marginLeft;
            this.marginRight = marginRight;
        }

        public virtual void addSubview(Component c, int alignment)
        {
            // The given alignment bits are OR-ed into the child's existing ones, never replacing
            // them.
            c.setAlignment(c.getAlignment() | alignment);
            this.addSubview(c);
        }

        public virtual void addSubview(Component c)
        {
            // c.update() runs before layout.update(this, c), so a View child has already applied
            // its own auto-size before it is placed.
            c.parent = this;
            c.focused = false;
            c.update();
            subviews.Add(c);
            layout.update(this, c);

            /*Also update the actual width or actual height for this to detect the overflow data.*/
            this.actualWidth = System.Math.Max(this.actualWidth, this.marginLeft + c.getX() + c.getWidth() + this.marginRight);
            // Example for width: marginLeft 4, child x 10 and width 50, marginRight 4 keep
            // actualWidth at least 68; height works the same way. Both values only grow here.
            this.actualHeight = System.Math.Max(this.actualHeight, this.marginTop + c.getY() + c.getHeight() + this.marginBottom);

        }

        public void removeSubview(int i)
        {
            // Out-of-range indices are ignored.
            if (i >= 0 && i < subviews.Count)
            {
                Component c = subviews[i];
                this.removeSubview(c);
            }
        }

        public void removeSubview(Component c)
        {
			this.subviews.Remove(c);
			// currentIndex is pulled back to the last child, or to 0 when none remain; e.g. with 3
			// children and current 2, removing one leaves current 1.
			if (this.currentIndex >= this.subviews.Count)
			{
				this.currentIndex = System.Math.Max(0, this.subviews.Count - 1);
			}
        }

        public void removeAllSubviews()
        {
            this.subviews.Clear();
            this.currentIndex = 0;
        }

        /// <summary>
        /// Content area in the view's own coordinates, before the scroll offset; margins shrink it
        /// on each side.
        /// </summary>
        public int getContentX()
        {
            return this.marginLeft;
        }

        public int getContentY()
        {
            return this.marginTop;
        }

        public int getContentWidth()
        {
            return this.width - this.marginLeft - this.marginRight;
        }

        public int getContentHeight()
        {
            return this.height - this.marginTop - this.marginBottom;
        }

        public System.Collections.Generic.List<Component> getSubviews()
        {
            return this.subviews;
        }

        public Layout getLayout()
        {
            return this.layout;
        }

        public void setLayout(Layout layout)
        {
            // A null layout is ignored, so layout is never null.
            if (layout != null)
            {
                this.layout = layout;
            }
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            // Fill Background bgColor for View Themes
            if (this.isBgColorSpecified())
            {
                g.setColor(this.getBgColor());
                g.fillRect(0, 0, this.width, this.height);
            }

            // Moves the origin to the scrolled content area; example: marginLeft 5 and offsetX 20
            // put content x 0 at view x -15.
            int contentOffsetX = -this.offsetX + this.marginLeft;
            int contentOffsetY = -this.offsetY + this.marginTop;
            g.translate(contentOffsetX, contentOffsetY);

			// The clip after this translate is saved and restored after each child, so one child's
			// clipRect narrowing never carries over to the next.
			int ocX = g.getClipX();
			int ocY = g.getClipY();
			int ocW = g.getClipWidth();
			int ocH = g.getClipHeight();
		
            int count = subviews.Count;
		    for (int i = 0; i < count; i++)
			{
				if (this.clip)
				{
					// In content coordinates the visible content starts at the offset, so this
					// clips to the view's inner box.
					g.clipRect(this.offsetX, this.offsetY, this.getContentWidth(), this.getContentHeight());
				}
				
				Component subView = this.getSubview( i );
				// Children that the last visibility pass marked below PARTLY_VISIBLE are skipped.
				if (subView != null && subView.visible && subView.getVisibleState() >= Component.PARTLY_VISIBLE)
				{
		            if (subView.isClip())
		            {
		                g.clipRect(subView.x, subView.y, subView.width, subView.height);
		            }

		            // Translate the g to Component Coordinates System [Don't set it to (0,0), so that the Coordinates System is recursively Relative]
		            int subX = subView.x; int subY = subView.y;
		            g.translate(subX, subY);
		            // An exception from one child's paint is caught and dropped, so the translate
		            // below still runs and the remaining children still paint.
		            try
		            {
		                subView.onPaint(g);
		            }
		            catch (Exception)
		            {
		            }
		            g.translate(-subX, -subY); // Set it Back
				}
	            
		            // Set Clip back to Parent
		            g.setClip(ocX, ocY, ocW, ocH);
			} // For
		
            g.translate(-contentOffsetX, -contentOffsetY);
        }

        public override int onKeyPressed(int keyCode)
        {
            // The key code goes first to the current child; whatever it returns, possibly changed
            // or CONSUMED, then goes to the layout. With no children the code comes back
            // unchanged.
            if (subviews.Count > 0)
            {
                Component c = this.getSubview(currentIndex);
                keyCode = c.onKeyPressed(keyCode);
                // VK_FIRE also triggers selection on a Focusable subview. ListItem replaces VK_FIRE
                // with CONSUMED before returning, so in that case this branch does not fire.
                if (keyCode == KeyConstants.VK_FIRE && c is Focusable)
                {
                    ((Focusable)c).onKeySelectPressed();
                }
                keyCode = layout.onKeyPressed(this, keyCode);
            }
            return keyCode;
        }

        public override void onNextFrame()
        {
            int count = subviews.Count;
            for (int i = 0; i < count; i++)
            {
                Component subview = this.getSubview(i);
                subview.onNextFrame();
            }
        }

        public override void setX(int x)
        {
            if (this.x != x)
            {
                // Moving the view right by d shifts its viewport left by d in content coordinates,
                // matching what updateVisibleStates would compute from the parent. A view with no
                // parent keeps its viewport.
                if (this.parent != null)
                {
                    this.viewPortLeft += this.x - x;
                    this.viewPortRight += this.x - x;
                }
                base.setX(x);
            }
        }

        public override void setY(int y)
        {
            if (this.y != y)
            {
                if (this.parent != null)
                {
                    this.viewPortTop += this.y - y;
                    this.viewPortBottom += this.y - y;
                }
                base.setY(y);
            }
        }

        /// <summary>
        /// Same as setX then setY, with each axis changed only when its value differs.
        /// </summary>
        public override void setLocation(int x, int y)
        {
            if (this.x != x)
            {
                if (this.parent != null)
                {
                    this.viewPortLeft += this.x - x;
                    this.viewPortRight += this.x - x;
                }
                base.setX(x);
            }
            if (this.y != y)
            {
                if (this.parent != null)
                {
                    this.viewPortTop += this.y - y;
                    this.viewPortBottom += this.y - y;
                }
                base.setY(y);
            }
        }

        public override void setWidth(int width)
        {
            // The viewport's right edge follows the width change; example: width 100 to 120 moves
            // viewPortRight from 100 to 120.
            if (this.width != width)
            {
                this.viewPortRight += width - this.width;
                base.setWidth(width);
            }
        }

        public override void setHeight(int height)
        {
            if (this.height != height)
            {
                this.viewPortBottom += height - this.height;
                base.setHeight(height);
            }
        }

        public override void setSize(int width, int height)
        {
            if (this.width != width)
            {
                this.viewPortRight += width - this.width;
                base.setWidth(width);
            }
            if (this.height != height)
            {
                this.viewPortBottom += height - this.height;
                base.setHeight(height);
            }
        }

        public override void update()
        {
            // Children are updated first, then the layout positions them, then auto-size copies
            // actualWidth/Height into the size and moves the viewport edge by the same amount.
            // Visibility is passed to the children last.
            int count = subviews.Count;
            for (int i = 0; i < count; i++)
            {
                Component subview = this.getSubview(i);
                subview.update();
            }
            this.layout.update(this);
            if ((autoSize & Component.HORIZONTAL) == Component.HORIZONTAL)
            {
                this.viewPortRight += this.actualWidth - this.width;
                this.width = this.actualWidth;
            }
            if ((autoSize & Component.VERTICAL) == Component.VERTICAL)
            {
                this.viewPortBottom += this.actualHeight - this.height;
                this.height = this.actualHeight;
            }
            this.updateSubVisibleStates();
        }

        /// <summary>
        /// Hands this view's viewport, already in content coordinates, to every child so each can
        /// classify itself and recurse.
        /// </summary>
        protected void updateSubVisibleStates()
        {
            int count = subviews.Count;
            for (int i = 0; i < count; i++)
            {
                Component subview = this.getSubview(i);
                subview.updateVisibleStates(this.viewPortLeft, this.viewPortTop, this.viewPortRight, this.viewPortBottom);
            }
        }

        protected internal override void updateVisibleStates(int viewportLeft, int viewportTop, int viewportRight, int viewportBottom)
        {
            base.updateVisibleStates(viewportLeft, viewportTop, viewportRight, viewportBottom);

            // Origin of this view's content in the parent's content coordinates. Example: x 30,
            // marginLeft 5 and offsetX 10 give 25, so a parent viewport left of 0 becomes -25
            // here.
            int contentOffsetX = (this.x + this.marginLeft - this.offsetX);
            int contentOffsetY = (this.y + this.marginTop - this.offsetY);
            if (this.clip)
            {
                // With clipping, the viewport is also cut to the content box, from the offset to
                // offset plus content size; continuing the example, left becomes max(-25, 10) =
                // 10.
                this.viewPortLeft = System.Math.Max(viewportLeft - contentOffsetX, this.offsetX);
                this.viewPortTop = System.Math.Max(viewportTop - contentOffsetY, this.offsetY);
                this.viewPortRight = System.Math.Min(viewportRight - contentOffsetX, (this.offsetX + this.getContentWidth()));
                this.viewPortBottom = System.Math.Min(viewportBottom - contentOffsetY, (this.offsetY + this.getContentHeight()));
            }
            else
            {
                this.viewPortLeft = viewportLeft - contentOffsetX;
                this.viewPortTop = viewportTop - contentOffsetY;
                this.viewPortRight = viewportRight - contentOffsetX;
                this.viewPortBottom = viewportBottom - contentOffsetY;
            }

            this.updateSubVisibleStates();
        }

        public int getCurrentIndex()
        {
            return this.currentIndex;
        }

        /// <summary>
        /// Enabled and visible are required; then a view is focusable if it is itself Focusable or
        /// if any child is, stopping at the first such child.
        /// </summary>
        protected internal override bool isFocusable()
        {
            bool focusable = false;
            if ((!enabled) || (!visible))
            {
                return focusable;
            }

            if (this is Focusable)
            {
                focusable = true;
            }
            else
            {
                int count = subviews.Count;
                for (int i = 0; i < count; i++)
                {
                    Component subview = this.getSubview(i);
                    focusable = subview.isFocusable();
                    if (focusable)
                    {
                        break;
                    }
                }
            }
            return focusable;
        }

        /// <summary>
        /// Unlike isFocusable, this ignores whether the view is itself Focusable and asks only
        /// whether some child can be focused now.
        /// </summary>
        public override bool canBeFocused()
        {
            bool focusable = false;
            if ((!this.enabled) || (!this.visible))
            {
                return focusable;
            }

            int count = subviews.Count;
            for (int i = 0; i < count; i++)
            {
                Component subview = this.getSubview(i);
                focusable = subview.canBeFocused();
                if (focusable)
                {
                    break;
                }
            }

            return focusable;
        }

        public override void resetFocus()
        {
            this.currentIndex = 0;
            int count = subviews.Count;
            for (int i = 0; i < count; i++)
            {
                Component subview = subviews[i];
                subview.resetFocus();
            }
        }

        /// <summary>
        /// base.setFocused runs first so setFocusTo passes the new flag down. The search tries
        /// currentIndex, then later children, then earlier ones, stopping at the first that
        /// canBeFocused; if none qualifies, no child's focus changes.
        /// </summary>
        public override void setFocused(bool focused)
        {
            base.setFocused(focused);

            bool found = this.setFocusTo(this.currentIndex);

            if (!found)
            {
                int count = subviews.Count;
                for (int i = this.currentIndex + 1; i < count; i++)
                {
                    found = setFocusTo(i);
                    if (found)
                    {
                        break;
                    }
                }
            }

            if (!found)
            {
                for (int i = this.currentIndex - 1; i >= 0; i--)
                {
                    found = setFocusTo(i);
                    if (found)
                    {
                        break;
                    }
                }
            }
        }

        public bool setFocusTo(int index)
        {
            bool found = false;

            if (index >= 0 && index < subviews.Count)
            {
                Component subview = getSubview(index);
                if (subview.canBeFocused())
                {
                    // The old current child is unfocused before currentIndex moves, and the new
                    // one receives this view's own focused flag, so in an unfocused view the child
                    // is left unfocused.
                    if (index != this.currentIndex)
                    {
                        getSubview(currentIndex).setFocused(false);
                        currentIndex = index;
                    }
                    subview.setFocused(focused);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Walks up from c until the parent is this view; child is then the direct subview on the
        /// path to c. That subview becomes current, and if it is an ancestor of c the call recurses
        /// into it so each level below switches too. Returns false when c is not inside this view.
        /// </summary>
        public bool setFocusTo(Component c)
        {
            bool found = false;

            Component child = c;
            View parent = child.parent;

            while (parent != null)
            {
                if (parent == this)
                {
                    // parent equals this here, so parent.currentIndex is this view's own
                    // currentIndex.
                    int index = subviews.IndexOf(child);
                    
                    if (index != parent.currentIndex)
                    {
                        parent.getSubview(parent.currentIndex).setFocused(false);
                        parent.currentIndex = index;
                    }
                    parent.getSubview(parent.currentIndex).setFocused(parent.focused);
                    
					if (child == c)
					{
                        found = true;						
						break;
					}
					
                    // In this branch, child is an ancestor of c, which means it has children and
                    // is a View.
                    found = (( View ) child).setFocusTo(c);
                    break;
                }
                child = parent;
                parent = child.parent;
            }

            return found;
        }

        /// <summary>
        /// Linear search by reference over direct children only; -1 when c is not found.
        /// </summary>
        public int indexOf(Component c)
        {
            int index = -1;
            int count = subviews.Count;
            for (int i = 0; i < count; i++)
            {
                if (subviews[i] == c)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// An out-of-range index yields null instead of throwing.
        /// </summary>
        public Component getSubview(int index)
        {
            Component c = null;
            if (index >= 0 && index < subviews.Count)
            {
                c = subviews[index];
            }
            return c;
        }

        /// <summary>
        /// Puts newComponent at index and detaches the old child by clearing its parent, returning
        /// it; out of range, nothing changes and null is returned. Unlike addSubview, it runs
        /// neither update nor the layout.
        /// </summary>
        public Component setSubview(Component newComponent, int index)
        {
            Component c = null;
            if (index >= 0 && index < subviews.Count)
            {
                c = subviews[index];
                c.parent = null;
                subviews[index] = newComponent;
                newComponent.parent = this;
            }
            return c;
        }

        /// <summary>
        /// Follows currentIndex down through nested views and returns the deepest component that
        /// can be focused and is focused. If the deeper search finds nothing, the current child
        /// itself is tested; a view with no children tests itself. Returns null otherwise.
        /// </summary>
        public virtual Component getActiveLeafComponent()
        {
            Component c = null;
            Component comp = this;

            if (subviews.Count > 0)
            {
                comp = subviews[currentIndex];
                if (comp is View)
                {
                    c = ((View)comp).getActiveLeafComponent();
                    if (c != null)
                    {
                        comp = c;
                    }
                }
            }

            if (comp != null && comp.canBeFocused() && comp.isFocused())
            {
                c = comp;
            }

            return c;
        }

        /// <summary>
        /// Returns the first focusable component in child order, descending into views; a focusable
        /// view whose subtree yields nothing is returned itself. Null when no child is focusable.
        /// </summary>
        public virtual Component getFirstFocusableLeaf()
        {
            Component c = null;
            Component component = this;
            int count = subviews.Count;
            for (int i = 0; i < count; i++)
            {
                component = subviews[i];
                if (component.isFocusable())
                {
                    if (component is View)
                    {
                        c = ((View)component).getFirstFocusableLeaf();
                        if (c != null)
                        {
                            break;
                        }
                        c = component;
                        break;
                    }
                    else
                    {
                        c = component;
                        break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Mirror of getFirstFocusableLeaf, scanning children from last to first.
        /// </summary>
        public virtual Component getLastFocusableLeaf()
        {
            Component c = null;
            Component component = this;
            for (int i = subviews.Count - 1; i >= 0; i--)
            {
                component = subviews[i];
                if (component.isFocusable())
                {
                    if (component is View)
                    {
                        c = ((View)component).getLastFocusableLeaf();
                        if (c != null)
                        {
                            break;
                        }
                        c = component;
                        break;
                    }
                    else
                    {
                        c = component;
                        break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Converts the point from view to content coordinates, then searches from the last child
        /// so the one painted on top wins. Example: marginLeft 5, offsetX 20 and px 10 give content
        /// x 25.
        /// </summary>
        protected Component getPointedComponent(int px, int py)
        {
            Component c = null;
            px -= this.marginLeft - this.offsetX;
            py -= this.marginTop - this.offsetY;
            for (int i = subviews.Count - 1; i >= 0; i--)
            {
                Component subview = subviews[i];
                if (subview.isVisible() && px >= subview.x && px < subview.x + subview.width && py >= subview.y && py < subview.y + subview.height)
                {
                    c = subview;
                    break;
                }
            }
            return c;
        }

        public override bool onPointerPressed(int px, int py)
        {
            Component comp = this.getPointedComponent(px, py);
            if (comp != null)
            {
                // Moves the point into the child's own coordinates before forwarding it.
                px -= this.marginLeft - this.offsetX + comp.x;
                py -= this.marginTop - this.offsetY + comp.y;
                // A child that does not handle the press is focused if focusable, and false is
                // still returned so callers see the press as unhandled.
                if (!comp.onPointerPressed(px, py))
                {
                    if (comp.isFocusable())
                    {
                        this.setFocusTo(comp);
                    }
                    return false;
                }
                return true;
            }
            // Points over no child go to the base Component handler.
            return base.onPointerPressed(px, py);
        }

        public override bool onPointerDragged(int px, int py)
        {
            // Same hit test and coordinate change as onPointerPressed, but with no focus step.
            Component comp = this.getPointedComponent(px, py);
            if (comp != null)
            {
                px -= this.marginLeft - this.offsetX + comp.x;
                py -= this.marginTop - this.offsetY + comp.y;
                return comp.onPointerDragged(px, py);
            }
            return base.onPointerDragged(px, py);
        }

        public override bool onPointerReleased(int px, int py)
        {
            Component comp = this.getPointedComponent(px, py);
            if (comp != null)
            {
                px -= this.marginLeft - this.offsetX + comp.x;
                py -= this.marginTop - this.offsetY + comp.y;
                return comp.onPointerReleased(px, py);
            }
            return base.onPointerReleased(px, py);
        }
    }
}
