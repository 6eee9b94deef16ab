/*
 * Adds focus selection to a Component: a listener can be attached, and when the select key is
 * reported through onKeySelectPressed, the listener's onSelected is called with this component.
 */
using com.lanmevel.wm.toolkit.util;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Summary description for FocusableComponent.
	/// </summary>
	public class FocusableComponent : Component, Focusable
	{

		#region Plain properties and their accessors
        private EventListener eventListener;
		#endregion

		#region Constructors and destructor
        public FocusableComponent() : this(0,0,0,0)
		{
		}

		public FocusableComponent(int width, int height) : this(0,0,width,height)
		{
		}

		public FocusableComponent(int x, int y, int width, int height) : base(x, y, width, height)
		{
		}
		#endregion

		#region Operations
		/// <summary>
		/// Does nothing while no listener is set. A subclass that overrides this must call the base
		/// method, or the listener is not notified.
		/// </summary>
		public virtual void onKeySelectPressed()
		{
			if (eventListener != null)
				eventListener.onSelected(this);
		}
		#endregion

		#region More Extended Operations
        public EventListener getEventListener()
        {
            return eventListener;
        }
        public void setEventListener(EventListener eventListener)
        {
            this.eventListener = eventListener;
        }
		#endregion
	}
}
