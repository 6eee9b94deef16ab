using System;
using System.Collections.Generic;

namespace com.lanmevel.wm.toolkit.ui
{
    /// <summary>
    /// Layout is a helper class to make easier to define the geometry of components when they are parts of Container.
    /// In general, when you want to add a Component into a Container, you need to call
    /// <pre>
    /// component.setX(...)
    /// component.setY(...)
    /// container.addComponent(component);
    /// </pre>
    /// setX and setY are introduced to allow removel of the performance overhead associated with invalidating
    /// the Container everytime setX or setY is called.
    /// Layout provides a mechanism to manage the update of x and y value. By default, Layout sets all x to zero and y to zero,
    /// unless it is specified otherwise using by setting custom Layout or setSpacing and setAlignment of the component.<br/>
    /// Suppose you want to add a simple text menu with 5 items -- "Option 1", "Option 2", "Option 3", "Option 4" and "Option 5"...,
    /// <p>
    /// <code>
    /// View menuView = new View();
    /// menuView.setLayout(new SimpleLayout());
    /// String[] items = new String[] {"Option 1", "Option 2", "Option 3", "Option 4", "Option 5"};
    /// for (int i =  0; i < items.length; i++) {
    ///     ImageText menuItem = new ImageText(items[i], -1);
    ///     menuView.addComponent(menuItem);
    /// }
    ///</code>
    ///</p>
    ///
    /// @see View#setLayout(Layout)
    /// @see SimpleLayout
    /// @version 1.0
    /// </summary>
    public class Layout
    {
        // Fields
        protected int axis;
        protected int spacingX;
        protected int spacingY;

        /// <summary>
        /// Layout constructor with no arguments
        /// </summary>
        public Layout()
            : this(Component.NONE, 0, 0)
        {
        }

        /// <summary>
        ///  Layout constructor with axis and spacing as arguments
        /// </summary>
        /// <param name="axis">axis can have value Component.HORIZONTAL or Component.VERTICAL</param>
        /// <param name="spacingX">spacingX specify spacing in X dierctions</param>
        /// <param name="spacingY">spacingY specify spacing in Y dierctions</param>
        public Layout(int axis, int spacingX, int spacingY)
        {
            this.axis = axis;
            this.spacingX = spacingX;
            this.spacingY = spacingY;
        }

        /// <summary>
        /// Default layout.
        /// Calculate actualWidth and actualHeight. <br/>
        /// Update the x, y value of each subviews.
        /// </summary>
        /// <param name="view"></param>
        protected internal void update(View view)
        {
            if (view == null)
            {
                return;
            }

            // Actual size starts as the margins alone, so a view with no visible subviews measures
            // just its margins.
            List<Component> subviews = view.getSubviews();
            view.setActualWidth(view.getMarginLeft() + view.getMarginRight());
            view.setActualHeight(view.getMarginTop() + view.getMarginBottom());
            // Hidden and null subviews are skipped, so they neither get placed nor widen the view.
            for (int n = 0; n < subviews.Count; n++)
            {
                Component c = subviews[n];
                if (c != null && c.isVisible())
                {
                    update(view, c);
                    // Each visible child can only grow the size: the result is the rightmost and
                    // bottom-most child edge plus both margins.
                    view.setActualWidth(Math.Max(view.getActualWidth(), view.getMarginLeft() + c.getX() + c.getWidth() + view.getMarginRight()));
                    view.setActualHeight(Math.Max(view.getActualHeight(), view.getMarginTop() + c.getY() + c.getHeight() + view.getMarginBottom()));
                }

            }
        }

        protected static void updateX(View view, Component c)
        {
            // Aligns within the content width starting at 0, so x is relative to the content area,
            // not the margins.
            updateX(c, 0, view.getContentWidth());
        }

        protected static void updateX(Component c, int left, int width)
        {
            int componentAlignmentX = c.getAlignment();
            // With no horizontal flag set, x is left as the caller set it.
            if ((componentAlignmentX & (Component.LEFT | Component.HCENTER | Component.RIGHT)) == Component.NONE)
            {
                return;
            }

            int cx = left;
            int cw = c.getWidth();
            // HCENTER wins over RIGHT if both bits are set; LEFT is the fall-through and keeps cx
            // at left.
            if ((componentAlignmentX & Component.HCENTER) == Component.HCENTER)
            {
                // Example: width 100, component width 30 gives cx = left + 35; an odd gap rounds
                // down because of the shift.
                cx = left + ((width - cw) >> 1);
            }
            else if ((componentAlignmentX & Component.RIGHT) == Component.RIGHT)
            {
                // If the component is wider than the area, cx lands left of the start.
                cx = left + width - cw;
            }
            c.setX(cx);
        }

        protected static void updateY(View view, Component c)
        {
            updateY(c, 0, view.getContentHeight());
        }

        protected static void updateY(Component c, int top, int height)
        {
            int componentAlignmentY = c.getAlignment();
            // With no vertical flag set, y is left unchanged.
            if ((componentAlignmentY & (Component.TOP | Component.VCENTER | Component.BOTTOM)) == Component.NONE)
            {
                return;
            }

            int cy = top;
            int ch = c.getHeight();
            // VCENTER wins over BOTTOM; TOP keeps cy at top.
            if ((componentAlignmentY & Component.VCENTER) == Component.VCENTER)
            {
                // Example: height 81, component height 21 gives cy = top + 30.
                cy = top + ((height - ch) >> 1);
            }
            else if ((componentAlignmentY & Component.BOTTOM) == Component.BOTTOM)
            {
                cy = top + height - ch;
            }
            c.setY(cy);
        }

        virtual protected internal void update(View view, Component c)
        {
            int componentAlignment = c.getAlignment();
            // A component with alignment NONE keeps whatever x and y it already has.
            if (componentAlignment != Component.NONE)
            {
                updateX(view, c);
                updateY(view, c);
            }
        }

        protected static bool moveFocusToNext(View view)
        {
            bool aFocused = false;
            // Scans forward from the focused index and stops at the first subview that accepts
            // focus; returns false at the end, so focus never wraps.
            for (int nextIndex = view.currentIndex + 1; nextIndex < view.subviews.Count; nextIndex++)
            {
                aFocused = view.setFocusTo(nextIndex);
                if (aFocused)
                {
                    // The old component is unfocused only after the new one has accepted focus, so
                    // a failed move leaves focus where it was.
                    if (nextIndex != view.currentIndex)
                    {
                        Component prevComponent = view.getSubview(view.currentIndex);
                        prevComponent.setFocused(false);
                        view.currentIndex = nextIndex;
                    }
                    break;
                }
            }
            return aFocused;
        }

        protected static bool moveFocusToPrev(View view)
        {
            bool aFocused = false;
            // Same as moveFocusToNext but backward, stopping at index 0 without wrapping.
            for (int prevIndex = view.currentIndex - 1; prevIndex >= 0; prevIndex--)
            {
                aFocused = view.setFocusTo(prevIndex);
                if (aFocused)
                {
                    if (prevIndex != view.currentIndex)
                    {
                        Component prevComponent = view.getSubview(view.currentIndex);
                        prevComponent.setFocused(false);
                        view.currentIndex = prevIndex;
                    }
                    break;
                }
            }
            return aFocused;
        }

        /// <summary>
        /// The view can pass the Key press event to the layout manager. <br/>
        /// It allows the layout manager to handle focus in the case of dimensional navigation.
        /// </summary>
        /// <param name="view">The reference of the view. For the purpose of accessing the subviews of view. </param>
        /// <param name="keyCode">The key code of the key which has been pressed</param>
        /// <returns>keyCode CONSUMED if focus moved, otherwise return the original keyCode</returns>
        virtual protected internal int onKeyPressed(View view, int keyCode)
        {
            int result = keyCode;
            // In the base layout, left and up both step back and right and down both step forward,
            // whatever the axis.
            switch (keyCode)
            {

                case KeyConstants.VK_LEFT:
                case KeyConstants.VK_UP:
                    if (moveFocusToPrev(view))
                    {
                        // Reporting the key as consumed tells the caller focus moved; an unhandled
                        // key comes back unchanged.
                        result = KeyConstants.CONSUMED;
                    }
                    break;

                case KeyConstants.VK_RIGHT:
                case KeyConstants.VK_DOWN:
                    if (moveFocusToNext(view))
                    {
                        result = KeyConstants.CONSUMED;
                    }
                    break;
            }
            return result;
        }
    }
}
