/*
 * Shows a centred animated icon, either as a buffering overlay or as a loading screen with an
 * optional message. For video, the buffering icon is placed against the video area, otherwise
 * below one line of text. The loading screen keeps a thread, which can be replaced later through
 * setAction. The clear key, or a tap near the animation centre, cancels that thread and hides the
 * loading view. Each frame marks the view invalid.
 */
using System;
using System.Threading;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    public class ViewLoading : AppView
    {
        public readonly static int ANIM_VCENTER       = App.IS_BIG_SCREEN ? 240 : 180;
        /// <summary>
        /// The text sits 36 pixels above the animation centre: at 204 on big screens (240 − 36),
        /// otherwise at 144.
        /// </summary>
        public readonly static int TEXT_VCENTER       = ANIM_VCENTER - 36;

        private String message;
        private Thread action;

        public ViewLoading(bool isVideo) : base(TYPE_BUFFERING)
        {
            ContentIcon icon = new ContentIcon(true);
            if (isVideo) {
                // Centres the icon in the video area: half the video height minus half the icon
                // height, below the title bar.
                icon.setY(TitleBar.HEIGHT + (App.VIDEO_HEIGHT >> 1) - (ContentIcon.HEIGHT >> 1));
            } else {
                icon.setY(TitleBar.HEIGHT + App.fontDefaultNormal.getHeight() + ContentInfo.SPACING_Y);
            }
            addSubview(icon, Component.HCENTER);
        }

        /// <summary>
        /// If the message is null, nothing is drawn, and if the action is null, clear only hides
        /// the view.
        /// </summary>
        public ViewLoading(String message, Thread action) : base(TYPE_LOADING)
        {
            this.action = action;
            this.message = message;
            ContentIcon icon = new ContentIcon(true);
            icon.setY(ANIM_VCENTER - (ContentIcon.HEIGHT >> 1));
            addSubview(icon, Component.HCENTER);
        }

        public override int onKeyPressed(int keyCode)
        {
            // VK_CLEAR cancels the pending action, if one was given, before the overlay is hidden.
            if (keyCode == KeyConstants.VK_CLEAR) {
                if (action != null) App.userAgent.cancelAction(action);
                App.hideLoading();
            }
            return KeyConstants.CONSUMED;
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            base.onPaint(g);
            if (message != null) {
                g.setColor(App.WHITE);
                g.setFont(App.fontDefaultBig);
                g.drawString(message, width >> 1, TEXT_VCENTER, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
            }
        }

        public override void onNextFrame()
        {
            base.onNextFrame();
            setValid(false);
        }

        public Thread getAction()
        {
            return action;
        }

        public void setAction(Thread action)
        {
            this.action = action;
        }

        public override bool onPointerReleased(int px, int py)
        {
            // Squared distance from the point (width/2, ANIM_VCENTER), so no square root is
            // needed. A tap 6 px right and 7 px down gives 36 + 49 = 85 < 100 and cancels. A tap
            // at 8 and 7 gives 113 and goes to the base handling.
            int d = (px - (width >> 1)) * (px - (width >> 1))
                +   (py - ANIM_VCENTER  ) * (py - ANIM_VCENTER  );
            if (d < 10 * 10) {
                onKeyPressed(KeyConstants.VK_CLEAR);
                return true;
            }
            return base.onPointerReleased(px, py);
        }
    }
}
