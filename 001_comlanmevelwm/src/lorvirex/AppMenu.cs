using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    public class AppMenu : AppView
    {
        private static int keyRepeatCounter;

        /// <summary>
        /// Passing -1 for both leaves out the now-playing and full-screen entries.
        /// </summary>
        public AppMenu() : this(-1, -1)
        {
        }

        public AppMenu(int nowPlaying, int fullScreen) : base(1)
        {
            titleBar = new TitleBar(App.getString(15), width);

            View viewMenu = new View(0, TitleBar.HEIGHT + 1, width, height - TitleBar.HEIGHT - MenuBar.HEIGHT - 1);
            viewMenu.setLayout(new SimpleLayout());

            if (nowPlaying != -1) {
                viewMenu.addSubview(new MenuItem(width, 53));
            }
            if (fullScreen != -1) {
                viewMenu.addSubview(new MenuItem(width, 54));
            }
            if (App.getState() > 0) {
                viewMenu.addSubview(new MenuItem(width, 125, App.getString(12)));
            }
            // With state 0 the list starts at entry 60 rather than 55, so entries 55 to 59 appear
            // only when the state is above zero.
            for (int i = App.getState() == 0 ? 60 : 55; i <= 62; i++) {
                viewMenu.addSubview(new MenuItem(width, i));
            }

            menuBar = new MenuBar(width, 16, -1);

            addSubview(titleBar, Component.TOP);
            addSubview(viewMenu);
            addSubview(menuBar, Component.BOTTOM);
        }

        public override int onKeyPressed(int keyCode)
        {
            switch (keyCode) {
            case -10006:
            case -10005:
                setValid(false);
                Component comp       = getActiveLeafComponent();
                Component firstFocus = getFirstFocusableLeaf();
                Component lastFocus  = getLastFocusableLeaf();
                // Moving up from the first entry or down from the last wraps to the other end;
                // every other move goes to the base view.
                if (keyCode == -10005 && comp == firstFocus) {
                    setFocusTo(lastFocus);
                } else if (keyCode == -10006 && comp == lastFocus) {
                    setFocusTo(firstFocus);
                } else {
                    base.onKeyPressed(keyCode);
                }
                break;
            case 8:
            case 112:
                App.hideMenu();
                break;
            case 13:
                // Enter is first passed to the focused entry so it can act, and only then is the
                // menu closed.
                base.onKeyPressed(keyCode);
                App.hideMenu();
                break;
            }
            return -9999;
        }

        public override void onNextFrame()
        {
            base.onNextFrame();

            int keyCode = PRIVOLIXApplication.canvas.getHoldingKeyCode();
            if (keyCode == -10005 || keyCode == -10006) {
                keyRepeatCounter++;
                // The first repeat fires on the sixth held frame and then on every second frame,
                // so 6, 8, 10 and so on.
                if ((keyRepeatCounter > 6 &&  (keyRepeatCounter - 6) % 2 == 0) ||
                    (keyRepeatCounter == 6)) {
                    onKeyPressed(keyCode);
                }
                setValid(false);
            } else {
                // Any frame without up or down held resets the count, so a new press waits the
                // full delay again.
                keyRepeatCounter = 0;
            }
        }
    }
}
