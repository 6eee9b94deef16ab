/*
 * A countdown dialog that, once per second, replaces itself with a new instance showing one second
 * less; its message has "<x>" replaced by the seconds left. When the last second passes it
 * dismisses itself if nothing is playing. Otherwise it closes the player, goes back if the
 * player's section is the current one, and offers a dialog to resume the content.
 */
namespace com.lanmevel.wm.lorvirex
{

	using System;

	using JSONObject = org.json.me.JSONObject;
	using PRIVOLIXCanvas = com.lanmevel.wm.toolkit.ui.PRIVOLIXCanvas;

	using ActionButton = com.lanmevel.wm.component.ActionButton;

	public class DialogResume : AppDialog
	{

		/// <summary>
		/// A single static OK button is shared by every instance.
		/// </summary>
		public static readonly ActionButton btnResume = new ActionButton(App.ACTION_RESET_STREAMING_TIMEOUT, null, App.getString(App.BUTTON_OK));

		private int delay;
		private int frameCounter;

		public DialogResume(int delay) : base("", App.replaceString(App.getString(App.DIALOG_REMIND_TEXT), "<x>", Convert.ToString(delay)), btnResume)
		{
			this.delay = delay;
		}

		public override void onNextFrame()
		{
			frameCounter++;
			// Each instance starts counting at 0, so this fires once per instance, one second's
			// worth of frames after it first receives frames.
			if (frameCounter == PRIVOLIXCanvas.getFramePerSecond())
			{
				if (delay > 1)
				{
					App.showDialog(new DialogResume(delay - 1));
				}
				else
				{
					if (App.viewNowPlaying == null)
					{
						App.dismissDialog();
					}
					else
					{
						// The section index and content are read before closePlayer, so they are
						// still at hand for the section check and the resume button.
						int sectionIndex = App.viewNowPlaying.getSectionIndex();
						JSONObject content = App.viewNowPlaying.contentToPlay;
						App.closePlayer();
						if (sectionIndex == App.getSectionIndex())
						{
							App.goBack();
						}
						App.showDialog(new AppDialog("", App.getString(App.DIALOG_RESUME_FROM_TIMEOUT), new ActionButton(App.ACTION_OPEN, content, App.getString(App.BUTTON_RESUME)), new ActionButton(App.BUTTON_CANCEL)));
					}
				}
			}
		}
	}

}
