/*
 * Holds integer key codes shared across the toolkit. Non-negative codes reuse Windows Forms key
 * values. Negative codes mark the arrow keys, the mode switches and the CONSUMED sentinel, so none
 * of them can clash with a real key value.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	public class KeyConstants
	{
		public KeyConstants()
		{
		}

		// KeyCodes are adopted from Windows.Forms Key Values

		public const int VK_UNKNOWN = 0;
		public const int VK_TAB = 9;
		public const int VK_FIRE = 13; //Enter
		public const int VK_SPACE = 32;
		public const int VK_PAGE_UP = 33;
		public const int VK_PAGE_DOWN = 34;
		public const int VK_NUM0 = 48;
		public const int VK_NUM1 = 49;
		public const int VK_NUM2 = 50;
		public const int VK_NUM3 = 51;
		public const int VK_NUM4 = 52;
		public const int VK_NUM5 = 53;
		public const int VK_NUM6 = 54;
		public const int VK_NUM7 = 55;
		public const int VK_NUM8 = 56;
		public const int VK_NUM9 = 57;
		public const int VK_POUND = 35; 
		public const int VK_STAR = 42; //Multiply
		public const int VK_CLEAR = 8; //Back
		public const int VK_DEL = 255; //Delete
		public const int VK_SOFT1 = 112; //F1
		public const int VK_SOFT2 = 113; //F2
		public const int VK_PHONE = 114; //F3
		public const int VK_END = 115; //F4

		/// <summary>
		/// KeyBuffer.getKey returns this when it holds no key, and PRIVOLIXCanvas.TickHandler then
		/// dispatches nothing.
		/// </summary>
		public const int CONSUMED = -9999;

		public const int SWITCH_NUM = -10000;
		public const int SWITCH_CAP = -10001;
		public const int SWITCH_SHIFT = -10002;
		public const int SWITCH_CTRL = -10003;
		public const int SWITCH_FRENCH = -10004;

		/// <summary>
		/// PRIVOLIXCanvas.keyDown maps the four Keys arrow values to these before views see them.
		/// </summary>
		public const int VK_UP = -10005;
		public const int VK_DOWN = -10006;
		public const int VK_LEFT = -10007;
		public const int VK_RIGHT = -10008;
	}
}
