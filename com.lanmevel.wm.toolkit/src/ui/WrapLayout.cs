/*
 * Arranges a view's components in lines that wrap, either rows (horizontal axis) or columns
 * (vertical axis), and moves focus between those lines with the arrow keys. Layout is incremental:
 * update places one component from the positions its earlier visible siblings already hold, so
 * siblings need to be placed in index order. A line has no stored record; a sibling at coordinate
 * 0 on the main axis marks the start of a line. When a new item makes its line taller (or a column
 * wider), every visible item on that line is re-fitted. The key handler uses the same coordinate-0
 * marker to find the matching position in the neighbouring line.
 */
using System;
using System.Collections.Generic;
namespace com.lanmevel.wm.toolkit.ui
{
        /// <summary>
        /// The instance overrides only forward to the protected static helpers with the axis and
        /// spacing values held by the Layout base, so a subclass can call those helpers with other
        /// values.
        /// </summary>
        public class WrapLayout : Layout
        {
            /// <summary>
            /// Lays items out in rows, with no gap between items or between rows.
            /// </summary>
            public WrapLayout()
                : base(Component.HORIZONTAL, 0, 0)
            {
            }
            /// <summary>
            /// axis picks rows (HORIZONTAL) or columns. spacingX is the gap between horizontally
            /// adjacent items or columns, and spacingY the gap between vertically adjacent items or
            /// rows.
            /// </summary>
            public WrapLayout(int axis, int spacingX, int spacingY)
                : base(axis, spacingX, spacingY)
            {
            }
            protected internal override int onKeyPressed(View view, int keyCode)
            { return onKeyPressed(view, keyCode, axis); }

            protected internal override void update(View view, Component c)
            {  update(view, c, axis, spacingX, spacingY);     }
        /// <summary>
        /// Positions only component, and moves earlier siblings only to re-fit the line it joins.
        /// Returns with nothing changed if component is not a subview. The current line is derived
        /// from siblings' present coordinates, so it is only right once those siblings have been
        /// placed.
        /// </summary>
        protected static void update(View view, Component component, int axis, int spacingX, int spacingY)
        {
            List<Component> components = view.getSubviews();
            int index = view.indexOf(component);
            if (index == -1)
            {
                return;
            }
            // y and x hold the top and left edges of the current line. maxX and maxY hold far
            // edges, and all four start at the content origin 0.
            int y = 0;
            int maxY = y;
            int x = 0;
            int maxX = x;
            int lineStart = index;
            // Scans the visible items before the component to find the current line. An item at
            // the main-axis origin (x == 0 for rows, y == 0 for columns) starts a new line and
            // resets lineStart. maxX/maxY end as the far edge of the last item along the axis and the
            // furthest cross-axis edge seen.
            for (int i = 0; i < index; i++)
            {
                Component c = components[i];
                if (c.isVisible())
                {
                    if (axis == Component.HORIZONTAL)
                    {
                        if (c.x == 0)
                        {
                            y = c.y;
                            lineStart = i;
                        }
                        y = Math.Min(y, c.y);
                        maxY = Math.Max(maxY, c.y + c.height);
                        maxX = c.x + c.width;
                    }
                    else
                    {
                        if (c.y == 0)
                        {
                            x = c.x;
                            lineStart = i;
                        }
                        x = Math.Min(x, c.x);
                        maxX = Math.Max(maxX, c.x + c.width);
                        maxY = c.y + c.height;
                    }
                }
            }
            if (axis == Component.HORIZONTAL)
            {
                // Free width left on the current line. Example: content width 100, last item
                // ending at maxX 60, spacingX 4. A component 30 wide fits because 40 >= 34 and
                // goes to x 64. A component 40 wide fails because 40 < 44, so it wraps.
                int delta = view.getContentWidth() - maxX;
                // spacingX is part of this test even when the component would be the first item on
                // its line.
                if (delta >= component.getWidth() + spacingX)
                {
                    // No spacing before the first item of a line. lineStart only equals index when no
                    // earlier visible item started a line, so on an empty view the component goes
                    // to (0, 0).
                    component.setLocation(maxX + (lineStart == index?0:spacingX), y);
                    if (maxY < component.y + component.height)
                    {
                        maxY = component.y + component.height;
                        // Growing the line's height re-fits every visible item from the line's
                        // first item (lineStart) up to this one, so all items on the line share the
                        // new top y and height.
                        for (int i = lineStart; i <= index; i++)
                        {
                            Component c = components[i];
                            if (c.isVisible())
                            {
                                // Gives each item on the line the line's top y and the full line
                                // height maxY - y.
                                updateY(c, y, maxY - y);
                            }
                        }
                    }
                    else
                    {
                        // The line is already tall enough, so only the new item is stretched to
                        // the line's height.
                        updateY(component, y, maxY - y);
                    }
                }
                else
                {
                    // Wrap: the new row starts at x 0, spacingY below maxY. maxY is the lowest
                    // bottom edge of any earlier visible item, not only of the last row.
                    component.setLocation(0, maxY + spacingY);
                    maxY = component.y + component.height;
                }
            }
            else
            {
                // Free height left in the current column. For example, content height 80 with maxY
                // 50 and spacingY 5 leaves room for a component up to 25 high.
                int delta = view.getContentHeight() - maxY;
                if (delta >= component.getHeight() + spacingY)
                {
                    // The first item of a column sits at its top with no leading spacingY. Later
                    // items stack below the last item's bottom edge.
                    component.setLocation(x, maxY + (lineStart == index ? 0 : spacingY));
                    if (maxX < component.x + component.width)
                    {
                        maxX = component.x + component.width;
                        // Same re-fit as the row case, but it widens every visible item in the
                        // column to the new right edge maxX.
                        for (int i = lineStart; i <= index; i++)
                        {
                            Component c = components[i];
                            if (c.isVisible())
                            {
                                updateX(c, x, maxX - x);
                            }
                        }
                    }
                    else
                    {
                        updateX(component, x, maxX - x);
                    }
                }
                else
                {
                    // Wrap to a new column at y 0, spacingX to the right of the widest right edge
                    // seen so far.
                    component.setLocation(maxX + spacingX, 0);
                    x = component.x;
                    maxX = component.x + component.width;
                }
            }
        }
        /// <summary>
        /// Moves focus between wrapped lines. Returns CONSUMED when focus moved; otherwise it returns
        /// keyCode unchanged so the caller can handle the key. Keys along the layout axis just step
        /// to the previous or next item.
        /// </summary>
        protected static int onKeyPressed(View view, int keyCode, int axis)
        {
            // index stays -1 unless a target in the adjacent line is found. Leaving it at -1 means
            // the key is returned unconsumed.
            int index = -1;
            int idx = view.getCurrentIndex();
            bool last = false;
            // pos counts the visible items between the focused item and the start of its line,
            // which is its offset within that line.
            int pos = 0;
            int retval = keyCode;
            switch (keyCode)
            {
                case KeyConstants.VK_LEFT:
                    if (axis == Component.HORIZONTAL)
                    {
                        if (Layout.moveFocusToPrev(view))
                        {
                            retval = KeyConstants.CONSUMED;
                        }
                    }
                    else
                    {
                        // Walks back from the focused item. Example with columns 0-2 and 3-5 and
                        // focus 4: i=4 gives pos 1, i=3 starts the line and sets last, and i=0 is
                        // the previous line's start, so the target is 0+1 = item 1. If no earlier
                        // line start exists, index stays -1.
                        for (int i = idx; i >= 0; i--)
                        {
                            Component c = view.subviews[i];
                            if (c.isVisible())
                            {
                                if (c.getY() == 0)
                                {
                                    if (last)
                                    {
                                        // Clamped to idx - 1 so the target never lands at or after
                                        // the focused item.
                                        index = Math.Min(idx - 1, i + pos);
                                        break;
                                    }
                                    last = true;
                                }
                                if (!last)
                                {
                                    pos++;
                                }
                            }
                        }
                        if (index != -1 && view.setFocusTo(index))
                        {
                            retval = KeyConstants.CONSUMED;
                        }
                    }
                    break;
                case KeyConstants.VK_RIGHT:
                    if (axis == Component.HORIZONTAL)
                    {
                        if (Layout.moveFocusToNext(view))
                        {
                            retval = KeyConstants.CONSUMED;
                        }
                    }
                    else
                    {
                        // Walks forward from the first subview, resetting pos at each line start
                        // until the focused item is reached. Example with columns 0-2, 3-5 and 6-7
                        // and focus 4: pos is 1, and at i=6 the target is min(7, 6+1) = 7.
                        for (int i = 0; i < view.subviews.Count; i++)
                        {
                            Component c = view.subviews[i];
                            if (c.isVisible())
                            {
                                if (c.getY() == 0)
                                {
                                    if (last)
                                    {
                                        // Clamped to the last subview. When focus is in the final
                                        // line no later line start is met, so index stays -1.
                                        index = Math.Min(view.subviews.Count - 1, i + pos);
                                        break;
                                    }
                                    pos = 0;
                                }
                                // Tested after the line-start check, so a focused item that begins
                                // its line keeps pos 0 and is not itself counted.
                                if (i == idx)
                                {
                                    last = true;
                                }
                                if (!last)
                                {
                                    pos++;
                                }
                            }
                        }
                        if (index != -1 && view.setFocusTo(index))
                        {
                            retval = KeyConstants.CONSUMED;
                        }
                    }
                    break;
                case KeyConstants.VK_UP:
                    if (axis == Component.VERTICAL)
                    {
                        if (Layout.moveFocusToPrev(view))
                        {
                            retval = KeyConstants.CONSUMED;
                        }
                    }
                    else
                    {
                        // Same backward scan as VK_LEFT on a vertical layout, except that x == 0
                        // marks the start of each row and the target is the same offset in the row
                        // above.
                        for (int i = idx; i >= 0; i--)
                        {
                            Component c = view.subviews[i];
                            if (c.isVisible())
                            {
                                if (c.getX() == 0)
                                {
                                    if (last)
                                    {
                                        index = Math.Min(idx - 1, i + pos);
                                        break;
                                    }
                                    last = true;
                                }
                                if (!last)
                                {
                                    pos++;
                                }
                            }
                        }
                        if (index != -1 && view.setFocusTo(index))
                        {
                            retval = KeyConstants.CONSUMED;
                        }
                    }
                    break;
                case KeyConstants.VK_DOWN:
                    if (axis == Component.VERTICAL)
                    {
                        if (Layout.moveFocusToNext(view))
                        {
                            retval = KeyConstants.CONSUMED;
                        }
                    }
                    else
                    {
                        // Forward scan mirroring VK_RIGHT on a vertical layout. Rows start where x
                        // == 0, and the target is the same offset in the row below, clamped to the
                        // last subview.
                        for (int i = 0; i < view.subviews.Count; i++)
                        {
                            Component c = view.subviews[i];
                            if (c.isVisible())
                            {
                                if (c.getX() == 0)
                                {
                                    if (last)
                                    {
                                        index = Math.Min(view.subviews.Count - 1, i + pos);
                                        break;
                                    }
                                    pos = 0;
                                }
                                if (i == idx)
                                {
                                    last = true;
                                }
                                if (!last)
                                {
                                    pos++;
                                }
                            }
                        }
                        if (index != -1 && view.setFocusTo(index))
                        {
                            retval = KeyConstants.CONSUMED;
                        }
                    }
                    break;
            }
            // Either CONSUMED or the original keyCode. An unhandled key, or a failed setFocusTo,
            // passes through unchanged.
            return retval;
        }
    }
}
