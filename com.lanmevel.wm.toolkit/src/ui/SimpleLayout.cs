using System.Collections.Generic;

namespace com.lanmevel.wm.toolkit.ui
{
    /// <summary>
    /// SimpleLayout is a concrete implementation of Layout. <br/>
    /// SimpleLayout layout Component horizontally or vertically according to the specified spacing and axis.<br/>
    /// SimpleLayout.update should be called by View automatically if the layout is assigned to the target View by setLayout.
    /// </summary>

    /// <version>1.0</version>
    public class SimpleLayout : Layout
    {

        /// <summary>
        /// SimpleLayout constructor with no arguments
        /// </summary>
        /// <seealso cref="#Layout(int,int,int)"/>
        public SimpleLayout()
            : base(Component.VERTICAL, 0, 0)
        {
        }

        /// <summary>
        /// SimpleLayout constructor with arguments axis and spacing
        /// </summary>
        /// <param name="axis">axis can have value Component.HORIZONTAL or Component.VERTICAL</param>
        /// <param name="spacing">spacing spacing two directions</param>
        public SimpleLayout(int axis, int spacing)
            : base(axis, spacing, spacing)
        {
        }

        /// <summary>
        /// If axis is Component.HORIZONTAL, the component will be layed out horizonatlly.
        /// If axis is Component.VERTICAL, the component will be layed out vertically.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="c"></param>
        /// <seealso cref="Layout#update(com.lanmevel.wm.toolkit.ui.View)" />
        protected internal override void update(View view, Component c)
        {
            update(view, c, this.axis, this.spacingX, this.spacingY);
        }

        protected internal override int onKeyPressed(View view, int keyCode)
        {
            return onKeyPressed(view, keyCode, axis);
        }

        protected static void update(View view, Component component, int axis, int spacingX, int spacingY)
        {
            List<Component> subviews = view.getSubviews();
            // Decides whether this component is the first visible subview: if a visible sibling
            // comes before it, it is placed after the extent built so far.
            bool needSpacing = true;
            int n = 0;
            for (n = 0; n < subviews.Count; n++)
            {
                Component c = subviews[n];
                // A component that is not yet in the list leaves needSpacing true after the loop
                // and is placed at 0.
                if (c.isVisible() && component != c)
                {
                    needSpacing = false;
                    break;
                }
                if (component == c)
                {
                    needSpacing = true;
                    break;
                }
            }

            if (axis == Component.HORIZONTAL)
            {
                // Relies on Layout.update growing actualWidth child by child in list order, so the
                // extent minus the margins is the right edge of the previous children. Example:
                // margins 2+2, actual width 54, spacing 4 gives x = 54.
                component.setX(needSpacing ? 0 : view.getActualWidth() - view.getMarginLeft() - view.getMarginRight() + spacingX);
                // Only the cross axis follows the alignment; the main-axis position is always set
                // here.
                updateY(view, component);
            }
            else
            {
                // Same as the horizontal case, stacking below the previous children by spacingY.
                component.setY(needSpacing ? 0 : view.getActualHeight() - view.getMarginTop() - view.getMarginBottom() + spacingY);
                updateX(view, component);
            }
        }

        protected static int onKeyPressed(View view, int keyCode, int axis)
        {
            int result = keyCode;
            // Only the arrows along the layout axis move focus; cross-axis arrows are returned
            // untouched so a parent can handle them.
            switch (keyCode)
            {

                case KeyConstants.VK_LEFT:
                    if (axis == Component.HORIZONTAL)
                    {
                        if (moveFocusToPrev(view))
                        {
                            result = KeyConstants.CONSUMED;
                        }
                    }
                    break;

                case KeyConstants.VK_UP:
                    if (axis == Component.VERTICAL)
                    {
                        if (moveFocusToPrev(view))
                        {
                            result = KeyConstants.CONSUMED;
                        }
                    }
                    break;

                case KeyConstants.VK_RIGHT:
                    if (axis == Component.HORIZONTAL)
                    {
                        if (moveFocusToNext(view))
                        {
                            result = KeyConstants.CONSUMED;
                        }
                    }
                    break;

                case KeyConstants.VK_DOWN:
                    if (axis == Component.VERTICAL)
                    {
                        if (moveFocusToNext(view))
                        {
                            result = KeyConstants.CONSUMED;
                        }
                    }
                    break;
            }
            return result;
        }
    }
}
