/*
 * A base for focusable components that carry an integer action code and an optional data object.
 * Selecting the item forwards both to the application's action handler, and each frame marks the
 * item valid after the base frame step.
 */
namespace com.lanmevel.wm.component
{

	using org.json.me;

	using Component = com.lanmevel.wm.toolkit.ui.Component;
	using FocusableComponent = com.lanmevel.wm.toolkit.ui.FocusableComponent;
	using PRIVOLIXFont = com.lanmevel.wm.toolkit.ui.PRIVOLIXFont;
	using PRIVOLIXGraphics = com.lanmevel.wm.toolkit.ui.PRIVOLIXGraphics;

	using App = com.lanmevel.wm.lorvirex.App;

	public abstract class ActionItem : FocusableComponent
	{

		protected internal int action;
		protected internal object actionData;

		public ActionItem(int width, int height) : this(width, height, App.ACTION_NONE, null)
		{
		}

		public ActionItem(int width, int height, int action) : this(width, height, action, null)
		{
		}

		/// <summary>
		/// ACTION_NONE with null data is what the two shorter constructors pass when no action
		/// is given.
		/// </summary>
		public ActionItem(int width, int height, int action, object actionData) : base(width, height)
		{
			this.action = action;
			this.actionData = actionData;
		}

		public override void onKeySelectPressed()
		{
			com.lanmevel.wm.lorvirex.App.actionHandler(action, actionData);
		}

		public virtual JSONObject getActionData()
		{
			// The cast returns null when no data was given and throws InvalidCastException when
			// the data is some other type.
			return (JSONObject) actionData;
		}

		public override void onNextFrame()
		{
			base.onNextFrame();
			setValid(true);
		}
	}

}
