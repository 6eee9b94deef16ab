/*
 * Shows an options dialog with a title bar, a list of menu items and a back-button menu bar. The
 * items it offers depend on the constructor flags and on whether the app is offline. Up and down
 * keys move focus and wrap around at the ends of the list. The soft key, clear key and fire key
 * close the menu, and fire first passes the key to the base view. While up or down is held, each
 * frame counts up a shared counter and replays the key press at a fixed rate.
 */
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    public class AppMenu : AppView
    {
        /// <summary>
        /// Static, so all menus share one counter; it returns to zero in any frame where up or down
        /// is not held.
        /// </summary>
        private static int keyRepeatCounter;

        /// <summary>
        /// Passing -1 for both leaves out the now-playing and full-screen entries.
        /// </summary>
        public AppMenu() : this(-1, -1)
        {
        }

        /// <summary>
        /// The two ints only act as flags: any value other than -1 adds the matching entry, and the
        /// values are not used beyond that.
        /// </summary>
        public AppMenu(int nowPlaying, int fullScreen) : base(TYPE_DIALOG)
        {
            titleBar = new TitleBar(App.getString(App.BUTTON_OPTION), width);

            // The list starts one pixel below the title bar and fills the height left between the
            // title bar and the menu bar.
            View viewMenu = new View(0, TitleBar.HEIGHT + 1, width, height - TitleBar.HEIGHT - MenuBar.HEIGHT - 1);
            viewMenu.setLayout(new SimpleLayout());

            if (nowPlaying != -1) {
                viewMenu.addSubview(new MenuItem(width, App.MENU_OPTION_NOW_PLAYING));
            }
            if (fullScreen != -1) {
                viewMenu.addSubview(new MenuItem(width, App.MENU_OPTION_FULL_SCREEN));
            }
            if (App.getState() > App.STATE_OFFLINE) {
                viewMenu.addSubview(new MenuItem(width, App.ACTION_OPEN_FAVES, App.getString(App.BUTTON_FAVES)));
            }
            // Offline, the list starts at MENU_OPTION_HELP rather than MENU_OPTION_CLIPS, so the
            // entries before help appear only when the app is not offline.
            for (int i = App.getState() == App.STATE_OFFLINE ? App.MENU_OPTION_HELP : App.MENU_OPTION_CLIPS; i <= App.MENU_OPTION_EXIT; i++) {
                viewMenu.addSubview(new MenuItem(width, i));
            }

            menuBar = new MenuBar(width, App.BUTTON_BACK, App.ACTION_NONE);

            addSubview(titleBar, Component.TOP);
            addSubview(viewMenu);
            addSubview(menuBar, Component.BOTTOM);
        }

        public override int onKeyPressed(int keyCode)
        {
            switch (keyCode) {
            case KeyConstants.VK_DOWN:
            case KeyConstants.VK_UP:
                setValid(false);
                Component comp       = getActiveLeafComponent();
                Component firstFocus = getFirstFocusableLeaf();
                Component lastFocus  = getLastFocusableLeaf();
                // Wraps focus around: up on the first item goes to the last, and down on the last
                // goes to the first. Any other move goes to the base handling.
                if (keyCode == KeyConstants.VK_UP && comp == firstFocus) {
                    setFocusTo(lastFocus);
                } else if (keyCode == KeyConstants.VK_DOWN && comp == lastFocus) {
                    setFocusTo(firstFocus);
                } else {
                    base.onKeyPressed(keyCode);
                }
                break;
            case KeyConstants.VK_CLEAR:
            case KeyConstants.VK_SOFT1:
                App.hideMenu();
                break;
            // The base view acts on the fire key before the menu is hidden.
            case KeyConstants.VK_FIRE:
                base.onKeyPressed(keyCode);
                App.hideMenu();
                break;
            }
            // Every key is reported as consumed, including ones not listed above.
            return KeyConstants.CONSUMED;
        }

        public override void onNextFrame()
        {
            base.onNextFrame();

            int keyCode = PRIVOLIXApplication.canvas.getHoldingKeyCode();
            if (keyCode == KeyConstants.VK_UP || keyCode == KeyConstants.VK_DOWN) {
                keyRepeatCounter++;
                // The first repeat fires on held frame keyRepeatInitail and then every
                // keyRepeatInterval frames, so 6, 8, 10 and so on.
                if ((keyRepeatCounter > keyRepeatInitail &&  (keyRepeatCounter - keyRepeatInitail) % keyRepeatInterval == 0) ||
                    (keyRepeatCounter == keyRepeatInitail)) {
                    // The repeat goes through onKeyPressed, so a held key wraps around at the ends
                    // just like a single press.
                    onKeyPressed(keyCode);
                }
                setValid(false);
            } else {
                keyRepeatCounter = 0;
            }
        }
    }
}
