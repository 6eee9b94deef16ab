/*
 * Drives the whole app through AppHarness with no content server reachable. Right after start the
 * content is the splash view, and a sign-in failure dialog follows. Pressing Return on that dialog
 * leaves the app offline in the media view showing "My videos". Each test dismisses this dialog
 * first and then checks offline behaviour: a stored favourite, and the local video listing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using com.lanmevel.wm.lorvirex;
using org.json.me;
using Xunit;

public class StartTests
{
    [Fact]
    public void WithNoServerTheLoginFailedDialogGoesOfflineToMyVideos()
    {
        using (AppHarness h = new AppHarness(false))
        {
            h.start();
            Assert.IsType<ViewSplash>(h.content);
            // The dialog appears only after start has returned, so the test polls for it instead
            // of asserting at once.
            h.waitFor(() => h.dialog is AppDialog);
            Assert.Contains("Sign-in failed", AppHarness.text(h.dialog));
            h.key(Keys.Return);
            Assert.IsType<ViewMedia>(h.content);
            Assert.Contains("My videos", AppHarness.text(h.content));
        }
    }

    [Fact]
    public void OfflineAFavouriteAddedWithNoListStoredStartsTheList()
    {
        using (AppHarness h = new AppHarness(false))
        {
            h.start();
            h.waitFor(() => h.dialog is AppDialog);
            h.key(Keys.Return);
            // The favourite goes through the same action handler a button would use; the test then
            // checks both the in-memory list and the file written under cache/app_faves.
            App.actionHandler(App.BUTTON_ADD_TO_FAVES, new JSONObject("{id: \"101\", name: \"Morning headlines\", type: 3}"));
            Assert.Equal(1, App.getFavesByType(App.CONTENT_TYPE_VIDEO_CLIPS).Length);
            Assert.Contains("Morning headlines", File.ReadAllText(AppHarness.dir + "cache/app_faves"));
        }
    }

    [Fact]
    public void MyVideosListsTheVideoFilesUnderMyDocumentsAndNoOthers()
    {
        // A unique folder name keeps runs from seeing one another's files, and the finally block
        // removes the folder even when an assertion fails.
        string folder = "/My Documents/test-" + Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(folder + "/beach.3gp", new byte[16000]);
        File.WriteAllBytes(folder + "/party.mp4", new byte[16000]);
        // The text file is the control case that must be left out of the listing.
        File.WriteAllText(folder + "/notes.txt", "not a video");
        try
        {
            using (AppHarness h = new AppHarness(false))
            {
                h.start();
                h.waitFor(() => h.dialog is AppDialog);
                h.key(Keys.Return);
                h.key(Keys.Return);
                // The listing fills in after the key press, so the test waits for one expected
                // name before reading the whole text.
                h.waitFor(() => AppHarness.text(h.content).Contains("beach.3gp"));
                string shown = AppHarness.text(h.content);
                Assert.Contains("party.mp4", shown);
                Assert.DoesNotContain("notes.txt", shown);
            }
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
