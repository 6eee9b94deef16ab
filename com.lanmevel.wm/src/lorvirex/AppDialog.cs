/*
 * A modal dialog that stacks an optional title, a content view and up to two buttons in one
 * vertically auto-sized view, centered on screen. Arrow keys are passed on to the base, while
 * digit, soft and clear keys are swallowed. FIRE hides the dialog and notifies the event listener.
 * When duration is positive, onNextFrame counts frames and issues FIRE itself after that many
 * seconds. Every key returns CONSUMED, so nothing behind the dialog receives it.
 */
namespace com.lanmevel.wm.lorvirex
{
	using Component = com.lanmevel.wm.toolkit.ui.Component;
	using FocusableComponent = com.lanmevel.wm.toolkit.ui.FocusableComponent;
	using KeyConstants = com.lanmevel.wm.toolkit.ui.KeyConstants;
	using EventListener = com.lanmevel.wm.toolkit.ui.EventListener;
	using Layout = com.lanmevel.wm.toolkit.ui.Layout;
	using PRIVOLIXApplication = com.lanmevel.wm.toolkit.ui.PRIVOLIXApplication;
	using PRIVOLIXCanvas = com.lanmevel.wm.toolkit.ui.PRIVOLIXCanvas;
	using PRIVOLIXFont = com.lanmevel.wm.toolkit.ui.PRIVOLIXFont;
	using SimpleLayout = com.lanmevel.wm.toolkit.ui.SimpleLayout;
	using TextView = com.lanmevel.wm.toolkit.ui.TextView;
	using View = com.lanmevel.wm.toolkit.ui.View;

	using ActionButton = com.lanmevel.wm.component.ActionButton;

	public class AppDialog : AppView
	{
		public static readonly int dialogX = 0;
		public static readonly int dialogMarginTop = 22;
		public static readonly int dialogMarginBottom = 6;
		public static readonly int dialogMarginLeft = 12;
		public static readonly int dialogMarginRight = 12;
		public static readonly int dialogSpacing = 4;
		public static readonly int dialogContentWidth = App.VIEW_WIDTH - dialogMarginLeft - dialogMarginRight;
		/// <summary>
		/// The content height is what is left of the view after the top margin, one button row, the
		/// spacing and the bottom margin.
		/// </summary>
		public static readonly int dialogContentHeight = App.VIEW_HEIGHT - dialogMarginTop - ActionButton.HEIGHT - dialogSpacing - dialogMarginBottom;

		private View viewDialog;
		private View viewButtons;

		private EventListener eventListener;
		private int duration;
		private int frameCounter;

		public AppDialog(string title, string message) : this(title, message, null, null)
		{
		}

		public AppDialog(string title, string message, FocusableComponent btnLeft) : this(title, message, btnLeft, null)
		{
		}

		/// <summary>
		/// The message is wrapped in a TextView as wide as the content area, with its text centered
		/// horizontally.
		/// </summary>
		public AppDialog(string title, string message, FocusableComponent btnLeft, FocusableComponent btnRight) : this(title, new TextView(message, App.fontDefaultNormal, dialogContentWidth, HCENTER), btnLeft, btnRight)
		{
		}

		public AppDialog(string title, View viewContent, FocusableComponent btnLeft, FocusableComponent btnRight) : base(TYPE_DIALOG)
		{
			setFont(App.fontDefaultNormal);
			setFgColor(App.WHITE);

			//create one view containing all content
			viewDialog = new View(0, 0, App.VIEW_WIDTH, 0);
			viewDialog.setMargins(dialogMarginTop, dialogMarginBottom, dialogMarginLeft, dialogMarginRight);
			viewDialog.setAutoSize(VERTICAL);
			viewDialog.setClip(false);
			viewDialog.setLayout(new SimpleLayout(VERTICAL, dialogSpacing));

			//add title if it exists
			if (title != null && title.Length > 0)
			{
				viewDialog.addSubview(new TextView(title, App.fontDefaultBig, dialogContentWidth, HCENTER), HCENTER);
			}

			//add viewContent
			viewDialog.addSubview(viewContent);

			//add the buttons
			viewButtons = new View();
			viewButtons.setLayout(new SimpleLayout(HORIZONTAL, 6));
			viewButtons.setAutoSize(HORIZONTAL | VERTICAL);
			if (btnLeft != null)
			{
				viewButtons.addSubview(btnLeft);
			}
			if (btnRight != null)
			{
				viewButtons.addSubview(btnRight);
			}
			viewDialog.addSubview(viewButtons, HCENTER);

			//update & position
			viewDialog.update();
			viewDialog.setX(dialogX);
			addSubview(viewDialog, VCENTER);

			// A duration of 0 turns the automatic close off until setDuration sets a positive
			// value.
			duration = 0;
			frameCounter = 0;
			setValid(false);
		}

		public override int onKeyPressed(int keyCode)
		{
			bool processed = false;
			switch (keyCode)
			{
				case KeyConstants.VK_RIGHT:
				case KeyConstants.VK_LEFT:
				case KeyConstants.VK_DOWN:
				case KeyConstants.VK_UP:
					viewDialog.setValid(false);
					// Setting duration to 0 cancels the automatic close once the user navigates
					// while a leaf component is active.
					if (getActiveLeafComponent() != null)
					{
						duration = 0;
					}
					break;
				case KeyConstants.VK_FIRE:
					processed = true;
					break;
				case KeyConstants.VK_CLEAR:
				case KeyConstants.VK_NUM0:
				case KeyConstants.VK_NUM1:
				case KeyConstants.VK_NUM2:
				case KeyConstants.VK_NUM3:
				case KeyConstants.VK_NUM4:
				case KeyConstants.VK_NUM5:
				case KeyConstants.VK_NUM6:
				case KeyConstants.VK_NUM7:
				case KeyConstants.VK_NUM8:
				case KeyConstants.VK_NUM9:
				case KeyConstants.VK_SOFT1:
				case KeyConstants.VK_SOFT2:
					// These keys reach the base as CONSUMED, so they have no effect beyond
					// repainting and cancelling the timer.
					keyCode = KeyConstants.CONSUMED;
					viewDialog.setValid(false);
					if (getActiveLeafComponent() != null)
					{
						duration = 0;
					}
					break;
			}
			// The key, FIRE included, is passed to the base before the dialog hides itself and
			// notifies the listener.
			base.onKeyPressed(keyCode);

			if (processed)
			{
				setVisible(false);
				onSelected(this);

				/**
				 * It is important to reset the clip for Browse View backgrounds
				 * Normally Components reset the clip when they not set valid.
				 * For Browse Views, Dialog is valid, but the background is not drawn.
				 */
				PRIVOLIXApplication.canvas.resetClip();
			}
			return KeyConstants.CONSUMED;
		}

		public override void onNextFrame()
		{
			base.onNextFrame();
			// The close fires after duration times frames-per-second frames: a duration of 3 at 15
			// frames per second fires after 45 frames.
			if (duration > 0 && frameCounter >= duration * PRIVOLIXCanvas.getFramePerSecond())
			{
				onKeyPressed(KeyConstants.VK_FIRE);
				frameCounter = 0;
			}
			frameCounter++;
			// Marking the dialog invalid every frame keeps it repainting.
			setValid(false);
		}

		public virtual void onSelected(Component v)
		{
			if (eventListener != null)
			{
				eventListener.onSelected(v);
			}
		}

		public virtual EventListener getEventListener()
		{
			return eventListener;
		}

		public virtual void setEventListener(EventListener eventListener)
		{
			this.eventListener = eventListener;
		}

		public virtual int getDuration()
		{
			return duration;
		}

		public virtual void setDuration(int duration)
		{
			this.duration = duration;
			// Resetting frameCounter makes the new duration count from this moment.
			frameCounter = 0;
		}
	}
}
