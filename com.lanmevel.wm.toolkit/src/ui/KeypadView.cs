/*
 * Draws an on-screen keyboard along the bottom of the canvas and turns pointer presses on it into
 * key codes for an attached input component. The coordinate tables (coy*, cox*) mark the cell
 * edges, and the value tables (val*) give the key for each cell. The same tables drive painting,
 * hit-testing and per-cell repaint, so all three must keep their row and column counts in step. A
 * press records the cell under the pointer in keyDownRow/keyDownCol and its key in keyDownVal; a
 * drag to another cell cancels it. The release either toggles a mode flag or sends the key to the
 * attached input and then to this view's own onKeyPressed.
 */
using System;
using System.Drawing;

namespace com.lanmevel.wm.toolkit.ui
{
    public class KeypadView : View
    {
        // Constants
        new public const int HEIGHT = 81;

        // Fields
        private bool isNum;
        /// <summary>
        /// Caps lock. It stays on until SWITCH_CAP is pressed again, and it cannot be turned off
        /// while inputMode has the UPPERCASE bit.
        /// </summary>
        private bool isCap;
        /// <summary>
        /// One-shot shift: onPointerReleased clears it after the next key that is sent on. Combined
        /// with isCap by XOR in getAlphaIndex.
        /// </summary>
        private bool isShift;
        private bool isCtrl;
        /// <summary>
        /// Picks the second pair of alpha tables. It starts true when the input's locale begins
        /// with "fr", and it is cleared like isShift after a key is sent.
        /// </summary>
        private bool isFrench;
        /// <summary>
        /// Key value under the current press, or 0 when no press is active or it was cancelled by a
        /// drag. Painting compares cells against it to draw them highlighted.
        /// </summary>
        private int keyDownVal;
        /// <summary>
        /// Row and column of the pressed cell in the active tables; -1 for both means no cell is
        /// pressed.
        /// </summary>
        private int keyDownRow;
        private int keyDownCol;
        private Component attachedInput;
        /// <summary>
        /// Mode bits read from the attached input; only the UPPERCASE bit is tested here.
        /// </summary>
        private int inputMode;
        /// <summary>
        /// Top edges of the five alpha rows, with a closing bottom edge at 80, so each row is 16
        /// pixels high. Row r spans coyAlpha[r] up to coyAlpha[r+1].
        /// </summary>
        public static readonly int[] coyAlpha = new int[] { 0, 16, 32, 48, 64, 80 };
        /// <summary>
        /// Per row, the left edge 0 followed by the right edge of each cell, so cell m spans
        /// cox[row][m] up to cox[row][m+1]. Each row has one more entry than its row in valAlpha
        /// has keys. For example, row 4 has 10 edges for 9 keys, and its fifth cell runs from 80 to
        /// 167.
        /// </summary>
        public static readonly int[][] coxAlpha = new int[][]{
				      new int[]{0,  19, 36, 53, 70, 87,  104, 121, 138, 155, 172, 189, 205, 221, 239},
				      new int[]{0,  25, 43, 61, 79, 97,  115, 133, 151, 169, 187, 205, 222, 239},
				      new int[]{0,  29, 47, 65, 83, 101,  119, 137, 155, 173, 191, 209, 227, 239},
				      new int[]{0,  33, 51, 69, 87, 105,  123, 141, 159, 177, 195, 213, 239},
				      new int[]{0,  22, 44, 62, 80, 167, 185, 203, 221, 239},
				      };
        /// <summary>
        /// Four key tables chosen by getAlphaIndex. Plain numbers are character codes drawn with
        /// (char)val, and KeyConstants entries are special keys. VK_FIRE appears at the end of rows
        /// 2 and 3 so that both cells form one enter key. The top-right key is VK_CLEAR in tables 0
        /// and 2 and VK_DEL in tables 1 and 3.
        /// </summary>
        public static readonly int[][][] valAlpha = new int[][][]{
				      new int[][]{
				      new int[]{ KeyConstants.SWITCH_NUM,49,50,51,52,53,54,55,56,57,48,45,61, KeyConstants.VK_CLEAR },
				      new int[]{ KeyConstants.VK_TAB,113,119,101,114,116,121,117,105,111,112,91,93 },
				      new int[]{ KeyConstants.SWITCH_CAP,97,115,100,102,103,104,106,107,108,59,39,KeyConstants.VK_FIRE },
				      new int[]{ KeyConstants.SWITCH_SHIFT,122,120,99,118,98,110,109,44,46,47,KeyConstants.VK_FIRE },
				      new int[]{ KeyConstants.SWITCH_CTRL,KeyConstants.SWITCH_FRENCH,96,92,KeyConstants.VK_SPACE,KeyConstants.VK_DOWN,KeyConstants.VK_UP,KeyConstants.VK_LEFT,KeyConstants.VK_RIGHT },
				      },
				      new int[][]{
				      new int[]{ KeyConstants.SWITCH_NUM,33,64,35,36,37,94,38,42,40,41,95,43,KeyConstants.VK_DEL },
				      new int[]{ KeyConstants.VK_TAB,81,87,69,82,84,89,85,73,79,80,123,125 },
				      new int[]{ KeyConstants.SWITCH_CAP,65,83,68,70,71,72,74,75,76,58,34,KeyConstants.VK_FIRE },
				      new int[]{ KeyConstants.SWITCH_SHIFT,90,88,67,86,66,78,77,60,62,63,KeyConstants.VK_FIRE },
				      new int[]{ KeyConstants.SWITCH_CTRL,KeyConstants.SWITCH_FRENCH,126,124,KeyConstants.VK_SPACE,KeyConstants.VK_DOWN,KeyConstants.VK_UP,KeyConstants.VK_LEFT,KeyConstants.VK_RIGHT },
				      },
				      new int[][]{
				      new int[]{ KeyConstants.SWITCH_NUM,191,161,162,8364,163,165,167,182,177,176,171,187,KeyConstants.VK_CLEAR },
				      new int[]{ KeyConstants.VK_TAB,224,225,226,227,228,229,230,231,240,232,233,234 },
				      new int[]{ KeyConstants.SWITCH_CAP,235,236,237,238,239,241,248,339,242,243,244,KeyConstants.VK_FIRE },
				      new int[]{ KeyConstants.SWITCH_SHIFT,245,246,223,254,249,250,251,252,253,181,KeyConstants.VK_FIRE },
				      new int[]{ KeyConstants.SWITCH_CTRL,KeyConstants.SWITCH_FRENCH,174,169,KeyConstants.VK_SPACE,KeyConstants.VK_DOWN,KeyConstants.VK_UP,KeyConstants.VK_LEFT,KeyConstants.VK_RIGHT },
				      },
				      new int[][]{
				      new int[]{ KeyConstants.SWITCH_NUM,191,161,162,8364,163,165,167,182,177,176,171,187,KeyConstants.VK_DEL },
				      new int[]{ KeyConstants.VK_TAB,192,193,194,195,196,197,198,199,208,200,201,202 },
				      new int[]{ KeyConstants.SWITCH_CAP,203,204,205,206,207,209,216,338,210,211,212,KeyConstants.VK_FIRE },
				      new int[]{ KeyConstants.SWITCH_SHIFT,213,214,223,222,217,218,219,220,221,181,KeyConstants.VK_FIRE },
				      new int[]{ KeyConstants.SWITCH_CTRL,KeyConstants.SWITCH_FRENCH,174,169,KeyConstants.VK_SPACE,KeyConstants.VK_DOWN,KeyConstants.VK_UP,KeyConstants.VK_LEFT,KeyConstants.VK_RIGHT },
				      }
				      };
        /// <summary>
        /// Numeric rows are 20 pixels high; four rows with a closing edge at 80.
        /// </summary>
        public static readonly int[] coyNum = new int[] { 0, 20, 40, 60, 80 };
        /// <summary>
        /// Same edge format as coxAlpha. The narrow cells 87–93 and 153–159 are gaps between the
        /// three key blocks; their value in valNum is 0.
        /// </summary>
        public static readonly int[][] coxNum = new int[][]{
				      new int[]{0, 19, 36, 53, 70, 87,  93, 113, 133, 153,  159, 179, 199, 219, 239 },
				      new int[]{0, 19, 36, 53, 70, 87,  93, 113, 133, 153,  159, 179, 199, 219, 239 },
				      new int[]{0, 19, 36, 53, 70, 87,  93, 113, 133, 153,  159, 179, 199, 219, 239 },
				      new int[]{0, 19, 36, 53, 70, 87,  93, 113, 133, 153,  159,  183, 221, 239 },
				      };
        /// <summary>
        /// Numeric keys. A 0 marks a gap cell that is drawn without a label and can never be
        /// highlighted.
        /// </summary>
        public static readonly int[][] valNum = new int[][]{
				      new int[]{ KeyConstants.SWITCH_NUM,91,93,123,125,0,55,56,57,0,35,37,61, KeyConstants.VK_CLEAR },
				      new int[]{ 94,44,46,60,62,0,52,53,54,0,43,45,42,47 },
				      new int[]{ 171,187,58,92,124,0,49,50,51,0,KeyConstants.VK_DOWN,KeyConstants.VK_UP,KeyConstants.VK_LEFT,KeyConstants.VK_RIGHT },
				      new int[]{ 36,162,8364,163,165,0,40,48,41,0,KeyConstants.VK_TAB,KeyConstants.VK_SPACE,KeyConstants.VK_FIRE }
				      };
        /// <summary>
        /// Set to the most recently constructed keypad.
        /// </summary>
        private static KeypadView theKeypadView;

        /// <summary>
        /// Placed flush with the bottom of the canvas at full canvas width and HEIGHT pixels tall.
        /// Key cell positions still come from the fixed tables, not from this width.
        /// </summary>
        public KeypadView(Component attachedInput) : base(0, PRIVOLIXApplication.canvas.getHeight() - HEIGHT, PRIVOLIXApplication.canvas.getWidth(), HEIGHT)
        {
            theKeypadView = this;
            this.attachedInput = attachedInput;
            this.inputMode = TextInput.MODE_TEXT; // Default to lower-case letters
            // With no attached input, or one that is neither input type, the keypad keeps
            // MODE_TEXT and isFrench stays false.
            if (this.attachedInput != null)
            {
                if (this.attachedInput is TextInput)
                {
                    this.inputMode = ((TextInput)this.attachedInput).getMode();
                    // Any locale whose lower-cased form starts with "fr" opens the keypad on the
                    // French tables.
                    this.isFrench = ((TextInput)this.attachedInput).getLocale().ToLower().StartsWith("fr");
                }
                else if (this.attachedInput is TextInputView)
                {
                    this.inputMode = ((TextInputView)this.attachedInput).getMode();
                    this.isFrench = ((TextInputView)this.attachedInput).getLocale().ToLower().StartsWith("fr");
                }
            }
            // Caps lock starts on when the input's mode carries the UPPERCASE bit;
            // onPointerReleased then refuses to turn it off.
            isCap = ((inputMode & TextInput.UPPERCASE) == TextInput.UPPERCASE);
            setFont(new PRIVOLIXFont("Tahoma", 9, FontStyle.Bold));
            setBgColor(-1);
            setFgColor(unchecked((int)0xFF000000));
            // No cell is pressed yet, so the first onPointerPressed has no previous cell to
            // repaint.
            this.keyDownRow = -1;
            this.keyDownCol = -1;

        }

        public override void setBgColor(int color)
        {
            base.setBgColor(color);
            setBgColorSpecified(false); // forces the content view to take bgcolor from keypad.
        }

        public void show()
        {
            // Showing means registering this view as the canvas dialog; hide does not undo that,
            // it only makes the view invisible.
            PRIVOLIXApplication.canvas.setDialog(this);
        }

        public void hide()
        {
            this.setVisible(false);
            // Nothing below marks the keypad's area invalid: the whole screen is drawn again.
            PRIVOLIXApplication.canvas.resetClip();
        }

        public void confirm()
        {
            hide();
        }

        /// <summary>
        /// Yields 0 to 3 for valAlpha. Shift and Cap cancel each other out: Cap on plus Shift on
        /// gives 0 (or 2 in French), and either one alone adds 1. For example, French with only
        /// Shift gives 2 + 1 = 3.
        /// </summary>
        private int getAlphaIndex()
        {
            return (isFrench ? 2 : 0) + ((isShift ^ isCap) ? 1 : 0);
        }

        /// <summary>
        /// Every key code returns CONSUMED, whether or not it matched. onPointerReleased routes the
        /// input's returned code here, so a returned VK_FIRE or VK_SOFT1 closes the keypad.
        /// </summary>
        public override int onKeyPressed(int keyCode)
        {
            switch (keyCode)
            {
                case KeyConstants.VK_FIRE:
                    confirm();
                    break;
                case KeyConstants.VK_SOFT1:
                    hide();
                    break;
            }
            return KeyConstants.CONSUMED;
        }

        /// <summary>
        /// Clears the whole area and draws a one-pixel frame, then paints every cell of the active
        /// layout; the cell painters rely on this cleared background.
        /// </summary>
        public override void onPaint(PRIVOLIXGraphics g)
        {
            g.setColor(bgColor);
            g.fillRect(0, 0, width, height);
            g.setColor(fgColor);
            g.drawRect(0, 0, width - 1, height - 1);
            if (!isNum)
            {
                paintAlphaKeypad(g);
            }
            else
            {
                paintNumKeypad(g);
            }
        }

        private void paintAlphaKeypad(PRIVOLIXGraphics g)
        {
            int prevY = 0;
            g.setFont(getFont());
            // Row n spans coyAlpha[n-1] to coyAlpha[n]; at each step, the line at curY is the
            // bottom border of that row.
            for (int n = 1; n < coyAlpha.Length; n++)
            {
                int curY = coyAlpha[n];
                g.setColor(fgColor);
                // The border under row 2 stops at coxAlpha[2][12] = 227, the left edge of the
                // row-2 enter cell. This leaves no line between the two VK_FIRE cells, so they
                // read as one key.
                g.drawLine(0, curY, (n == 3 ? (coxAlpha[2][coxAlpha[2].Length - 2]) : width), curY);
                int prevX = 0;
                for (int m = 1; m < coxAlpha[n - 1].Length; m++)
                {
                    // The table is chosen again for each cell, so toggling Shift, Cap or French
                    // only needs a repaint to change every label.
                    int val = (valAlpha[getAlphaIndex()])[n - 1][m - 1];
                    // A cell is highlighted while it is the pressed key, or while it is a mode
                    // switch whose flag is on. Matching by value lights both enter cells together.
                    bool isSelected =
                            (keyDownVal == val)
							|| (val == KeyConstants.SWITCH_NUM && isNum)
							|| (val == KeyConstants.SWITCH_CAP && isCap)
							|| (val == KeyConstants.SWITCH_SHIFT && isShift)
							|| (val == KeyConstants.SWITCH_CTRL && isCtrl)
							|| (val == KeyConstants.SWITCH_FRENCH && isFrench);
                    int cx = coxAlpha[n - 1][m];
                    g.setColor(fgColor);
                    // A highlighted cell is filled in the foreground color, and its label is drawn
                    // in the background color. An unhighlighted cell only gets its right border
                    // drawn.
                    if (isSelected)
                    {
                        g.fillRect(prevX, prevY, cx - prevX, curY - prevY);
                        g.setColor(bgColor);
                    }
                    else
                    {
                        g.drawLine(cx, prevY, cx, curY);
                    }
                    // Label centre: the cell's midpoint with y nudged down 2 pixels. For the first
                    // cell, the span is 0..19 and 0..16, giving tx = 9 and ty = 0 + 8 + 2 = 10.
                    int tx = prevX + ((cx - prevX) >> 1);
                    int ty = prevY + ((curY - prevY) >> 1) + 2;
                    switch (val)
                    {
                        case KeyConstants.VK_DEL:
                            g.setFont(new PRIVOLIXFont("Tahoma", 7, FontStyle.Regular));
                            g.drawString("Del", prevX + 3, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            g.setFont(getFont());
                            break;
                        case KeyConstants.VK_FIRE:
                            // The enter key has a VK_FIRE on two rows; its arrow is drawn once, on the
                            // row-4 half, at fixed pixel positions.
                            if (n == 4)
                            {
                                g.fillTriangle(221, 56, 224, 53, 224, 59);
                                g.drawLine(224, 56, 233, 56);
                                g.drawLine(233, 56, 233, 51);
                            }
                            break;
                        case KeyConstants.SWITCH_NUM:
                            // The three digits are drawn at fixed x positions, so this label only
                            // lines up in the first column, where the table places SWITCH_NUM.
                            g.setFont(new PRIVOLIXFont("Tahoma", 7, FontStyle.Bold));
                            g.drawString("1", 1, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            g.drawString("2", 6, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            g.drawString("3", 12, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            g.setFont(getFont());
                            break;
                        case KeyConstants.VK_TAB:
                            g.drawString("Tab", prevX + 2, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            break;
                        case KeyConstants.SWITCH_CAP:
                            g.drawString("CAP", prevX + 2, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            break;
                        case KeyConstants.SWITCH_SHIFT:
                            g.drawString("Shift", prevX + 2, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            break;
                        case KeyConstants.SWITCH_CTRL:
                            g.drawString("Ctl", prevX + 3, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            break;
                        case KeyConstants.SWITCH_FRENCH:
                            g.drawString("áü", tx, ty, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
                            break;
                        case KeyConstants.VK_CLEAR:
                            // The clear icon, the arrows and the enter glyph use absolute
                            // coordinates matched to the fixed cell edges, not tx/ty.
                            g.fillTriangle(225, 8, 230, 3, 230, 13);
                            g.fillRect(230, 6, 4, 5);
                            break;
                        case KeyConstants.VK_DOWN:
                            g.drawLine(174, 73, 176, 76);
                            g.drawLine(178, 73, 176, 76);
                            g.drawLine(176, 68, 176, 75);
                            break;
                        case KeyConstants.VK_UP:
                            g.drawLine(192, 71, 194, 68);
                            g.drawLine(196, 71, 194, 68);
                            g.drawLine(194, 69, 194, 76);
                            break;
                        case KeyConstants.VK_LEFT:
                            g.drawLine(211, 70, 208, 72);
                            g.drawLine(211, 74, 208, 72);
                            g.drawLine(209, 72, 216, 72);
                            break;
                        case KeyConstants.VK_RIGHT:
                            g.drawLine(231, 70, 234, 72);
                            g.drawLine(231, 74, 234, 72);
                            g.drawLine(226, 72, 233, 72);
                            break;
                        default:
                            // Any value without a case, including ordinary characters, is drawn as
                            // a single char cast from the key value.
                            g.drawChar((char)val, tx, ty, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
                            break;
                    }
                    prevX = cx;
                }
                prevY = curY;
            }
        }

        /// <summary>
        /// Mirrors paintAlphaKeypad for the single numeric table.
        /// </summary>
        private void paintNumKeypad(PRIVOLIXGraphics g)
        {
            int prevY = 0;
            g.setFont(getFont());
            for (int n = 1; n < coyNum.Length; n++)
            {
                int curY = coyNum[n];
                g.setColor(fgColor);
                // The row border is drawn in three segments that skip the two gap columns, using
                // row 0's edges for every row.
                g.drawLine(0, curY, coxNum[0][5], curY);
                g.drawLine(coxNum[0][6], curY, coxNum[0][9], curY);
                g.drawLine(coxNum[0][10], curY, width, curY);
                int prevX = 0;
                for (int m = 1; m < coxNum[n - 1].Length; m++)
                {
                    int val = valNum[n - 1][m - 1];
                    // In numeric mode the SWITCH_NUM cell is always highlighted, because the flag
                    // it shows is on. Gap cells (0) never highlight, even while keyDownVal is 0.
                    bool isSelected = (val != 0 && (keyDownVal == val || val == KeyConstants.SWITCH_NUM));
                    int cx = coxNum[n - 1][m];
                    g.setColor(fgColor);
                    if (isSelected)
                    {
                        g.fillRect(prevX, prevY, cx - prevX, curY - prevY);
                        g.setColor(bgColor);
                    }
                    else
                    {
                        g.drawLine(cx, prevY, cx, curY);
                    }
                    int tx = prevX + ((cx - prevX) >> 1);
                    int ty = prevY + ((curY - prevY) >> 1) + 2;
                    switch (val)
                    {
                        case KeyConstants.VK_DOWN:
                            g.drawLine(167, 51, 169, 54);
                            g.drawLine(171, 51, 169, 54);
                            g.drawLine(169, 46, 169, 53);
                            break;
                        case KeyConstants.VK_UP:
                            g.drawLine(187, 49, 189, 46);
                            g.drawLine(191, 49, 189, 46);
                            g.drawLine(189, 47, 189, 54);
                            break;
                        case KeyConstants.VK_LEFT:
                            g.drawLine(208, 48, 205, 50);
                            g.drawLine(208, 52, 205, 50);
                            g.drawLine(204, 50, 211, 50);
                            break;
                        case KeyConstants.VK_RIGHT:
                            g.drawLine(230, 48, 233, 50);
                            g.drawLine(230, 52, 233, 50);
                            g.drawLine(225, 50, 232, 50);
                            break;
                        case KeyConstants.VK_TAB:
                            g.drawString("Tab", prevX + 2, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            break;
                        case KeyConstants.VK_CLEAR:
                            g.fillTriangle(224, 10, 229, 5, 229, 15);
                            g.fillRect(229, 8, 4, 5);
                            break;
                        case KeyConstants.VK_SPACE:
                            g.drawString("Space", prevX + 2, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            break;
                        case KeyConstants.SWITCH_NUM:
                            g.setFont(new PRIVOLIXFont("Tahoma", 7, FontStyle.Bold));
                            g.drawString("1", 1, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            g.drawString("2", 6, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            g.drawString("3", 12, ty, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
                            g.setFont(getFont());
                            break;
                        case KeyConstants.VK_FIRE:
                            g.fillTriangle(224, 71, 227, 68, 227, 74);
                            g.drawLine(227, 71, 236, 71);
                            g.drawLine(236, 71, 236, 66);
                            break;
                        default:
                            // Gap cells get no label.
                            if (val != 0)
                            {
                                g.drawChar((char)val, tx, ty, PRIVOLIXGraphics.HCENTER | PRIVOLIXGraphics.VCENTER);
                            }
                            break;
                    }
                    prevX = cx;
                }
                prevY = curY;
            }
        }

        public override void onNextFrame()
        {
            // Mode toggles in onPointerReleased call setValid(false); each frame sets it back to
            // true.
            setValid(true);
        }

        /// <summary>
        /// Finds the cell under the pointer and returns whether the pressed cell changed. A point
        /// outside the view resets the cell to -1/-1 and always returns true.
        /// </summary>
        public bool updatePointerdownPos(int px, int py)
        {
            // A point in range always finds a cell, because every row and column table begins at
            // 0.
            if (px < 0 || px >= width || py < 0 || py >= height)
            {
                this.keyDownCol = -1;
                this.keyDownRow = -1;
                return true;
            }
            int tcol = 0;
            int trow = 0;
            if (isNum)
            {
                // Rows are scanned from the last row upward, taking the first one whose top is at
                // or above py. For example, in the alpha layout py = 20 fails 64, 48 and 32, then
                // matches 16, giving row 1.
                for (trow = coyNum.Length - 2; trow >= 0; trow--)
                {
                    if (py >= coyNum[trow])
                    {
                        // The same scan runs over the left edges of that row. Continuing the
                        // example, px = 30 on alpha row 1 goes down from edge 205 to edge 25,
                        // giving column 1. The search starts at Length - 2 because the last entry
                        // is a right edge, not a cell.
                        for (tcol = coxNum[trow].Length - 2; tcol >= 0; tcol--)
                        {
                            if (px >= coxNum[trow][tcol])
                            {
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                for (trow = coyAlpha.Length - 2; trow >= 0; trow--)
                {
                    if (py >= coyAlpha[trow])
                    {
                        for (tcol = coxAlpha[trow].Length - 2; tcol >= 0; tcol--)
                        {
                            if (px >= coxAlpha[trow][tcol])
                            {
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            // Returning false when nothing moved lets onPointerDragged keep the current press
            // alive.
            if (this.keyDownCol == tcol && this.keyDownRow == trow)
            {
                return false;
            }
            this.keyDownCol = tcol;
            this.keyDownRow = trow;
            return true;
        }

        /// <summary>
        /// Adds the canvas clip for one cell, offset by the view's position. row + 1 and col + 1
        /// must exist in the active table. For example, alpha cell (2, 12) gives the rectangle x +
        /// 227, y + 32, 12 by 16.
        /// </summary>
        public void repaint(int row, int col)
        {
            if (isNum)
            {
                int cx = coxNum[row][col];
                int cy = coyNum[row];
                int cw = coxNum[row][col + 1] - cx;
                int ch = coyNum[row + 1] - cy;
                PRIVOLIXApplication.canvas.addClip(this.x + cx, this.y + cy, cw, ch);
            }
            else
            {
                int cx = coxAlpha[row][col];
                int cy = coyAlpha[row];
                int cw = coxAlpha[row][col + 1] - cx;
                int ch = coyAlpha[row + 1] - cy;
                PRIVOLIXApplication.canvas.addClip(this.x + cx, this.y + cy, cw, ch);
            }
        }

        /// <summary>
        /// The previous cell is repainted so that its highlight goes away.
        /// </summary>
        public override bool onPointerPressed(int px, int py)
        {
            int prevKeyDownRow = this.keyDownRow;
            int prevKeyDownCol = this.keyDownCol;
            updatePointerdownPos(px, py);
            if (this.keyDownRow >= 0 && this.keyDownCol >= 0)
            {
                // The value is read from the table that is active at press time, so the release
                // acts on that key even if the mode flags change in between.
                this.keyDownVal = (isNum ? (valNum[this.keyDownRow][this.keyDownCol]) : ((valAlpha[getAlphaIndex()])[this.keyDownRow][this.keyDownCol]));
            }
            else
            {
                this.keyDownVal = 0;
            }
            if (prevKeyDownRow >= 0 && prevKeyDownCol >= 0)
            {
                repaint(prevKeyDownRow, prevKeyDownCol);
            }
            return true;
        }

        /// <summary>
        /// Moving onto another cell, or off the keypad, cancels the press: keyDownVal becomes 0 and
        /// the release sends nothing.
        /// </summary>
        public override bool onPointerDragged(int px, int py)
        {
            int prevKeyDownRow = this.keyDownRow;
            int prevKeyDownCol = this.keyDownCol;
            if (updatePointerdownPos(px, py))
            {
                this.keyDownVal = 0;
                if (prevKeyDownRow >= 0 && prevKeyDownCol >= 0)
                {
                    repaint(prevKeyDownRow, prevKeyDownCol);
                }
            }
            return base.onPointerDragged(px, py);
        }

        /// <summary>
        /// Mode switches set keyPressed to 0, so they only change flags and redraw the whole
        /// keypad. Other keys are repainted, clear the one-shot modifiers, and go to the attached
        /// input.
        /// </summary>
        public override bool onPointerReleased(int px, int py)
        {
            int keyPressed = this.keyDownVal;
            switch (this.keyDownVal)
            {
                case KeyConstants.SWITCH_NUM:
                    isNum = !isNum;
                    keyPressed = 0;
                    setValid(false);
                    break;
                case KeyConstants.SWITCH_CAP:
                    // Caps lock only toggles when the input mode does not force uppercase; the
                    // press is consumed either way.
                    if ((inputMode & TextInput.UPPERCASE) == 0)
                    {
                        isCap = !isCap;
                    }
                    keyPressed = 0;
                    setValid(false);
                    break;
                case KeyConstants.SWITCH_SHIFT:
                    isShift = !isShift;
                    keyPressed = 0;
                    setValid(false);
                    break;
                case KeyConstants.SWITCH_CTRL:
                    // Ctrl toggles without calling setValid(false), unlike the other switches.
                    isCtrl = !isCtrl;
                    keyPressed = 0;
                    break;
                case KeyConstants.SWITCH_FRENCH:
                    isFrench = !isFrench;
                    keyPressed = 0;
                    setValid(false);
                    break;
                // Del moves the input's cursor one place to the right. Only if the cursor index
                // actually grew is VK_CLEAR sent in place of Del; at the end of the text, nothing
                // is sent.
                case KeyConstants.VK_DEL:
                    int prevCursorIndex = 0;
                    int newCursorIndex = 0;
                    if (attachedInput != null)
                    {
                        if (attachedInput is TextInput)
                        {
                            prevCursorIndex = ((TextInput)attachedInput).getCursorIndex();
                            ((TextInput)attachedInput).setCursorIndex(prevCursorIndex + 1);
                            newCursorIndex = ((TextInput)attachedInput).getCursorIndex();
                        }
                        else if (attachedInput is TextInputView)
                        {
                            prevCursorIndex = ((TextInputView)attachedInput).getCursorIndex();
                            ((TextInputView)attachedInput).setCursorIndex(prevCursorIndex + 1, true);
                            newCursorIndex = ((TextInputView)attachedInput).getCursorIndex();
                        }
                    }
                    if (prevCursorIndex < newCursorIndex)
                    {
                        keyPressed = KeyConstants.VK_CLEAR;
                    }
                    else
                    {
                        keyPressed = 0;
                    }
                    break;
            }
            if (keyPressed != 0)
            {
                // The alpha enter key covers two cells, so both (2, 12) and (3, 11) are repainted.
                // Any other key repaints just its pressed cell, which is valid because keyDownVal
                // is nonzero only while a cell is held.
                if (!isNum && keyPressed == KeyConstants.VK_FIRE)
                {
                    repaint(2, 12);
                    repaint(3, 11);
                }
                else
                {
                    repaint(this.keyDownRow, this.keyDownCol);
                }
                // Shift, Ctrl and French act on one key only, so they are cleared once a key has
                // been sent.
                if (this.keyDownVal != KeyConstants.SWITCH_NUM
                        && this.keyDownVal != KeyConstants.SWITCH_SHIFT
                        && this.keyDownVal != KeyConstants.SWITCH_CTRL
                        && this.keyDownVal != KeyConstants.SWITCH_FRENCH)
                {
                    if (isShift)
                    {
                        isShift = false;
                        setValid(false);
                    }
                    if (isCtrl)
                    {
                        isCtrl = false;
                        setValid(false);
                    }
                    if (isFrench)
                    {
                        isFrench = false;
                        setValid(false);
                    }
                }
                if (attachedInput != null)
                {
                    // The input may return a different code. That result, not the original key, is
                    // what this view's onKeyPressed sees.
                    keyPressed = attachedInput.onKeyPressed(keyPressed);
                }
                onKeyPressed(keyPressed);
            }
            // The press always ends here, so no cell stays highlighted by value after the next
            // repaint.
            this.keyDownVal = 0;
            return true;
        }
    }
}
