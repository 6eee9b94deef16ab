using com.lanmevel.wm.toolkit.ui;
using Xunit;

public class TextInputTests
{
	// KeypadView sizes itself from PRIVOLIXApplication.canvas, which only the protected
	// PRIVOLIXApplication constructor creates.
	class TestApp : PRIVOLIXApplication
	{
	}

	static TextInputTests()
	{
		if (PRIVOLIXApplication.canvas == null)
		{
			new TestApp();
		}
	}

	static void tap(KeypadView keypad, int row, int col)
	{
		int x = (KeypadView.coxAlpha[row][col] + KeypadView.coxAlpha[row][col + 1]) / 2;
		int y = (KeypadView.coyAlpha[row] + KeypadView.coyAlpha[row + 1]) / 2;
		keypad.onPointerPressed(x, y);
		keypad.onPointerReleased(x, y);
	}

	[Fact]
	public void TypingThroughKeypadView()
	{
		TextInput ti = new TextInput(0, 0, 100, 20);
		KeypadView keypad = new KeypadView(ti);
		tap(keypad, 2, 6); // h
		tap(keypad, 1, 8); // i
		tap(keypad, 4, 7); // left
		tap(keypad, 3, 0); // shift, for one key
		tap(keypad, 3, 7); // M
		Assert.Equal("hMi", ti.getText());
		tap(keypad, 0, 13); // backspace
		Assert.Equal("hi", ti.getText());
		tap(keypad, 2, 0); // caps stays on
		tap(keypad, 2, 1); // A
		tap(keypad, 2, 2); // S
		Assert.Equal("hASi", ti.getText());
		Assert.False(ti.isConfirmed());
		tap(keypad, 2, 12); // enter confirms and closes the keypad
		Assert.True(ti.isConfirmed());
		Assert.False(keypad.isVisible());
	}

	[Fact]
	public void MaxCharactersLimitsTypingOnly()
	{
		TextInput ti = new TextInput(0, 0, 100, 20);
		ti.setMaxCharacters(2);
		ti.onKeyPressed('a');
		ti.onKeyPressed('b');
		Assert.Equal(KeyConstants.CONSUMED, ti.onKeyPressed('c'));
		Assert.Equal("ab", ti.getText());
		// A longer text set by the owner is kept whole.
		ti.setText("abcd");
		ti.onKeyPressed('e');
		Assert.Equal("abcd", ti.getText());
	}

	[Fact]
	public void DelAtEndDeletesNothingBecauseCursorIsClamped()
	{
		TextInput ti = new TextInput(0, 0, 100, 20);
		ti.setText("ab");
		KeypadView keypad = new KeypadView(ti);
		tap(keypad, 2, 0); // caps: the upper page holds Del
		tap(keypad, 0, 13);
		Assert.Equal("ab", ti.getText());
		ti.setCursorIndex(-3);
		Assert.Equal(0, ti.getCursorIndex());
		tap(keypad, 0, 13);
		Assert.Equal("b", ti.getText());
	}

	[Fact]
	public void KeysThatCannotActAreReturnedToTheParent()
	{
		TextInput ti = new TextInput(0, 0, 100, 20);
		ti.setText("a");
		Assert.Equal(KeyConstants.VK_RIGHT, ti.onKeyPressed(KeyConstants.VK_RIGHT));
		Assert.Equal(KeyConstants.CONSUMED, ti.onKeyPressed(KeyConstants.VK_LEFT));
		Assert.Equal(KeyConstants.VK_LEFT, ti.onKeyPressed(KeyConstants.VK_LEFT));
		Assert.Equal(KeyConstants.VK_CLEAR, ti.onKeyPressed(KeyConstants.VK_CLEAR));
		Assert.Equal("a", ti.getText());
	}
}
