/*
 * Shows the toolkit UI in a maximized form that holds four View layers, painted into an offscreen
 * PRIVOLIXGraphics. Key and pointer events go to the top visible layers, and the key handlers and
 * dispatched pointer actions end in a forced repaint. TickHandler, when invoked, dispatches a
 * buffered key and leftover pointer actions, repaints at most once per frameInterval and advances
 * each visible layer's frame. Invalid components grow a shared clip rectangle, and painting copies
 * only that rectangle to the screen before emptying it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Full-screen form that owns four stacked layers. It paints every layer into an offscreen
	/// PRIVOLIXGraphics and copies only the accumulated clip rectangle to the screen.
	/// </summary>
	public class PRIVOLIXCanvas : Form
	{
		/// <summary>
		/// Layer indices into views. A higher index is painted later, so it lies on top, and it is
		/// offered keys and pointer input before lower layers.
		/// </summary>
		private const int BACKGROUND = 0;
		private const int CONTENT = 1;
		private const int MENU = 2;
		private const int DIALOG = 3;
		private const int LAYER_COUNT = 4;
		private const int POINTER_NONE = 0;
		private const int POINTER_PRESSED = 1;
		private const int POINTER_DRAGGED = 2;
		private const int POINTER_RELEASED = 3;
		internal PRIVOLIXGraphics g;
		private int width;
		private int height;
		/// <summary>
		/// Dirty rectangle in canvas pixels, grown by addClip. A zero width and a zero height mean
		/// nothing is pending.
		/// </summary>
		private int clipX;
		private int clipY;
		private int clipWidth;
		private int clipHeight;
		/// <summary>
		/// Milliseconds between timed repaints. The default 125 is 1000 / 8, matching
		/// framePerSecond, and the value is shared by every canvas.
		/// </summary>
		internal static int frameInterval = 125;

		private KeyBuffer keyBuffer;
		private int holdingKeyCode = 0;
		private long nextRepaintTickCount = 0;
		private View[] views = new View[LAYER_COUNT];
		private String message = ""; 
		private static int framePerSecond = 8;
		private static bool alwaysRefresh = true;

		/// <summary>
		/// Slot 0 holds the latest press, slot 1 the latest drag and slot 2 the latest release. A
		/// new event of the same kind overwrites its slot until onPointerAction clears it.
		/// </summary>
		private int[] pointerActions = new int[3];
		private int[] pointerXs = new int[3];
		private int[] pointerYs = new int[3];

		public PRIVOLIXCanvas()
		{
			this.SuspendLayout();
			// Sizes the form to the primary screen and creates the offscreen graphics before
			// anything can paint. The clip reset makes the first paint cover the whole screen.
			this.updateGraphics(Screen.PrimaryScreen.Bounds.Size.Width, Screen.PrimaryScreen.Bounds.Size.Height);
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ControlBox = false;
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "PRIVOLIXCanvas";
			this.Text = "LanmeVel Media";

			keyBuffer = new KeyBuffer(64);

			LostFocus += new System.EventHandler(this.OnLostFocus);
			GotFocus += new System.EventHandler(this.OnGotFocus);
			KeyDown += new KeyEventHandler(this.keyDown);
			KeyUp += new KeyEventHandler(this.keyReleased);
			MouseDown += new MouseEventHandler(this.OnMouseDown);
			MouseMove += new MouseEventHandler(this.OnMouseMove);
			MouseUp += new MouseEventHandler(this.OnMouseUp);
			Resize += new System.EventHandler(this.OnResize);
			this.ResumeLayout(false);
		}

		private void updateGraphics(int width, int height)
		{
			this.width = width;
			this.height = height;

			this.Location = new Point(0, 0);
			this.Size = new Size(this.width, this.height);
			this.ClientSize = new Size(this.width, this.height);

			g = new PRIVOLIXGraphics(width, height);

			resetClip();
		}

		private void OnResize(Object sender, EventArgs e)
		{
			// Reallocates only when the primary screen size differs from the cached one. The old
			// buffer is disposed first, and the clip is reset because the new buffer starts blank.
			if (this.width != Screen.PrimaryScreen.Bounds.Size.Width || this.height != Screen.PrimaryScreen.Bounds.Size.Height)
			{
				this.width = Screen.PrimaryScreen.Bounds.Size.Width;
				this.height = Screen.PrimaryScreen.Bounds.Size.Height;
				g.Dispose();
				g = new PRIVOLIXGraphics(width, height);

				PRIVOLIXApplication.application.onSizeChange(width, height);
				resetClip();
			}
		}

		// run when focus is set on the canvas
		private void OnGotFocus(object sender, EventArgs e)
		{
			PRIVOLIXApplication.application.startApp();
			resetClip();
			this.Invalidate();
		}

		// run when focus is removed from canvas
		private void OnLostFocus(object sender, EventArgs e)
		{
		}

		public void dispose()
		{
			g.Dispose();
		}

		internal void TickHandler(object sender, EventArgs e)
		{
			// Input is dispatched before repainting so that its effects are collected into the
			// clip. onNextFrame runs last, after this tick's repaint has gathered the invalid
			// areas.
			int privolixKeyCode = keyBuffer.getKey();
			if (privolixKeyCode != KeyConstants.CONSUMED)
			{
				this.onKeyPressed(privolixKeyCode);
			}
			if (pointerActions[0] != POINTER_NONE || pointerActions[1] != POINTER_NONE || pointerActions[2] != POINTER_NONE)
			{
				onPointerAction();
			}
			tryRepaint();

			onNextFrame();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Every visible layer from beginLayer up is redrawn offscreen, but only the clip
			// rectangle is copied, at the same screen position. The clip is then emptied so the
			// next repaint starts afresh.
			this.onPaint(g);
			e.Graphics.DrawImage(g.getImage(), clipX, clipY, new Rectangle(clipX, clipY, clipWidth, clipHeight), GraphicsUnit.Pixel);
			setClip(0, 0, 0, 0);
		}

		private void onKeyPressed(int privolixKeyCode)
		{
			// Walks from the dialog layer down to content, and the loop never stops early. Each
			// layer receives the code returned by the layer above it, so an upper layer can
			// replace what lower ones see. The background layer at index 0 never gets keys.
			for (int i = LAYER_COUNT - 1; i > 0; i--)
			{
				if (views[i] != null && views[i].isVisible())
				{
					privolixKeyCode = views[i].onKeyPressed(privolixKeyCode);
				}
			}
		}

		private void onPaint(PRIVOLIXGraphics g)
		{
			// Finds the topmost visible layer with its own background color, since it hides
			// everything below. Example: with the dialog hidden and a colored menu visible,
			// beginLayer becomes 2 and the lower two layers are skipped. With no such layer,
			// beginLayer ends at 0.
			int beginLayer = 0;
			for (int i = LAYER_COUNT - 1; i >= 0; i--)
			{
				beginLayer = i;
				if (views[i] != null && views[i].isVisible() && views[i].isBgColorSpecified())
				{
					break;
				}
			}
			for (int i = beginLayer; i < LAYER_COUNT; i++)
			{
				if (views[i] != null && views[i].isVisible())
				{
					// Lets each view paint in its own coordinates; PRIVOLIXFont.drawString adds
					// this offset.
					g.translateX = views[i].getX();
					g.translateY = views[i].getY();
					views[i].onPaint(g);
				}
			}
		}

		private void tryRepaint()
		{
			long time = Environment.TickCount;
			// Compared by their difference, so the deadline is still met after the tick count
			// wraps past int.MaxValue.
			if ((int)(time - nextRepaintTickCount) >= 0)
			{
				repaintClip();
				nextRepaintTickCount = time + frameInterval;
			}
			else
			{
				// The coming frame marks the views valid again: what is invalid now is kept in
				// the clip for the next repaint.
				addClipOfLayers();
			}
		}

		private void forceRepaint()
		{
			// Input handlers call this so their effect shows at once. It also moves the timed
			// deadline a full interval ahead.
			repaintClip();
			nextRepaintTickCount = Environment.TickCount + frameInterval;
		}

		private void repaintClip()
		{
			addClipOfLayers();
			if (clipWidth > 0 && clipHeight > 0)
			{
				this.Invalidate(new Rectangle(clipX, clipY, clipWidth, clipHeight));
			}
		}

		private void addClipOfLayers()
		{
			// Works from the top layer down and stops after the first visible layer with a
			// background color, the same cutoff onPaint uses.
			for (int i = LAYER_COUNT - 1; i >= 0; i--)
			{
				if (views[i] != null && views[i].isVisible())
				{
					addClip(views[i]);
					if (views[i].isBgColorSpecified())
					{
						break;
					}
				}
			}
		}

		private void onNextFrame()
		{
			for (int i = 0; i < LAYER_COUNT; i++)
			{
				if (views[i] != null && views[i].isVisible())
				{
					views[i].onNextFrame();
				}
			}
		}

		public void resetClip()
		{
			this.setClip(0, 0, width, height);
		}

		public void setClip(int clipX, int clipY, int clipWidth, int clipHeight)
		{
			this.clipX = clipX;
			this.clipY = clipY;
			this.clipWidth = clipWidth;
			this.clipHeight = clipHeight;
		}

		public void addClip(int clipX, int clipY, int clipWidth, int clipHeight)
		{
			// An empty clip (both sizes 0) is replaced; otherwise the bounding box of both
			// rectangles is taken. Example: (10,10,20,20) plus (40,5,10,10) gives left 10, top 5,
			// right 50 and bottom 30, so the result is (10,5,40,25).
			if (this.clipWidth == 0 && this.clipHeight == 0)
			{
				this.setClip(clipX, clipY, clipWidth, clipHeight);
			}
			else
			{
				int left = Math.Min(this.clipX, clipX);
				int top = Math.Min(this.clipY, clipY);
				int right = Math.Max(this.clipX + this.clipWidth, clipX + clipWidth);
				int bottom = Math.Max(this.clipY + this.clipHeight, clipY + clipHeight);
				this.setClip(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
			}
		}

		private void addClip(Component component)
		{
			if (clipWidth == width && clipHeight == height)
			{
				return;
			}

			if (component.isVisible())
			{
				// Only an invalid component adds area. An unclipped one adds the larger of its
				// declared and actual size, so content drawn past its bounds is repainted too. A
				// valid View recurses into its subviews instead, so only its invalid descendants
				// grow the clip.
				if (!component.isValid())
				{
					if (component.isClip())
					{
						addClip(component.getRelativeX(), component.getRelativeY(), component.getWidth(), component.getHeight());
					}
					int x = component.getRelativeX();
					int y = component.getRelativeY();
					int width = (component.isClip()) ? component.getWidth() : Math.Max(component.getWidth(), component.getActualWidth());
					int height = (component.isClip()) ? component.getHeight() : Math.Max(component.getHeight(), component.getActualHeight());
					addClip(x, y, width, height);
				}
				else if (component is View)
				{
					View view = (View)component;
					List<Component> subcomponents = view.getSubviews();
					for (int i = 0; i < subcomponents.Count; i++)
					{
						addClip(subcomponents[i]);
					}
				}
			}
		}

		public View getBackground()
		{
			return views[BACKGROUND];
		}

		public void setBackground(View background)
		{
			// Unlike the other layer setters, this only adds the view's area to the clip and
			// leaves its visibility and focus unchanged.
			views[BACKGROUND] = background;
			if (views[BACKGROUND] != null)
			{
				addClip(views[BACKGROUND]);
			}
		}

		public View getContent()
		{
			return views[CONTENT];
		}

		public void setContent(View content)
		{
			// The new view is made visible, has its visible states computed against the full
			// canvas, and takes focus. Passing null just empties the layer. setMenu and setDialog
			// work the same way.
			views[CONTENT] = content;
			if (views[CONTENT] != null)
			{
				addClip(views[CONTENT]);
				views[CONTENT].setVisible(true);
				views[CONTENT].updateVisibleStates(0,0,width,height);
				views[CONTENT].setFocused(true);
			}
		}

		public View getMenu()
		{
			return views[MENU];
		}

		public void setMenu(View menu)
		{
			views[MENU] = menu;
			if (views[MENU] != null)
			{
				addClip(views[MENU]);
				views[MENU].setVisible(true);
				views[MENU].updateVisibleStates(0,0,width,height);
				views[MENU].setFocused(true);
			}
		}

		public View getDialog()
		{
			return views[DIALOG];
		}

		public void setDialog(View dialog)
		{
			views[DIALOG] = dialog;
			if (views[DIALOG] != null)
			{
				addClip(views[DIALOG]);
				views[DIALOG].setVisible(true);
				views[DIALOG].updateVisibleStates(0,0,width,height);
				views[DIALOG].setFocused(true);
			}
		}

		public static int getFramePerSecond()
		{
			return framePerSecond;
		}

		public static void setFramePerSecond(int framePerSecond)
		{
			// Non-positive values are ignored. The interval uses integer division: 8 gives 125 ms,
			// 3 gives 333 ms, and anything above 1000 gives 0, so every tick repaints.
			if (framePerSecond > 0)
			{
				PRIVOLIXCanvas.framePerSecond = framePerSecond;
				PRIVOLIXCanvas.frameInterval = 1000 / framePerSecond;
			}
		}

		public int getHeight()
		{
			return this.height;
		}

		public int getWidth()
		{
			return width;
		}

		// occurs when user press a key.
		protected void keyDown(object sender, KeyEventArgs e)
		{
			// Only the arrow keys are remapped; every other KeyValue passes through unchanged and
			// is dispatched directly.
			int keyCode = e.KeyValue;
			switch (keyCode)
			{
				case (int)Keys.Down:
					keyCode = KeyConstants.VK_DOWN;
					break;
				case (int)Keys.Up:
					keyCode = KeyConstants.VK_UP;
					break;
				case (int)Keys.Left:
					keyCode = KeyConstants.VK_LEFT;
					break;
				case (int)Keys.Right:
					keyCode = KeyConstants.VK_RIGHT;
					break;
			}
			holdingKeyCode = keyCode;
			// A key reaching the canvas means it is in front again: a paused app (a call came in)
			// restarts as on getting the focus back, which on this host it never loses.
			PRIVOLIXApplication.application.startApp();

			onKeyPressed(keyCode);

			forceRepaint();
		}

		// occurs when user press and released a key. 
		// keyCode is the key user pressed
		protected void keyReleased(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F4 || e.KeyCode == Keys.F3)
			{
				PRIVOLIXApplication.application.pauseApp();
			}
			holdingKeyCode = 0;
			forceRepaint();
		}

		public int getHoldingKeyCode()
		{
			return holdingKeyCode;
		}

		public String getMessage()
		{
			return message;
		}

		public void setMessage(String strMessage)
		{
			message = strMessage;
		}

		public int getClipX()
		{
			return clipX;
		}

		public int getClipY()
		{
			return clipY;
		}

		public int getClipWidth()
		{
			return clipWidth;
		}

		public int getClipHeight()
		{
			return clipHeight;
		}

		public static bool isAlwaysRefresh()
		{
			return PRIVOLIXCanvas.alwaysRefresh;
		}

		public static void setAlwaysRefresh(bool alwaysRefresh)
		{
			PRIVOLIXCanvas.alwaysRefresh = alwaysRefresh;
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// Each mouse handler records its event in its own slot and dispatches at once. Slots
			// that are handled are cleared, so TickHandler sees only what was left.
			pointerActions[0] = POINTER_PRESSED;
			pointerXs[0] = e.X;
			pointerYs[0] = e.Y;
			onPointerAction();
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// A stylus moves over the screen only while pressed: a mouse passing over the window
			// with no button down (or a window going away under it) is no drag.
			if (e.Button == MouseButtons.None)
			{
				return;
			}
			pointerActions[1] = POINTER_DRAGGED;
			pointerXs[1] = e.X;
			pointerYs[1] = e.Y;
			onPointerAction();
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			pointerActions[2] = POINTER_RELEASED;
			pointerXs[2] = e.X;
			pointerYs[2] = e.Y;
			onPointerAction();
		}

		protected void onPointerAction()
		{
			if (pointerActions[0] == POINTER_NONE && pointerActions[1] == POINTER_NONE && pointerActions[2] == POINTER_NONE)
			{
				return;
			}

			// Only the topmost visible view among dialog, menu and content receives pointer input.
			// With none, the slots are kept rather than cleared, and TickHandler retries them.
			View view = null;
			if (views[DIALOG] != null && views[DIALOG].isVisible())
			{
				view = views[DIALOG];
			}
			else if (views[MENU] != null && views[MENU].isVisible())
			{
				view = views[MENU];
			}
			else if (views[CONTENT] != null && views[CONTENT].isVisible())
			{
				view = views[CONTENT];
			}

			if (view == null)
			{
				return;
			}
			
			if (pointerActions[0] == POINTER_PRESSED)
			{
				view.onPointerPressed(pointerXs[0] - view.x, pointerYs[0] - view.y);
			}
			pointerActions[0] = POINTER_NONE;

			if (pointerActions[1] == POINTER_DRAGGED)
			{
				view.onPointerDragged(pointerXs[1] - view.x, pointerYs[1] - view.y);
			}
			pointerActions[1] = POINTER_NONE;

			if (pointerActions[2] == POINTER_RELEASED)
			{
				bool result = view.onPointerReleased(pointerXs[2] - view.x, pointerYs[2] - view.y);
				// A release the view does not handle becomes a VK_FIRE press if it lands inside
				// the active leaf component's rectangle, taken from getRelativeX, getRelativeY,
				// width and height.
				if (!result)
				{
					Component leaf = view.getActiveLeafComponent();
					if (leaf != null)
					{
						int left = leaf.getRelativeX();
						int top = leaf.getRelativeY();
						if (pointerXs[2] >= left && pointerXs[2] < left + leaf.width && pointerYs[2] >= top && pointerYs[2] < top + leaf.height)
						{
							view.onKeyPressed(KeyConstants.VK_FIRE);
						}
					}
				}
			}
			pointerActions[2] = POINTER_NONE;

			forceRepaint();
		}
	}

	/// <summary>
	/// Fixed-capacity FIFO ring of key codes. index is the oldest entry and size is the count, so a
	/// write goes to (index + size) mod capacity; for example, capacity 64, index 62 and size 3
	/// give slot 1. A full buffer drops new keys, and an empty one yields CONSUMED.
	/// </summary>
	internal class KeyBuffer
	{
		private int[] buffer;
		private int index;
		private int size;

		internal KeyBuffer(int size)
		{
			buffer = new int[size];
			clear();
		}

		internal void putKey(int keyCode)
		{
			if (size < buffer.Length) {
				int i = (index + size) % buffer.Length;
				buffer[i] = keyCode;
				size++;
			}
		}

		internal int getKey()
		{
			int keyCode = KeyConstants.CONSUMED;
			if (size > 0) {
				int nextIndex = (index + 1) % buffer.Length;
				keyCode = buffer[index];
				index = nextIndex;
				size--;
			}
			return keyCode;
		}

		internal void clear()
		{
			index = 0;
			size = 0;
		}
	}
}
