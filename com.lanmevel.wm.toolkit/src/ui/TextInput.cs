using System;

namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// TextInput is a focusable single-line text editor. Keys carry character codes, which are
	/// inserted at the cursor; Backspace, Left, Right and Enter edit and move it. A key it cannot
	/// use is returned unchanged, so the parent can act on it.
	/// </summary>
	public class TextInput : Component
	{
		/// <summary>
		/// Plain text mode. UPPERCASE is a flag added to the mode; with it, letters are stored in
		/// upper case and the keypad keeps its caps on.
		/// </summary>
		public const int MODE_TEXT = 1;
		public const int UPPERCASE = 0x100;

		/// <summary>
		/// When true the text is drawn shifted left as far as needed to keep the cursor inside the
		/// field.
		/// </summary>
		public bool shiftOffset = true;

		private string text = "";
		private int cursorIndex;
		private int maxCharacters = int.MaxValue;
		private int mode = MODE_TEXT;
		private string locale = "";
		// Confirmed: the text holds no typed edit since it was set or accepted with Enter; typing
		// or deleting clears it, Enter or setText sets it.
		private bool confirmed = true;

		public TextInput(int x, int y, int width, int height) : base(x, y, width, height)
		{
		}

		public string getText()
		{
			return text;
		}
		/// <summary>
		/// The text is kept whole even beyond the maximum, which limits only typing; the cursor
		/// goes to its end.
		/// </summary>
		public void setText(string text)
		{
			this.text = (text==null) ? "" : text;
			cursorIndex=this.text.Length;
			confirmed=true;
		}

		public int getMode()
		{
			return mode;
		}
		public void setMode(int mode)
		{
			this.mode=mode;
		}

		public void setMaxCharacters(int maxCharacters)
		{
			this.maxCharacters=maxCharacters;
		}

		public int getCursorIndex()
		{
			return cursorIndex;
		}
		public void setCursorIndex(int cursorIndex)
		{
			this.cursorIndex=System.Math.Max(0, System.Math.Min(text.Length, cursorIndex));
		}

		public bool isConfirmed()
		{
			return confirmed;
		}
		public void setConfirmed(bool confirmed)
		{
			this.confirmed=confirmed;
		}

		public string getLocale()
		{
			return locale;
		}
		public void setLocale(string locale)
		{
			this.locale=locale;
		}

		protected internal override bool isFocusable()
		{
			return enabled && visible;
		}

		public override int onKeyPressed(int keyCode)
		{
			switch(keyCode)
			{
				case KeyConstants.VK_LEFT:
				{
					if(cursorIndex>0)
					{
						cursorIndex--;
						return KeyConstants.CONSUMED;
					}
					return keyCode;
				}
				case KeyConstants.VK_RIGHT:
				{
					if(cursorIndex<text.Length)
					{
						cursorIndex++;
						return KeyConstants.CONSUMED;
					}
					return keyCode;
				}
				case KeyConstants.VK_CLEAR:
				{
					// With nothing before the cursor the key is left to the parent, where it may
					// mean "back".
					if(cursorIndex>0)
					{
						text=text.Remove(cursorIndex-1, 1);
						cursorIndex--;
						confirmed=false;
						return KeyConstants.CONSUMED;
					}
					return keyCode;
				}
				case KeyConstants.VK_FIRE:
				{
					// Enter is passed on after confirming, so a keypad closes and a parent can act.
					confirmed=true;
					return keyCode;
				}
			}
			// Codes from space up are characters; a full field swallows them.
			if(keyCode>=KeyConstants.VK_SPACE)
			{
				if(text.Length<maxCharacters)
				{
					char c=(char)keyCode;
					if((mode & UPPERCASE)==UPPERCASE)
					{
						c=Char.ToUpper(c);
					}
					text=text.Insert(cursorIndex, c.ToString());
					cursorIndex++;
					confirmed=false;
				}
				return KeyConstants.CONSUMED;
			}
			return keyCode;
		}

		public override void onPaint(PRIVOLIXGraphics g)
		{
			int clipX=g.getClipX();
			int clipY=g.getClipY();
			int clipWidth=g.getClipWidth();
			int clipHeight=g.getClipHeight();
			g.clipRect(0, 0, width, height);

			// The field is filled first so it covers whatever lies under it, such as the stored
			// line in a TextInputView.
			g.setColor(getBgColor());
			g.fillRect(0, 0, width, height);

			PRIVOLIXFont font=getFont();
			g.setFont(font);
			int cursorX=font.stringWidth(text.Substring(0, cursorIndex));
			// A cursor past the right edge pulls the text left by the overshoot, e.g. cursor at
			// 130 in a 100-wide field draws the text from -31.
			int offsetX=0;
			if(shiftOffset && cursorX>width-1)
			{
				offsetX=cursorX-(width-1);
			}
			g.setColor(getFgColor());
			g.drawString(text, -offsetX, 0, PRIVOLIXGraphics.LEFT|PRIVOLIXGraphics.TOP);
			if(focused)
			{
				g.drawLine(cursorX-offsetX, 0, cursorX-offsetX, height-1);
			}

			g.setClip(clipX, clipY, clipWidth, clipHeight);
		}
	}
}
