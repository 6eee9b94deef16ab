/*
 * Checks App's static rules directly, without starting the app: which package makes an item
 * accessible, how updatePackages merges the server's packages into App.appData, how
 * updateJSONObject pushes a type and packages down a category tree, when a favourite reply drops
 * its pending entry, and how prices and the clock are formatted per locale. Tests that read
 * App.appData or App.appFaves set them first, so no test depends on another's leftovers.
 * App.LOCALE is put back in a finally block.
 */
using System;
using System.Globalization;
using System.Text;
using com.lanmevel.wm.lorvirex;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;
using Xunit;

/// <summary>
/// The rules the server jobs rest on: package access, data inheritance, pending favourites, and
/// prices and the clock in both locales.
/// </summary>
public class AppRulesTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this path is set before every test, including
	/// tests that never write a file.
	/// </summary>
	public AppRulesTests()
	{
		// Replies write the favourites file under the app's folder.
		PRIVOLIXApplication.path = AppHarness.dir.TrimEnd('/');
	}

	/// <summary>
	/// Parses the item text and returns what App grants for it: the cases below show "" for a free
	/// item, the granting code for an accessible one and null for a locked one.
	/// </summary>
	private static string access(string content)
	{
		return App.getFeaturCodeAccessable(new JSONObject(content));
	}

	[Fact]
	public void AnItemIsFreeWithoutPackagesLockedUnlessOneOfItsPackagesIsAccessible()
	{
		// Package A is stored with status 0 and B with status 1, and only B counts as accessible
		// in the asserts below.
		App.appData = new JSONObject("{packages: [{featureCode: \"A\", status: 0}, {featureCode: \"B\", status: 1}]}");
		// A missing packages key and an empty packages array both mean free, returned as the empty
		// string.
		Assert.Equal("", access("{id: \"1\"}"));
		Assert.Equal("", access("{id: \"1\", packages: []}"));
		Assert.Equal("B", access("{id: \"1\", packages: [\"A\", \"B\"]}"));
		// Neither A, with status 0, nor a code absent from appData grants access, so the item is
		// locked and null comes back.
		Assert.Null(access("{id: \"1\", packages: [\"A\", \"UNKNOWN\"]}"));
		Assert.Equal("file://", access("{id: \"file://clip.3gp\", packages: [\"A\"]}"));
	}

	[Fact]
	public void NewPackagesKeepAKnownStatusAndDropPackagesTheServerNoLongerSends()
	{
		// A keeps its stored status 1. B is new and gets 0. C keeps the status the server sent.
		// OLD is absent from the new list and is dropped, and the order follows the server's list.
		App.appData = new JSONObject("{packages: [{featureCode: \"A\", status: 1}, {featureCode: \"OLD\", status: 1}]}");
		App.updatePackages(new JSONArray("[{featureCode: \"A\"}, {featureCode: \"B\"}, {featureCode: \"C\", status: 1}]"));
		Assert.Equal("[{\"featureCode\":\"A\",\"status\":1},{\"featureCode\":\"B\",\"status\":0},{\"featureCode\":\"C\",\"status\":1}]",
			App.appData.getJSONArray("packages").ToString());
		// A null list leaves the stored packages untouched, still the three from above.
		App.updatePackages(null);
		Assert.Equal(3, App.appData.getJSONArray("packages").Length);

		App.appData = new JSONObject("{packages: [{featureCode: \"A\"}]}");
		// With no argument the stored list is processed again, and a package without a status gets
		// ACCESS_NO.
		App.updatePackages();
		Assert.Equal(App.ACCESS_NO, App.getPackageById("A").getInt("status"));
		App.appData = new JSONObject();
		// With no packages key at all, the call still creates an empty array; getJSONArray would
		// throw on a missing key.
		App.updatePackages();
		Assert.Equal(0, App.appData.getJSONArray("packages").Length);
	}

	[Fact]
	public void CategoriesTakeTheRootTypeAndItemsTheirCategorysPackagesAtEveryDepth()
	{
		// The root and sub have type -1 and hold contents. Deep has no packages of its own, while
		// own brings Q.
		JSONObject root = new JSONObject("{type: -1, packages: [\"P\"], contents: ["
			+ "{id: \"sub\", type: -1, contents: [{id: \"deep\", type: 3}]},"
			+ "{id: \"own\", type: 3, packages: [\"Q\"]}]}");
		// Each type -1 entry takes the type passed in and is marked isCategory. Deep ends as
		// CONTENT_TYPE_VIDEO_CLIPS. Entries without packages take their parent's, so deep gets P
		// through sub, two levels down, while own keeps Q.
		App.updateJSONObject(root, App.CONTENT_TYPE_LIVE_VIDEO);
		JSONObject sub = root.getJSONArray("contents").getJSONObject(0);
		Assert.Equal(App.CONTENT_TYPE_LIVE_VIDEO, sub.getInt("type"));
		Assert.True(sub.optBoolean("isCategory"));
		Assert.Equal("[\"P\"]", sub.getJSONArray("packages").ToString());
		JSONObject deep = sub.getJSONArray("contents").getJSONObject(0);
		Assert.Equal(App.CONTENT_TYPE_VIDEO_CLIPS, deep.getInt("type"));
		Assert.Equal("[\"P\"]", deep.getJSONArray("packages").ToString());
		Assert.Equal("[\"Q\"]", root.getJSONArray("contents").getJSONObject(1).getJSONArray("packages").ToString());
	}

	/// <summary>
	/// A favourite change waiting for the server stays pending after a failed reply, except an add
	/// answered 8 (already there) or a remove answered 2 (not there), which are final.
	/// </summary>
	[Theory]
	[InlineData(AppUserAgent.ACTION_FAVES_ADD, 1, false)]
	[InlineData(AppUserAgent.ACTION_FAVES_ADD, 8, false)]
	[InlineData(AppUserAgent.ACTION_FAVES_ADD, 2, true)]
	[InlineData(AppUserAgent.ACTION_FAVES_REMOVE, 2, false)]
	[InlineData(AppUserAgent.ACTION_FAVES_REMOVE, 8, true)]
	public void APendingFavouriteIsDroppedOnlyOnAFinalReply(int action, int status, bool kept)
	{
		App.appData = new JSONObject();
		JSONObject pending = new JSONObject("{id: \"101\", type: 3}");
		App.appFaves = new JSONObject();
		App.appFaves.put("pendingContents", new JSONArray().put(new JSONObject("{id: \"102\", type: 3}")).put(pending));
		// The reply body holds only a status. The object passed with it is the very entry stored
		// second in pendingContents.
		new AppUserAgent("test", 1024, null).onActionResponse(action, Encoding.ASCII.GetBytes("{status: " + status + "}"), pending, null);
		JSONArray left = App.appFaves.getJSONArray("pendingContents");
		// The other pending entry, 102, stays first whatever the reply; only the answered entry
		// may go.
		Assert.Equal("102", left.getJSONObject(0).getString("id"));
		Assert.Equal(kept ? 2 : 1, left.Length);
	}

	[Fact]
	public void PricesAndTheClockFollowTheLocale()
	{
		string locale = App.LOCALE;
		try
		{
			// In en-CA the value is in hundredths, with the sign first and a point: 1999 gives
			// $19.99, and 5 gives $0.05 with a zero before the point.
			App.LOCALE = "en-CA";
			Assert.Equal("$19.99", App.priceToString(1999));
			Assert.Equal("$0.05", App.priceToString(5));
			assertClock("h:mm tt");
			// In fr-CA the sign comes last after a space and the decimal mark is a comma. The
			// clock is 24-hour, so 2:05 pm shows as 14 h 05.
			App.LOCALE = "fr-CA";
			Assert.Equal("19,99 $", App.priceToString(1999));
			Assert.Equal("0,05 $", App.priceToString(5));
			assertClock("H' h 'mm");
		}
		finally
		{
			// LOCALE is static, so it is restored even after a failed assert, leaving other tests
			// the locale they started with.
			App.LOCALE = locale;
		}
	}

	/// <summary>
	/// The clock shows now in the given format (either side of a minute's turn).
	/// </summary>
	private static void assertClock(string format)
	{
		// InvariantCulture fixes the tt designator as AM or PM, so the en-CA clock must match
		// those whatever the machine's culture.
		string before = DateTime.Now.ToString(format, CultureInfo.InvariantCulture);
		string shown = App.getTimeString();
		Assert.Contains(shown, new[] { before, DateTime.Now.ToString(format, CultureInfo.InvariantCulture) });
	}
}
