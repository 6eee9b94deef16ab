/*
 * Splash screen with a ContentIcon centred on ViewLoading's animation line. Above it sits either a
 * message text or, without one, a logo chosen by locale. onNextFrame invalidates the view every
 * frame so it is repainted continuously.
 */
using com.lanmevel.wm.component;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.lorvirex
{
    public class ViewSplash : AppView
    {
        /// <summary>
        /// Locales starting with "fr" get the French logo; all others get the English one.
        /// </summary>
        public static readonly PNGImage splashLogo = PRIVOLIXApplication.loadIImage("/images/splash_logo_" + (App.LOCALE.StartsWith("fr") ? "fr" : "en") + ".png");
        public static readonly int LOGO_VCENTER = ViewLoading.TEXT_VCENTER - (splashLogo.getHeight() >> 1);
        /// <summary>
        /// The message ends one big-font line above the top of the icon.
        /// </summary>
        public static readonly int TEXT_BOTTOM = ViewLoading.ANIM_VCENTER - (ContentIcon.HEIGHT >> 1) - App.fontDefaultBig.getHeight();
        private TextView tvMessage;

        public ViewSplash() : this(null)
        {
        }

        public ViewSplash(string message) : base(TYPE_SPLASH)
        {
            if (message != null)
            {
                tvMessage = new TextView(message, App.fontDefaultNormal, AppDialog.dialogContentWidth, Component.HCENTER);
                // Placed so the message's bottom sits at TEXT_BOTTOM whatever its line count.
                tvMessage.setY(TEXT_BOTTOM - tvMessage.getHeight());
                tvMessage.setFgColor(App.WHITE);
                this.addSubview(tvMessage, Component.HCENTER);
            }
            var icon = new ContentIcon(true);
            icon.setY(ViewLoading.ANIM_VCENTER - (ContentIcon.HEIGHT >> 1));
            addSubview(icon, HCENTER);
        }

        public override void onPaint(PRIVOLIXGraphics g)
        {
            base.onPaint(g);
            if (tvMessage == null)
            {
                g.drawImage(splashLogo, width >> 1, LOGO_VCENTER, PRIVOLIXGraphics.VCENTER | PRIVOLIXGraphics.HCENTER);
            }
        }

        public override void onNextFrame()
        {
            base.onNextFrame();
            setValid(false);
        }
    }
}
