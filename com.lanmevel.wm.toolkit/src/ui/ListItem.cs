/*
 * Provides the abstract base for a focusable list row that wraps one arbitrary item object and
 * reports selection to a single listener. The fire key and direct calls to onKeySelectPressed both
 * lead to the listener's onSelected callback. The selected flag is separate and changes only
 * through setSelected.
 */
using System;

namespace com.lanmevel.wm.toolkit.ui
{
    public abstract class ListItem : View, Focusable
    {
        private EventListener eventListener;
        private bool selected;
        protected Object item;

        public ListItem(Object item, int width, int height)
            : base(0, 0, width, height)
        {
            this.item = item;
            // Clipping is turned on so View.onPaint clips the row's painting to its own bounds.
            base.setClip(true);
        }

        public Object getItem()
        {
            return this.item;
        }

        public void setItem(Object item)
        {
            this.item = item;
        }

        public bool isSelected()
        {
            return this.selected;
        }

        public void setSelected(bool selected)
        {
            this.selected = selected;
        }

        protected internal override bool isFocusable()
        {
            return (this != null) && (this.enabled) && (this.visible);
        }

        public override bool canBeFocused()
        {
            // A row only partly scrolled into the parent's viewport can't take focus; it must be
            // enabled, visible and fully visible.
            return this.isFocusable() && this.getVisibleState() == Component.FULLY_VISIBLE;
        }

        public override int onKeyPressed(int keyCode)
        {
            int newKeyCode = keyCode;
            switch (keyCode)
            {
                // The select key fires onSelected once here and is replaced with CONSUMED. This stops
                // View.onKeyPressed from firing the selection a second time.
                case KeyConstants.VK_FIRE: this.onKeySelectPressed(); newKeyCode = KeyConstants.CONSUMED; break;
                default: break;
            }
            return base.onKeyPressed(newKeyCode);
        }

        /// <summary>
        /// Reached from onKeyPressed and from View.onKeyPressed's Focusable branch; with no
        /// listener set the press is dropped.
        /// </summary>
        public void onKeySelectPressed()
        {
            if (this.eventListener != null)
            {
                this.eventListener.onSelected(this);
            }
        }

        public EventListener getEventListener()
        {
            return this.eventListener;
        }

        public void setEventListener(EventListener eventListener)
        {
            this.eventListener = eventListener;
        }
    }
}
