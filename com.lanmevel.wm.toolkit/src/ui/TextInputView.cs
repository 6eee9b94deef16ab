/*
 * Builds a multi-line text editor in a scroll view from two subviews: a TextView that holds and
 * wraps the whole text, and a one-line TextInput placed over the line being edited. Keys go first
 * to line navigation here, then to the base view, and then the edited line is spliced back into
 * the full text, which is re-wrapped. The shared state is currentLineIndex plus the TextInput's
 * own cursor, which together give the cursor's index in the whole text. Each time the line
 * changes, the TextInput gets that line's text, its y position and a character limit worked out
 * from the total limit.
 */
using System;
using System.Text;
	
namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// TextInputView is a text edit component.
	/// Extended from ScrollView, the text area can be automatically scrolled as text size gets bigger.
	/// </summary>
	public class TextInputView : ScrollView
	{
		/// <summary>
		/// Holds the full text split into lines; getText(i) gives line i and getText() the whole
		/// text.
		/// </summary>
		private TextView textView;
		private int maxCharacters=1024;
		/// <summary>
		/// Index into textView's lines of the line that textInput is editing; its top y is this
		/// index times the line height.
		/// </summary>
		private int currentLineIndex;
		private TextInput textInput;

		public TextInputView(int width, int height):this(null, width, height)
		{
		}

		public TextInputView(PRIVOLIXFont font, int width, int height):base(width, height)
		{
			setFont(font);
			currentLineIndex=0;
			// textView must exist before textInput, because textInput's height is taken from
			// textView's line height.
			textView=new TextView("", getFont(), getContentWidth());
			textView.setMargins(0,0,1,1);
			// The editor is one line high and as wide as the content area; moveUp, moveDown and
			// setCursorIndex later move it by y.
			textInput=new TextInput(0,0,getContentWidth(),textView.getLineHeight());
			textInput.shiftOffset=false;
			textInput.setText(textView.getText(currentLineIndex));
			addSubview(textView);
			addSubview(textInput);
		}

		public string getText()
		{
			return textView.getText();
		}
		public void setText(string text)
		{
			textView.setText(text);
			setCursorIndex(0, true);
			update();
			while(moveDown(maxCharacters)); //move to the bottom
		}

		public int getMode()
		{
			return textInput.getMode();
		}
		public void setMode(int mode)
		{
			textInput.setMode(mode);
		}

		/// <summary>
		/// Total characters can be input for the textview view.
		/// </summary>
		public int getMaxCharacters()
		{
			return maxCharacters;
		}
		public void setMaxCharacters(int maxCharacters)
		{
			this.maxCharacters=maxCharacters;
			// The line's limit is the total limit minus the characters on the other lines, e.g.
			// 1024 - 100 total + 20 on this line = 944 allowed in the editor.
			textInput.setMaxCharacters(maxCharacters-textView.getText().Length+textInput.getText().Length);
		}
		
		public override void setMarginTop(int marginTop)
		{
			// Each margin setter re-lays out only when the value really changes.
			if(this.marginTop!=marginTop)
			{
				base.setMarginTop(marginTop);
				update();
			}
		}
		public override void setMarginBottom(int marginBottom)
		{
			if(this.marginBottom!=marginBottom)
			{
				base.setMarginBottom(marginBottom);
				update();
			}
		}
		public override void setMarginLeft(int marginLeft)
		{
			if(this.marginLeft!=marginLeft)
			{
				base.setMarginLeft(marginLeft);
				update();
			}
		}
		public override void setMarginRight(int marginRight)
		{
			if(this.marginRight!=marginRight)
			{
				base.setMarginRight(marginRight);
				update();
			}
		}
		public override void setMargins(int marginTop, int marginBottom, int marginLeft, int marginRight)
		{
			if(this.marginTop!=marginTop || this.marginBottom!=marginBottom || this.marginLeft!=marginLeft || this.marginRight!=marginRight)
			{
				base.setMargins(marginTop,marginBottom,marginLeft,marginRight);
				update();
			}
		}
	
		/// <summary>
		/// Rebuilds the full text with the edited line in place of the stored line. The global
		/// cursor and confirmed state are read before setText, because re-wrapping can change the
		/// line breaks, and setCursorIndex then finds the right line again.
		/// </summary>
		private void updateText()
		{
			System.Text.StringBuilder stringBuffer=new System.Text.StringBuilder();
			int lineCount=textView.getLineCount();
			for(int i=0;i<lineCount;i++)
			{
				if(i==currentLineIndex)
				{
					stringBuffer.Append(textInput.getText());
				}
				else
				{
					stringBuffer.Append(textView.getText(i));
				}
			}
			int cursorIndex=getCursorIndex();
			bool isConfirmed=textInput.isConfirmed();
			textView.setText(stringBuffer.ToString());
			setCursorIndex(cursorIndex, isConfirmed);
			update();
		}

		/// <summary>
		/// Inserts '\n' at the editor's cursor on the current line, e.g. "hello" with cursor 2
		/// becomes "he\nllo". The global cursor is moved one forward so it lands just after the new
		/// break.
		/// </summary>
		private void updateLineBreak()
		{
			System.Text.StringBuilder stringBuffer=new System.Text.StringBuilder();
			int lineCount=textView.getLineCount();
			for(int i=0;i<lineCount;i++)
			{
				if(i==currentLineIndex)
				{
					char[] text=textInput.getText().ToCharArray();
					int cursor=textInput.getCursorIndex();
					stringBuffer.Append(text, 0, cursor);
					stringBuffer.Append('\n');
					stringBuffer.Append(text, cursor, text.Length-cursor);
				}
				else
				{
					stringBuffer.Append(textView.getText(i));
				}
			}
			int cursorIndex=getCursorIndex()+1;
			textView.setText(stringBuffer.ToString());
			setCursorIndex(cursorIndex, true);
			update();
		}

		/// <summary>
		/// Keeps textView's width and font matched to this view before the content height is worked
		/// out from it, so the scroll range matches the wrapped text.
		/// </summary>
		public override void update()
		{
			int contentWidth=getContentWidth();
			if(textView.width!=contentWidth)
			{
				textView.setWidth(contentWidth);
			}
			PRIVOLIXFont font=getFont();
			if(font!=textView.getFont())
			{
				textView.setFont(font);
			}

			actualHeight=textView.actualHeight+marginTop+marginBottom;

			updateSubVisibleStates();
			updateScrollBarPositions();
		}

		protected internal override void updateScrollBarPositions()
		{
			if(scrollBars==null)
				return;

			for(int i=0;i<scrollBars.Count;i++)
			{
				Slider sb=(Slider)scrollBars[i];
				if(sb!=null && (sb.getOrientation()&VERTICAL)==VERTICAL)
				{
					int actH=getActualHeight();
					if(autoHideScrollBars && actH<=height)
						sb.setVisible(false);
					else
					{
						sb.setVisible(true);
						int percent=100 * currentLineIndex / textView.getLineCount();
						int percentVisible=100 * textView.getLineHeight() / textView.getHeight();
						sb.updateSliderPosition(percent, percentVisible);
					}
				}
			}
		}

		protected internal override bool isFocusable()
		{
			return enabled && visible;
		}

		/// <summary>
		/// Moves the editor to the previous line, scrolls up only if that line's top is above the
		/// view, and clamps the column to the new line's length. Returns false on the first line.
		/// </summary>
		private bool moveUp(int cursorIndex)
		{
			bool isMoved=false;
			if(currentLineIndex>0)
			{
				currentLineIndex--;

				//update vertical offset
				int currentLineTopY=currentLineIndex * textView.getLineHeight();
				if(offsetY>currentLineTopY)
				{
					setOffsetY(currentLineTopY);
				}

				//update lineView vertical position
				textInput.setY(currentLineTopY);

				//update text
				textInput.setText(textView.getText(currentLineIndex));
				textInput.setMaxCharacters(maxCharacters-textView.getText().Length+textInput.getText().Length);
				textInput.setCursorIndex(System.Math.Min(textInput.getText().Length, cursorIndex));
				isMoved=true;
			}
			return isMoved;
		}
		
		/// <summary>
		/// Like moveUp, but scrolls down just far enough that the new line's bottom is in view.
		/// Returns false on the last line.
		/// </summary>
		private bool moveDown(int cursorIndex)
		{
			bool isMoved=false;
			if(currentLineIndex<textView.getLineCount()-1)
			{
				currentLineIndex++;

				//update vertical offset
				int lineTopY=currentLineIndex * textView.getLineHeight();
				int lineBtmY=lineTopY+textView.getLineHeight();
				if(offsetY + getContentHeight()<lineBtmY)
				{
					setOffsetY(lineBtmY-getContentHeight());
				}

				//update lineView vertical position
				textInput.setY(lineTopY);

				//update line text
				textInput.setText(textView.getText(currentLineIndex));
				textInput.setMaxCharacters(maxCharacters-textView.getText().Length+textInput.getText().Length);
				textInput.setCursorIndex(System.Math.Min(textInput.getText().Length, cursorIndex));
				isMoved=true;
			}
			return isMoved;
		}

		/// <summary>
		/// Global cursor = lengths of all lines before the current one + the editor's cursor in its
		/// line.
		/// </summary>
		public int getCursorIndex()
		{
			int cursorIndex=0;
			int lineCount=textView.getLineCount();
			for(int i=0;i<lineCount;i++)
			{
				if(i==currentLineIndex)
				{
					cursorIndex+=textInput.getCursorIndex();
					break;
				}
				else
				{
					cursorIndex+=textView.getText(i).Length;
				}
			}
			return cursorIndex;
		}

		public bool setCursorIndex(int cursorIndex, bool confirmed)
		{
			bool isUpdated=false;
			//find index properly
			int lineCount=textView.getLineCount();
			currentLineIndex=0;
			for(int i=0;i<lineCount;i++)
			{
				string lineString=textView.getText(i);
				if(cursorIndex>lineString.Length)
				{
					cursorIndex-=lineString.Length;
					moveDown(cursorIndex);
				}
				else
				{
					if(cursorIndex==lineString.Length)
					{
						cursorIndex-=lineString.Length;
						if(lineString.EndsWith("\n")) //add 1 more line for line break
						{
							textView.addSubview(new Label(""));
						}
						if(i!=lineCount-1 || moveDown(cursorIndex))
						{
							continue;
						}
						cursorIndex=lineString.Length;
					}
					currentLineIndex=i;
					int lineHeight=textView.getLineHeight();
					textInput.setWidth(getContentWidth());
					int lineTopY=currentLineIndex*lineHeight;
					textInput.setY(lineTopY);
					// Scrolls so the chosen line is fully visible, or back to the top when all the
					// text fits in the view.
					if(this.offsetY>lineTopY)
					{
						setOffsetY(lineTopY);
					}
					else if(this.offsetY+getContentHeight()<lineTopY+lineHeight)
					{
						setOffsetY(lineTopY + lineHeight - getContentHeight());
					}
					else if(getContentHeight()>=textView.height)
					{
						setOffsetY(0); //reset offset when the content size is smaller than the view size.
					}
					textInput.setText(lineString);
					textInput.setMaxCharacters(maxCharacters-textView.getText().Length+textInput.getText().Length);
					textInput.setCursorIndex(cursorIndex);
					textInput.setConfirmed(confirmed);
					isUpdated=true;
					break;
				}
			}
			return isUpdated;
		}

		public override int onKeyPressed(int keyCode)
		{
			//1. pre-process : update line and cursor position
			int retCode=keyCode;
			int cursorIndex=textInput.getCursorIndex();
			switch(keyCode)
			{
				case KeyConstants.VK_UP:
				{
					// Up moves to the previous line only from column 0, placing the cursor at that
					// line's end.
					if(cursorIndex==0)
					{
						if(moveUp(maxCharacters))
						{
							retCode=KeyConstants.VK_UNKNOWN; //block key up to parent class
						}
					}
					break;
				}
				case KeyConstants.VK_DOWN:
				{
					// Down moves to the next line only from the end of the line, placing the
					// cursor at its start.
					if(cursorIndex>=textInput.getText().Length)
					{
						if(moveDown(0))
						{
							retCode=KeyConstants.VK_UNKNOWN; //block key down to parent class
						}
					}
					break;
				}
				case KeyConstants.VK_LEFT:
				{
					// Left and right move to the previous or next line at the same column, clamped
					// to that line's length.
					if(moveUp(cursorIndex))
					{
						retCode=KeyConstants.VK_UNKNOWN; //block key left to parent class
					}
					break;
				}
				case KeyConstants.VK_RIGHT:
				{
					if(moveDown(cursorIndex))
					{
						retCode=KeyConstants.VK_UNKNOWN; //block key right to parent class
					}
					break;
				}
				case KeyConstants.VK_CLEAR:
				{
						// Clear at column 0 of a confirmed line first moves to the end of the
						// previous line, so the base handling and the rebuild that follows act on
						// that line.
						if(textInput.getCursorIndex()==0 && textInput.isConfirmed())
						{
							//if no text, go back to the end of last line
							moveUp(maxCharacters);
						}
						break;
				}
				case KeyConstants.VK_FIRE:
				{
					//confirm the line text
					textInput.setConfirmed(true);
					break;
				}		
			}
			// Keys already handled above arrive here as VK_UNKNOWN, so the base view does not
			// scroll for them a second time.
			retCode=base.onKeyPressed(retCode); // key left and up can be handled by parent class(reset offsetY and move its subview).
			//2. post-process
			switch(keyCode)
			{
				case KeyConstants.VK_FIRE: //new line per enter
				{
					// A line break counts as one character, so it is added only while the total is
					// under the limit.
					if(textView.getText().Length<maxCharacters)
					{
						updateLineBreak();
					}
					break;
				}
				case KeyConstants.VK_CLEAR: //update text on key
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
                case KeyConstants.VK_POUND:
                case KeyConstants.VK_STAR:
				{
					// Keys that can change the editor's text are followed by a rebuild, so the
					// full text and the line wrapping match the edited line.
					updateText();
					break;
				}
			}
			return retCode;
		}

		public string getLocale()
		{
			return textInput.getLocale();
		}

		public void setLocale(string locale)
		{
			textInput.setLocale(locale);
		}
	}
}
