/*
 * Base for screens built from a JSON object; it tracks which leaf component holds focus and keeps
 * the soft keys and section arrows in step with it. Key, pointer and focus events all end in
 * updateFocus. updateFocus compares the active leaf with the cached one, repaints both, and
 * enables the navigate bar only outside the search bar and only once loading has succeeded. onData
 * and setDirty only set flags, and the matching repaint happens in onNextFrame after the base
 * frame handler has marked the view valid. Left and right cycle through three sections, and an
 * unhandled clear goes back unless the view is a root.
 */
using org.json.me;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.toolkit.util;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    public class AppDataView : AppView
    {
        /// <summary>
        /// Loaded once when the class initialises and shared by every instance; onPaint draws these
        /// over the navigate bar.
        /// </summary>
        public static PNGImage arrowLeft = PRIVOLIXApplication.loadIImage("/images/nav_l_arrow.png");
        public static PNGImage arrowRight = PRIVOLIXApplication.loadIImage("/images/nav_r_arrow.png");

        /// <summary>
        /// The JSON this view was built from; subclasses pass it back to onData to rebuild, as
        /// ViewMedia does on page changes.
        /// </summary>
        protected internal JSONObject viewData;

        /// <summary>
        /// newData and dirty are read and cleared by onNextFrame: newData only invalidates the
        /// view, while dirty also reruns update.
        /// </summary>
        private bool newData = false;
        private bool dirty = false;

        /// <summary>
        /// Last leaf seen by updateFocus, kept so that a change can be detected and the former leaf
        /// repainted.
        /// </summary>
        private Component currentFocusable = null;

        /// <summary>
        /// When true, an unhandled clear key does not go back; ViewMedia also uses it to choose
        /// Exit over Back.
        /// </summary>
        protected bool isRoot = false;

        protected ShadowScrollView ssvContents;

        public AppDataView(JSONObject content) : this(content, TYPE_NORMAL)
        {
        }

        public AppDataView(JSONObject content, int viewType) : base(viewType)
        {
            viewData = content;
        }

        public virtual JSONObject getCurrentData()
        {
            // Null unless the focused leaf is a ContentListItem.
            JSONObject jo = null;
            if (currentFocusable != null && currentFocusable is ContentListItem) {
                jo = ((ContentListItem)currentFocusable).getActionData();
            }
            return jo;
        }

        public override void setFocused(bool focused)
        {
            base.setFocused(focused);
            if (focused) {
                updateFocus();
            }
        }

        public void updateFocus()
        {
            Component cm = getActiveLeafComponent();

            // Soft keys and the navigate bar are redone only on a real change of leaf, so repeated
            // calls do nothing.
            if (cm != currentFocusable) {

                // switching focus
                if (cm != null) {
                    cm.setValid(false);
                }
                if (currentFocusable != null) {
                    currentFocusable.setValid(false);    // repaint former focused
                }
                currentFocusable = cm;

                if (currentFocusable != null) {
                    // check for search bar focus
                    if (currentFocusable is SearchBar) {
                        // Back and Help are set only when the search bar is also the last
                        // focusable leaf; otherwise the soft keys stay as they were.
                        Component last = getLastFocusableLeaf();
                        if(last != null && last is SearchBar){
                            menuBar.setSoftKeyLeft(App.BUTTON_BACK);
                            menuBar.setSoftKeyRight(App.MENU_OPTION_HELP);
                        }

                        if (navigateBar != null) {
                            navigateBar.setEnabled(false);
                        }
                    } else {
                        if (navigateBar != null) {
                            // Arrows stay off until the catalogue has loaded; onKeyPressed and
                            // onPaint both check isEnabled.
                            navigateBar.setEnabled(App.getState() == App.STATE_LOAD_SUCCESS);
                        }
                    }
                }
            }
        }

        public bool isDirty()
        {
            return dirty;
        }

        public void setDirty(bool dirty)
        {
            this.dirty = dirty;
        }

        public virtual void onData(JSONObject jo)
        {
            // refresh in next paint
            newData = true;
            update();
        }

        public override int onKeyPressed(int keyCode)
        {
            bool reposition = keyCode == KeyConstants.VK_DOWN || keyCode == KeyConstants.VK_UP;

            switch (keyCode)
            {
                case KeyConstants.VK_LEFT:
                    // Only while the section arrows are active: not on the search bar, nor
                    // before the catalogue is loaded.
                    if (navigateBar != null && navigateBar.isEnabled()) {
                        // Adding 2 modulo 3 steps back one section with wraparound: index 0
                        // becomes 2, 1 becomes 0 and 2 becomes 1.
                        App.setSectionIndex((App.getSectionIndex() + 2)
                            % 3);
                        keyCode = KeyConstants.CONSUMED;
                    }
                    break;
                case KeyConstants.VK_RIGHT:
                    if (navigateBar != null && navigateBar.isEnabled()) {
                        // Steps forward with wraparound, so index 2 becomes 0.
                        App.setSectionIndex((App.getSectionIndex() + 1)
                            % 3);
                            keyCode = KeyConstants.CONSUMED;
                    }
                    break;

                case KeyConstants.VK_SOFT2:
                    // The key is not marked consumed here, so it still reaches the base handler;
                    // AppView then consumes it because a menu bar exists.
                    if (menuBar.getSoftKeyRight() == App.MENU_OPTION_HELP) {
                        App.showDialog(new ViewHelp());
                    }
                    break;
            }

            // AppView returns at once for a consumed code, so a section switch never also reaches
            // View; up and down are moved by the base, so updateFocus must come after.
            keyCode = base.onKeyPressed(keyCode);

            // check if the focus active component needs to be changed
            if (reposition) {
                updateFocus();
            }

            switch (keyCode)
            {
                case KeyConstants.VK_CLEAR:
                    // Only reached when no base handler consumed the clear key.
                    if (!isRoot) {
                        App.goBack();
                        keyCode = KeyConstants.CONSUMED;
                    }
                    break;
            }

            return keyCode;
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            base.onPaint(g);
            if (App.getState() == App.STATE_LOAD_SUCCESS
                && navigateBar != null && navigateBar.isEnabled()) {
                // The arrow centres sit at one third and two thirds of the bar width, vertically
                // centred; for a bar at x 0 and width 240 they land at 80 and 160.
                int x = navigateBar.getX();
                int y = navigateBar.getY();
                int w = navigateBar.getWidth();
                int h = navigateBar.getHeight();

                // paint navigation arrows
                g.drawImage(arrowLeft, x + (w / 3), y + (h >> 1), PRIVOLIXGraphics.VCENTER | PRIVOLIXGraphics.HCENTER);
                g.drawImage(arrowRight, x + (w / 3 * 2), y + (h >> 1), PRIVOLIXGraphics.VCENTER | PRIVOLIXGraphics.HCENTER);
            }
        }

        public override void onNextFrame() {
            base.onNextFrame();

            // Checked after base.onNextFrame, which marks the view valid, so the invalidation here
            // survives to the next paint. newData wins when both flags are set, and dirty then
            // waits one more frame.
            if (newData) {
                newData = false;
                setValid(false);
            } else if (dirty) {
                dirty = false;
                update();   // force update instead of trying to intersect
                setValid(false);
            }
        }

        public override bool onPointerReleased(int px, int py)
        {
            // Syncs the cached focus before the base release handling runs.
            updateFocus();
            return base.onPointerReleased(px, py);
        }
    }
}
