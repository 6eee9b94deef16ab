/*
 * Exercises org.json.me's JSONObject and JSONArray: a parse-and-print round trip, rejection of
 * malformed text, unquoted keys, optInt's string conversion and defaults, get on missing or
 * mistyped keys, put with null, and decimals under a comma culture. Each test builds its own
 * objects. The test that changes the thread's culture restores it in finally.
 */
using System.Globalization;
using System.Threading;
using org.json.me;
using Xunit;

public class JsonTests
{
	[Fact]
	public void ParsesAndPrintsBack()
	{
		string text = "{\"id\":\"7\",\"t\":1700000000123,\"r\":2.5,\"ok\":false,\"n\":null,"
			+ "\"s\":\"a\\\"b\\\\c\\n\\u00e9\",\"root\":{\"contents\":[{\"id\":\"8\"},[1,2],\"x\"]}}";
		JSONObject jo = new JSONObject(text);
		for (int pass = 0; pass < 2; pass++)
		{
			Assert.Equal("7", jo.getString("id"));
			Assert.Equal(1700000000123L, jo.optLong("t"));
			Assert.Equal(2.5, jo.opt("r"));
			Assert.False(jo.optBoolean("ok"));
			// A JSON null reads as the JSONObject.NULL marker, not as a missing key.
			Assert.Equal(JSONObject.NULL, jo.opt("n"));
			Assert.Equal("a\"b\\c\n\u00e9", jo.getString("s"));
			JSONArray contents = jo.getJSONObject("root").getJSONArray("contents");
			Assert.Equal("8", contents.getJSONObject(0).getString("id"));
			Assert.Equal(2, contents.getJSONArray(1).getInt(1));
			Assert.Equal("x", contents.getString(2));
			jo = new JSONObject(jo.ToString());
		}
	}

	[Theory]
	[InlineData("{\"a\":1")]
	[InlineData("{\"a\" 1}")]
	[InlineData("{\"a\":\"x}")]
	[InlineData("{\"a\":}")]
	[InlineData("[1]")]
	public void MalformedTextThrows(string text)
	{
		// The texts fail in turn on an unclosed object, a missing colon, an unterminated string, a
		// missing value, and an array where an object is required.
		Assert.Throws<JSONException>(() => new JSONObject(text));
	}

	[Fact]
	public void ReadsTheAppsUnquotedKeys()
	{
		// Unquoted keys parse like quoted ones; values holding colons and slashes stay quoted.
		JSONObject jo = new JSONObject("{id: \"file:///\",name: \"My videos\",type: 3,isCategory: true}");
		Assert.Equal("file:///", jo.optString("id"));
		Assert.Equal("My videos", jo.optString("name"));
		Assert.Equal(3, jo.optInt("type"));
		Assert.True(jo.optBoolean("isCategory"));
	}

	[Fact]
	public void OptIntReadsNumericStringsElseDefault()
	{
		JSONObject jo = new JSONObject().put("type", "3").put("name", "x");
		Assert.Equal(3, jo.optInt("type"));
		// After a print and a parse, "3" is still a string and still converts, so the default 4 is
		// not used.
		Assert.Equal(3, new JSONObject(jo.ToString()).optInt("type", 4));
		// A string that is not a number falls back to the default instead of throwing.
		Assert.Equal(4, jo.optInt("name", 4));
		Assert.Equal(-1, jo.optInt("missing", -1));
	}

	[Fact]
	public void GetOnMissingKeyThrows()
	{
		JSONObject jo = new JSONObject("{\"status\":\"x\"}");
		Assert.Throws<JSONException>(() => jo.getString("id"));
		Assert.Throws<JSONException>(() => jo.getInt("id"));
		// getInt on a non-numeric string throws just as on a missing key, while optString on a
		// missing key gives "" or the default passed.
		Assert.Throws<JSONException>(() => jo.getInt("status"));
		Assert.Throws<JSONException>(() => jo.getJSONArray("contents"));
		Assert.Throws<JSONException>(() => jo.getJSONObject("ALL VIDEO CLIPS"));
		Assert.Equal("", jo.optString("id"));
		Assert.Null(jo.optString("id", null));
	}

	[Fact]
	public void PutNullRemovesTheKey()
	{
		JSONObject jo = new JSONObject("{url: \"u\", savedMediaTime: 5}");
		// The cast selects the string overload. Putting null deletes the key, so it is gone from
		// ToString too.
		jo.put("url", (string)null);
		Assert.Null(jo.opt("url"));
		Assert.Equal("{\"savedMediaTime\":5}", jo.ToString());
	}

	[Fact]
	public void ArrayKeepsAFractionPutAtAnIndexAndReadsDecimalsInAnyCulture()
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		try
		{
			// de-DE writes decimals with a comma. These pass only if "2.5" is read, and put(1,
			// 2.5) keeps its fraction, whatever the thread's culture. The put at index 1 replaces
			// the 1.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			JSONArray ja = new JSONArray("[\"2.5\", 1]");
			Assert.Equal(2.5, ja.getDouble(0));
			ja.put(1, 2.5);
			Assert.Equal(2.5, ja.getDouble(1));
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}
}
