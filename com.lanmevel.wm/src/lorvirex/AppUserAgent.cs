/*
 * Builds the gateway requests for each client operation and handles every reply. The operations
 * are sign-in, demo data, categories, deep links, search, favorites, ratings, icons, content URLs,
 * subscriptions, help text and logoff. Each public method assembles a relative "app?action=N&..."
 * URL and hands it to the base actionRequest (or actionExternalRequest for absolute URLs) with a
 * dispatch code, a user object and a timeout. Replies come back through onActionResponse, which
 * parses JSON, reads its "status" field and switches on the dispatch code. The fields subscriberId
 * and sessionId are refreshed from the sign-in and demo-load replies and appended to later
 * requests. staticParameters is built once and appended to nearly every URL.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using com.lanmevel.wm.component;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.toolkit.util;
using org.json.me;
namespace com.lanmevel.wm.lorvirex
{

    
public class AppUserAgent:PRIVOLIXUserAgent, PRIVOLIXActionListener
{
    /// <summary>
    /// Timeout values passed with each request. Search and subscribe use ACTION_SEARCH_TIMEOUT,
    /// redirect and logoff have their own shorter values, and every other request uses
    /// ACTION_REQUEST_TIMEOUT.
    /// </summary>
    public const int ACTION_REQUEST_TIMEOUT = 45000;
    public const int ACTION_SEARCH_TIMEOUT = 90000;
	public const int ACTION_REDIRECT_TIMEOUT = 15000;
     public const int ACTION_LOGOFF_TIMEOUT = 7000;
	///////////////////////////////////////////////////////////////////////////////////
	// Result code definitions
	///////////////////////////////////////////////////////////////////////////////////
	
	public const int STATUS_FAILED = 0;
	/// <summary>
	/// Compared with the "status" field of a parsed reply; a reply that lacks the field is treated
	/// as STATUS_FAILED.
	/// </summary>
	public const int STATUS_SUCCESS = 1;
	public const int STATUS_NO_DATA = 2;
	
	///////////////////////////////////////////////////////////////////////////////////
	// Action code definitions
	///////////////////////////////////////////////////////////////////////////////////
	
	public const int ACTION_REDIRECT = 0;
	/// <summary>
	/// Dispatch codes passed with each request and handed back to onActionResponse to pick a
	/// branch. Most are also sent as the "action=" value, but sign-in sends 105, subscribe 104,
	/// help text 107 and recommended categories 9, while deep links send 4 and consume sends 7.
	/// </summary>
	public const int ACTION_LOGOFF = 2;
	public const int ACTION_CONTENTS = 4;
	public const int ACTION_DEEPLINK_CONTENTS = 5;
	public const int ACTION_CONTENT_URL = 7;
	public const int ACTION_SEARCH = 8;
	public const int ACTION_FAVORITES = 10;
	public const int ACTION_CONSUME = 11;
	public const int ACTION_MORE_LIKE_THIS = 12;
	public const int ACTION_RATE = 13;
	public const int ACTION_FAVES_ADD = 14;
	public const int ACTION_FAVES_REMOVE = 15;
	public const int ACTION_CONTENT_ICON = 18;
	public const int ACTION_SUBSCRIBE = 24;
	
	public const int ACTION_EVERYTHING = 26;
	public const int ACTION_HELP_TEXT = 27;
	/// <summary>
	/// Used only as the dispatch code for the absolute demo-content request; it never appears in a
	/// gateway URL.
	/// </summary>
	public const int ACTION_LOAD_FROM_FILE = 99;
	
	///////////////////////////////////////////////////////////////////////////////////
	// Fields
	///////////////////////////////////////////////////////////////////////////////////
	
	private String subscriberId;
	/// <summary>
	/// Set only from the ACTION_LOAD_FROM_FILE and ACTION_EVERYTHING replies. Before either arrives
	/// it is null, and C# string concatenation turns null into nothing, so logoff would send an
	/// empty sessionId value.
	/// </summary>
	private String sessionId;
	
	/// <summary>
	/// Device and application query string built once by the static constructor and appended after
	/// the network parameter in almost every URL.
	/// </summary>
	private static String staticParameters;

    /// <summary>
    /// Joins the network, static and subscriberParameters parts into one suffix; the request
    /// builders below concatenate the network and static parts inline.
    /// </summary>
    private String extraParameters()
    {
        return "&network=" + App.getNetwork() + staticParameters + subscriberParameters;
    }

    private String subscriberParameters = "";
	
    /// <summary>
    /// Every request made through the base uses GET. subscriberId starts from the persisted
    /// "lanmevelId", or null when none is stored; a null id makes later URLs carry an empty
    /// subscriberId value.
    /// </summary>
    public AppUserAgent(System.String name, int cacheSize, System.String serverUrl):base(name, cacheSize, serverUrl, "GET")
    {
        subscriberId = App.appData.optString("lanmevelId", null);
    }
    
	///////////////////////////////////////////////////////////////////////////////////
	// Determines the initial content to load when demo version is activated.
	// Like in appdummy xml handler, user demo content url when load content from file.
	///////////////////////////////////////////////////////////////////////////////////
	public void  getContentFromFile(System.String demoContentUrl)
	{
		// We only allow http:// content to make it consistent with the appdummy xml handling.
		if (demoContentUrl.StartsWith("http://"))
		{
			PRIVOLIXUserAgent.actionExternalRequest(this, ACTION_LOAD_FROM_FILE, demoContentUrl, requestMethod, "", demoContentUrl, ACTION_REQUEST_TIMEOUT);
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////////
	// Determines the initial content to load, like sign in if already a subscriber.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  getRedirectUrl()
	{
		String url = App.getAppProperty("Bell-Redirect-Url");
		if (url==null)
            return;

		String newUrl = url;
		String parameters = "";
		int i = url.IndexOf('?');
		if (i > 0)
		{
			newUrl = url.Substring(0, i);
			parameters = url.Substring(i + 1);
		}
		// Only a failed redirect is acted on by onActionResponse; a successful one falls outside
		// every branch of the switch.
		actionExternalRequest(this, ACTION_REDIRECT, newUrl, "GET", parameters, null, ACTION_REDIRECT_TIMEOUT);
	}

    	///////////////////////////////////////////////////////////////////////////////////
	// Sends a logoff request to the server.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  logoff()
	{
		String relativeUrl = "app?action=" + ACTION_LOGOFF + "&sessionId=" + sessionId;
		// Whatever happens to this request, onActionResponse ends in PRIVOLIXApplication.exitApp,
		// on a null response and on any parsed status alike.
		actionRequest(this, false, ACTION_LOGOFF, relativeUrl, null, ACTION_LOGOFF_TIMEOUT);
	}
// logoff
	
	///////////////////////////////////////////////////////////////////////////////////
	// Gets the list of user favorites.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  favesList(AppDataView view)
	{
		String relativeUrl = "app?action=" + ACTION_FAVORITES + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		// The view is passed along as the user object, but the ACTION_FAVORITES branch does not
		// read it. That branch refreshes App.appFaves and, during sign-in, continues to preload.
		actionRequest(this, false, ACTION_FAVORITES, relativeUrl, view, ACTION_REQUEST_TIMEOUT);
	}
// favesList
	
	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to add a content to the user's favorites.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  favesAdd(JSONObject content)
	{
		String contentId = content.optString("id");
		int type = content.optInt("type");
		
		String relativeUrl = "app?action=" + ACTION_FAVES_ADD;
		// Categories are sent by categoryId with catContext (default "1"), items by contentId. For
		// example {id:"42", type:3, isCategory:true} gives
		// "app?action=14&catContext=1&categoryId=42&typeId=3&network=...".
		relativeUrl += (content.optBoolean("isCategory") ? ("&catContext=" + content.optString("catContext", "1") + "&categoryId=" + contentId) : ("&contentId=" + contentId));
		relativeUrl += "&typeId=" + type;
		relativeUrl += "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		// The content object itself is the user object. The reply branch matches it by reference
		// against the pending favorites queue, so the same instance must be passed if it is
		// retried.
		actionRequest(this, false, ACTION_FAVES_ADD, relativeUrl, content, ACTION_REQUEST_TIMEOUT);
	}
// favesAdd
	
	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to remove a content from the user's favorites.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  favesRemove(JSONObject content)
	{
		String contentId = content.optString("id");
		int type = content.optInt("type");
		
		String relativeUrl = "app?action=" + ACTION_FAVES_REMOVE;
		// Unlike favesAdd, a category removal always sends typeId=-1 rather than the item type. A
		// non-category {id:"42", type:3} gives "...&contentId=42&typeId=3...".
		relativeUrl += (!content.optBoolean("isCategory") ? ("&contentId=" + contentId + "&typeId=" + type) : ("&catContext=" + content.optString("catContext", "1") + "&categoryId=" + contentId + "&typeId=-1"));
		relativeUrl += "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		actionRequest(this, false, ACTION_FAVES_REMOVE, relativeUrl, content, ACTION_REQUEST_TIMEOUT);
	}
// favesRemove
	
	public void  getEverything()
	{
		// Reads the stored update time and locale that the ACTION_EVERYTHING branch writes back
		// after a successful sign-in.
		long lastUpdateTime = App.appData.optLong("categoriesLastUpdatedTime", 0L);
		String locale = App.appData.optString("categoriesLocale");
		// Sign-in request. categoriesLastUpdatedTime is sent only when the stored categoriesLocale
		// matches App.LOCALE and is 0 otherwise; a stored "en" with a current "fr" sends 0. A
		// missing subscriber sends subscriberId=0, and brwChrgOk=1 is added only when
		// allowNoDataPlan is set.
		String relativeUrl = "app?action=105" + (App.allowNoDataPlan ? "&brwChrgOk=1" : "") + "&clientVersion=" + App.APPLICATION_VERSION + "&clientBuild=" + App.APPLICATION_BUILD + (subscriberId != null ? ("&subscriberId=" + subscriberId) : "&subscriberId=0") + "&categoriesLastUpdatedTime=" + (locale.Equals(App.LOCALE)?lastUpdateTime:0) + "&network=" + App.getNetwork() + staticParameters;
        actionRequest(this, false, ACTION_EVERYTHING, relativeUrl, null, ACTION_REQUEST_TIMEOUT);
	}
	
	public void  getDeepLinkContents(String location)
	{
		try
		{
			// The category name is the text after the last '-': "clips-news" gives "news", and a
			// location with no '-' uses the whole string because -1 + 1 is 0. The name is placed
			// between quotes unescaped, so a quote in it makes JSONException, which is caught
			// below.
			JSONObject category = new JSONObject("{name: \"" + location.Substring(location.LastIndexOf('-') + 1) + "\", isCategory: true}");
			// French locales append "_fr" to the locator, so "clips-news" becomes "clips-news_fr".
			// The reply is dispatched as ACTION_DEEPLINK_CONTENTS even though the URL sends action
			// 4.
			String relativeUrl = "app?action=" + ACTION_CONTENTS + "&locator=" + location + (App.LOCALE.StartsWith("fr")?"_fr":"") + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
			actionRequest(this, false, ACTION_DEEPLINK_CONTENTS, relativeUrl, category, ACTION_REQUEST_TIMEOUT);
		}
		catch (JSONException ex)
		{
			App.showExceptionMessage(ex);
		}
	}
// getDeepLinkContents
	
	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to get the subcategories and/or content items for selected
	// category.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  getContents(JSONObject category)
	{
        // A null URL means getRequestString has already delivered a cached reply through
        // onActionResponse, so no request is sent and no loading screen is shown.
        String relativeUrl = getRequestString(category);
        if (relativeUrl != null)
        {
            // The loading screen is given the Thread returned by actionRequest.
            App.showLoading(null).setAction(actionRequest(this, false, ACTION_CONTENTS, relativeUrl, category, ACTION_REQUEST_TIMEOUT));
        }
    }

    /// <summary>
    /// Returns the gateway URL for a category, or null when a cached response has already been
    /// delivered. CAT_POPULAR_ID maps to the consume action and CAT_RECOMMENDED_ID to action 9.
    /// Any other id is a normal category lookup, with catContext defaulting to "1".
    /// </summary>
    private String getRequestString(JSONObject category)
    {
        String relativeUrl = null;
        String contentId = category.optString("id");
        // All three URL forms are dispatched by getContents as ACTION_CONTENTS, so popular and
        // recommended lists are handled and cached like ordinary categories.
        if (contentId.Equals(App.CAT_POPULAR_ID))
        {
            // top-ten list
            relativeUrl = "app?action=" + ACTION_CONSUME + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
        }
        else if (contentId.Equals(App.CAT_RECOMMENDED_ID))
        {
            // "Recommended"
            relativeUrl = "app?action=9" + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
        }
        else
        {
            relativeUrl = "app?action=" + ACTION_CONTENTS + "&categoryId=" + contentId + "&catContext=" + category.optString("catContext", "1") + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
        }

        // The cache key is the full relative URL, so a change to the network, staticParameters,
        // subscriberId or catContext misses earlier entries. A hit is delivered at once with
        // failedReason "fromCache", which tells the ACTION_CONTENTS branch not to store it again.
        byte [] buff = PRIVOLIXUserAgent.readFromCache(relativeUrl);
        if (buff != null)
        {
            onActionResponse(ACTION_CONTENTS, buff, category, "fromCache");
            return null;
        }
        return relativeUrl;
    }

	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to get the URL of a content.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  getContentUrl(JSONObject content, String featureCodeAccessable)
	{
		// featureCodeAccessable must not be null, because its Length is read; pass an empty string
		// to leave out the package parameter. A missing id or parentId is sent as "0", and
		// parentId is the value the ACTION_CONTENTS branch stamps on each item.
		String relativeUrl = "app?action=" + ACTION_CONTENT_URL + "&contentId=" + content.optString("id", "0") + "&categoryId=" + content.optString("parentId", "0") + "&typeId=" + content.optInt("type") + (featureCodeAccessable.Length > 0 ? ("&package=" + featureCodeAccessable) : "") + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
        App.showLoading(null).setAction(actionRequest(this, false, ACTION_CONTENT_URL, relativeUrl, content, ACTION_REQUEST_TIMEOUT));
	}
	
	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to more like this for the content.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  getMoreLikeThis(JSONObject content)
	{
		// The reply is stored on this same content object as "moreLikeThis"; no loading screen is
		// shown for this request.
		String relativeUrl = "app?action=" + ACTION_MORE_LIKE_THIS + "&contentId=" + content.optString("id", "0") + "&typeId=" + content.optInt("type") + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		actionRequest(this, false, ACTION_MORE_LIKE_THIS, relativeUrl, content, ACTION_REQUEST_TIMEOUT);
	}
	
	///////////////////////////////////////////////////////////////////////////////////
	// /app?action=7&contentId=[contentId]&typeId=[typeId]&network=[network]
	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to consume consented content to have the content url sent
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  consume(JSONObject content)
	{
		String featureCodeAccessable = App.getFeaturCodeAccessable(content);
		// Unlike getContentUrl, a null or empty feature code is tolerated here. A missing
		// encodingId or transId is sent as 0, and the URL uses action 7.
		String relativeUrl = "app?action=" + ACTION_CONTENT_URL + "&encodingId=" + content.optInt("encodingId") + "&transId=" + content.optInt("transId") + "&contentId=" + content.optString("id", "0") + "&typeId=" + content.optInt("type") + ((featureCodeAccessable != null && featureCodeAccessable.Length > 0)?("&package=" + featureCodeAccessable):"") + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		// Dispatched as ACTION_CONSUME with no user object; the switch in onActionResponse has no
		// branch for that code, so only the reply's parse happens.
		actionRequest(this, false, ACTION_CONSUME, relativeUrl, null, ACTION_REQUEST_TIMEOUT);
	}
// consume
	
	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to retrieve a content item's icon.
	///////////////////////////////////////////////////////////////////////////////////
	
	public Thread getContentIcon(ContentInfo ci)
	{
		JSONObject content = ci.getContent();
		String id = content.optString("id");
		if (id == null)
			return null;

		// A missing type is sent as 4.
		String relativeUrl = "app?action=" + ACTION_CONTENT_ICON + "&contentId=" + id + "&typeId=" + content.optInt("type", 4) + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		// The only request that passes true as the second argument. The returned Thread is given
		// back to the caller, and the ContentInfo travels as the user object so the reply can
		// store its image.
		return actionRequest(this, true, ACTION_CONTENT_ICON, relativeUrl, ci, ACTION_REQUEST_TIMEOUT);
	}

    /// <summary>
    /// Reads the ".png" file that the ACTION_CONTENT_ICON branch produces by renaming. For example
    /// type 3 and id "77" give "/cache/3-77.png". Ids that fail isFileNamePart return null, and any
    /// load error is logged and also yields null.
    /// </summary>
    public PNGImage getContentIconFromCache(JSONObject content)
    {
        PNGImage image = null;
        try
        {
            int type = content.optInt("type");
            String id = content.optString("id");
            if (!isFileNamePart(id))
                return null;
            String imageUrl = "/cache/" + type + "-" + id + ".png";
            image = PRIVOLIXApplication.loadIImage(imageUrl);
        }
        catch (Exception ex)
        {
            PRIVOLIXLogger.warning(ex.Message, ex);
        }
        return image;
    }

    private static bool isFileNamePart(String s)
    {
        // True only for a non-null string with no '/', '\\' or ':', so the id stays a single name
        // inside the cache folder: "12-x" passes, "a/b" and "c:x" do not.
        return s != null && s.IndexOf('/') < 0 && s.IndexOf('\\') < 0 && s.IndexOf(':') < 0;
    }

	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to rate a content item.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  rate(JSONObject content)
	{
		String contentId = content.optString("id");
		if (contentId == null)
			return ;

		// The rating sent is the content's own avgRating, so the caller must set it to the chosen
		// value first. The reply later overwrites it with the server average.
		String relativeUrl = "app?action=" + ACTION_RATE + "&rate=" + content.optInt("avgRating") + "&contentId=" + contentId + "&typeId=" + content.optInt("type", 4) + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		actionRequest(this, false, ACTION_RATE, relativeUrl, content, ACTION_REQUEST_TIMEOUT);
	}
	
	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to make a search with the keyword.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  search(String keyword)
	{
		String relativeUrl = "app?action=" + ACTION_SEARCH + "&searchQuery=" + keyword + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		// The keyword is also the user object, and the ACTION_SEARCH branch passes it to
		// ViewSearch.
		App.showLoading(null).setAction(actionRequest(this, false, ACTION_SEARCH, relativeUrl, keyword, ACTION_SEARCH_TIMEOUT));
	}
	
    // subscriptions
    public void subscribe(JSONObject pkg)
    {
        // A missing featureCode stops here with an error message instead of sending an empty price
        // code.
        String featureCode = pkg.optString("featureCode");
        if (featureCode == null)
        {
            App.showInfoMessage(App.getString(App.DIALOG_ERROR_TITLE), "featureCode is empty.");
            return;
        }
            
        String relativeUrl = "app?action=104" + "&priceCode=" + featureCode + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
        // Sent as action 104 with the search timeout. The package object comes back to the
        // ACTION_SUBSCRIBE branch, which reads its featureCode again.
        App.showLoading(null).setAction(actionRequest(this, false, ACTION_SUBSCRIBE, relativeUrl, pkg, ACTION_SEARCH_TIMEOUT));
    }
	
	
	///////////////////////////////////////////////////////////////////////////////////
	// Sends a request to get help text.
	///////////////////////////////////////////////////////////////////////////////////
	
	public void  getHelpText()
	{
		// Called from the sign-in branch when the help text timestamps show the stored copy is
		// missing or older.
		String relativeUrl = "app?action=107" + "&network=" + App.getNetwork() + staticParameters + "&subscriberId=" + subscriberId;
		actionRequest(this, false, ACTION_HELP_TEXT, relativeUrl, null, ACTION_REQUEST_TIMEOUT);
	}

	///////////////////////////////////////////////////////////////////////////////////
	// Implementation of Request Response Listener Methods
	///////////////////////////////////////////////////////////////////////////////////
    
    public void  onActionResponse(int action, byte[] response, System.Object paramUserDefined, System.Object failedReason)
	{
        // The outer catch swallows any exception from any branch. A failure leaves whatever steps
        // ran before it in place and shows nothing.
        try
        {
			// A null response means the request failed. Only redirect, logoff, sign-in, demo load
			// and sign-in-time favorites react to it; every other action returns quietly.
			if (response == null)
			{
				if (action == ACTION_REDIRECT)
				{
					String redirectUrl = null;
					if (failedReason != null)
					{
						String url = failedReason.ToString();
						if (url.StartsWith("http://") && url.EndsWith(".jad"))
						{
							redirectUrl = url;
						}
					}
					if (redirectUrl != null)
					{
						App.showNewVersionDialog((String)failedReason, true);
					}
				}
				else if (action == ACTION_LOGOFF)
				{
					// Exit even if communication failed.
					PRIVOLIXApplication.exitApp();
				}
				else if (action == ACTION_EVERYTHING)
				{
					App.showLoginFailedDialog();
				}
				else if (action == ACTION_LOAD_FROM_FILE)
				{
					App.showLoginFailedDialog();
				}
				else if (App.getState() == App.STATE_LOGIN_SUCCESS && action == ACTION_FAVORITES)
				{
					App.showLoginFailedDialog();
				}
				return ;
			}

			// Icon replies are raw image bytes rather than JSON, so they are handled before the
			// parse below.
			if (action == ACTION_CONTENT_ICON)
			{
				if (paramUserDefined != null && paramUserDefined is ContentInfo)
				{
					try
					{
						JSONObject content = ((ContentInfo) paramUserDefined).getContent();
						int type = content.optInt("type");
						String id = content.optString("id");
						if (!isFileNamePart(id))
							return ;
						// The image is saved without an extension, loaded, then renamed to ".png",
						// the name getContentIconFromCache reads. File.Move throws when the target
						// already exists, and the empty catch swallows that as it does any save or
						// load error.
						String imageUrl = "/cache/" + type + "-" + id;
						PRIVOLIXApplication.saveIImage(imageUrl, response);
						ContentInfo.setImage(PRIVOLIXApplication.loadIImage(imageUrl));
						File.Move(PRIVOLIXApplication.path + imageUrl, PRIVOLIXApplication.path + imageUrl + ".png");
					}
					catch (Exception)
					{
					}
				}
				return ;
			}

            JSONObject jsonResponse = null;
            int status = STATUS_FAILED;
			try
            {
                UTF7Encoding encoder = new UTF7Encoding();
				// Bytes are decoded with UTF7Encoding before parsing. A parse error shows the
				// exception and stops, and a reply with no "status" keeps STATUS_FAILED.
				jsonResponse = new JSONObject(encoder.GetString(response, 0, response.Length));
                status = jsonResponse.optInt("status", STATUS_FAILED);
            }
			catch (JSONException ex)
			{
				App.showExceptionMessage(ex);
				return ;
			}
			
			// Codes without a case here, such as a successful redirect or ACTION_CONSUME, end
			// after the parse with no effect.
			switch (action)
			{
				case ACTION_LOGOFF:
                    // Exit even if the response code is something else.
					PRIVOLIXApplication.exitApp();
					break;
				
				case ACTION_LOAD_FROM_FILE:
					App.appDataLoadFromFile = true;
					App.setState(App.STATE_LOGIN_SUCCESS);
					// The demo reply replaces all app data. When the reply lacks them, the
					// subscriber and session fall back to the fixed defaults given here.
					App.appData = jsonResponse;
                    subscriberId = jsonResponse.optString("lanmevelId", "88");
                    sessionId = jsonResponse.optString("sessionId", "<demo-session-id>");
					App.onLoadSuccess();
					break;

				case ACTION_EVERYTHING:
					// The reply's own status is ignored. Success is set locally only after the app
					// data has been updated, and anything else ends in the login-failed dialog.
					status = STATUS_FAILED;
					int upgradePolicy = jsonResponse.optInt("upgradePolicy", 0);
					// A positive upgradePolicy shows the new-version dialog, passing true only for
					// 1. A value of 0 shows a dialog whose only button exits, and a negative value
					// continues the login.
					if (upgradePolicy > 0)
					{
						String notifyUrl = jsonResponse.optString("notifyUrl");
						App.showNewVersionDialog(notifyUrl, upgradePolicy == 1);
					}
					else if (upgradePolicy == 0)
					{
						App.showDialog(new AppDialog("Contoso Media Player", "Coming soon...", new ActionButton(App.ACTION_LOGOFF, null, App.getString(App.BUTTON_EXIT))));
					}
					else
					{
                        // Check policy for logging in and going into browsing-ready mode.
						int browsingPlanStatus = jsonResponse.optInt("unlimitedBrowsingPlan", -1);
						// A missing field gives -1 and is not blocked. Only an explicit 0 without
						// allowNoDataPlan shows the menu, whose yes button opens the stored
						// browsingPlanURL and exits and whose no button continues the login.
						if (browsingPlanStatus == 0 && !App.allowNoDataPlan)
						{
							// No browsing plan and policy stops us.
							String url = App.appData.optString("browsingPlanURL", "http://profiler2.carrier.example");

							// Define available buttons
							ActionButton buttonForward = new ActionButton(App.ACTION_PLATFORM_REQUEST_AND_EXIT, url, App.getString(App.BUTTON_YES));
							ActionButton buttonBack = new ActionButton(App.ACTION_CONTINUE_LOGIN, null, App.getString(App.BUTTON_NO));

							// Show custom menu with configured buttons
							App.showMenu(new AppDialog(App.getString(App.DIALOG_NO_DATA_PLAN_TITLE), App.getString(App.DIALOG_NO_DATA_PLAN_TEXT), buttonForward, buttonBack));
						}
						else
						{
							// Policy doesn't prevent access.
							String newSubscriberId = jsonResponse.optString("lanmevelId", subscriberId);
							if (newSubscriberId == null)
							{
								App.showLoginFailedDialog();
								break;
							}

							// The state is set before the data update and stays set even if the
							// update throws and the login-failed dialog appears.
							App.setState(App.STATE_LOGIN_SUCCESS);
							try
							{
								// A new or changed subscriber takes the whole reply as app data
								// and persists it; the same subscriber gets the selective merge
								// below.
								if (subscriberId == null || !subscriberId.Equals(newSubscriberId))
								{
									subscriberId = newSubscriberId;
									App.appData = jsonResponse;
									App.appData.put("dataVersion", App.RS_DATA_VERION);
									App.updatePackages();
									App.saveJSONObject(App.appData, App.RS_DATA);
								}
								else
								{
									// This should be minimal update.

									App.appData.put("continueWhenRoaming", jsonResponse.optBoolean("continueWhenRoaming"));
									App.appData.put("categoriesLastUpdatedTime", jsonResponse.optLong("categoriesLastUpdatedTime"));

									long newIconLastUpdateTime = jsonResponse.optLong("iconLastUpdatedTime");
									long oldIconLastUpdateTime = App.appData.optLong("iconLastUpdatedTime");
									// Icons are cleared only when the reply is newer. A stored 100
									// with a reply of 200 clears them and stores 200, while a
									// reply without the field reads 0 and is never newer.
									if (oldIconLastUpdateTime < newIconLastUpdateTime)
									{
										App.cleanIcons();
										App.appData.put("iconLastUpdatedTime", newIconLastUpdateTime);
									}

									// getJSONArray throws when "packages" is missing. That jumps
									// to the catch below with status still failed, so the
									// login-failed dialog appears.
									App.updatePackages(jsonResponse.getJSONArray("packages"));
									int oldPolicy = App.appData.optInt("unlimitedBrowsingPlan", -1);
									int newPolicy = jsonResponse.optInt("unlimitedBrowsingPlan", -1);
									// A stored -1 is always replaced. Otherwise a reply value of
									// -1 (missing) keeps the stored one, so a stored 1 survives a
									// reply without the field.
									if (oldPolicy == -1 || newPolicy != -1)
									{
										App.appData.put("unlimitedBrowsingPlan", newPolicy);
									}
									// A reply without browsingPlanURL puts null, which in org.json
									// removes the key, so the next no-plan menu falls back to the
									// default URL.
									App.appData.put("browsingPlanURL", jsonResponse.optString("browsingPlanURL", null));

									// Categories loaded by buttons and are currently not stored in app_data cache.
									JSONObject rootCategory = null;
									// Each root category is copied only when present, so one that
									// is left out keeps its earlier stored value.
									if ((rootCategory = jsonResponse.optJSONObject("ALL VIDEO CLIPS")) != null)
									{
										App.appData.put("ALL VIDEO CLIPS", rootCategory);
									}
									if ((rootCategory = jsonResponse.optJSONObject("ALL LIVE VIDEO")) != null)
									{
										App.appData.put("ALL LIVE VIDEO", rootCategory);
									}
									if ((rootCategory = jsonResponse.optJSONObject("ALL LIVE AUDIO")) != null)
									{
										App.appData.put("ALL LIVE AUDIO", rootCategory);
									}
								} 
								
								// Both paths store the current locale, which getEverything
								// compares later to decide whether to send
								// categoriesLastUpdatedTime. A reply without a sessionId keeps the
								// current one.
								App.appData.put("dataVersion", App.RS_DATA_VERION);
								App.appData.put("categoriesLocale", App.LOCALE);
                                sessionId = jsonResponse.optString("sessionId", sessionId);
								status = STATUS_SUCCESS;
							}
							catch (JSONException)
							{
							}

							if (status == STATUS_SUCCESS)
							{
								App.onLoginSuccess();
								long responseHelpTextLastUpdatedTime = jsonResponse.optLong("helpTextLastUpdatedTime");
								long appTextHelpTextLastUpdatedTime = App.appText.optLong("helpTextLastUpdatedTime");
								// Help text is fetched when either timestamp is 0 or the stored
								// one is older: app 100 with reply 200 fetches, while both at 200
								// skip.
								if (responseHelpTextLastUpdatedTime == 0 || appTextHelpTextLastUpdatedTime == 0 || appTextHelpTextLastUpdatedTime < responseHelpTextLastUpdatedTime)
									getHelpText();
							}
							else
							{
								App.showLoginFailedDialog();
							}
						}
					}
					break;
				
				case ACTION_DEEPLINK_CONTENTS:
					if (status == STATUS_SUCCESS)
					{
						try
						{
							// The contents and any name go onto the category built in
							// getDeepLinkContents. Unlike ACTION_CONTENTS, items get no parentId
							// and nothing is cached.
							JSONArray contents = jsonResponse.optJSONArray("contents");
							if (paramUserDefined != null && (paramUserDefined is JSONObject))
							{
								JSONObject category = (JSONObject) paramUserDefined;
								String name = jsonResponse.optString("name", null);
								if (name != null)
								{
									category.put("name", name);
								}
								category.put("contents", contents);
								App.saveCurrentToHistory();
								App.gotoContent(category);
							}
						}
						catch (JSONException)
						{
							status = STATUS_FAILED;
						}
					}
					if (status != STATUS_SUCCESS)
					{
						// Any failure, including a JSON error above, returns to the clips section
						// root before the message is shown.
						App.gotoSectionRoot(App.SECTION_CLIPS);
						App.showInfoMessage(App.getString(App.DIALOG_ERROR_TITLE), jsonResponse.optString("message", App.getString(App.DIALOG_NO_CATEGORY_LIST)));
					}
					break;
				
				case ACTION_CONTENTS:
					if (status == STATUS_SUCCESS)
					{
						try
						{
							if (paramUserDefined != null && (paramUserDefined is JSONObject))
							{
								JSONObject category = (JSONObject) paramUserDefined;
								String id = category.optString("id");
								JSONArray contents = jsonResponse.optJSONArray("contents");
								
								if (contents != null)
								{
									// Each item is stamped with its category id, which
									// getContentUrl later sends as categoryId.
									for (int i = 0; i < contents.Length; i++)
									{
										contents.getJSONObject(i).put("parentId", id);
									}
								}
								category.put("contents", contents);
								App.saveCurrentToHistory();
								App.gotoContent(category);
                                if (!(failedReason is String) || !failedReason.Equals("fromCache"))
                                {
                                    // getRequestString is called again to rebuild the cache key.
                                    // It recomputes the same URL from the category "id" and
                                    // "catContext", so the key matches the one looked up before
                                    // the request. The request is sent uncached, so the
                                    // cache lookup in it finds nothing and the reply is cached
                                    // here once, under that key.
                                    PRIVOLIXUserAgent.cacheResponse(getRequestString(category), response);
                                }
							}
						}
						catch (JSONException)
						{
							status = STATUS_FAILED;
						}
					}
					if (status == STATUS_SUCCESS)
					{
						App.hideLoading();
					}
					else
					{
						// STATUS_NO_DATA is shown with the info title and every other failure with
						// the error title; the loading screen is hidden only on success.
						App.showInfoMessage(status == STATUS_NO_DATA ? App.getString(App.DIALOG_INFO_TITLE) : App.getString(App.DIALOG_ERROR_TITLE), jsonResponse.optString("message", App.getString(App.DIALOG_NO_CATEGORY_LIST)));
					}
					break;
				
				
				case ACTION_SEARCH:
					if (status == STATUS_SUCCESS)
					{
						// orgSection defaults to the current section and is given to ViewSearch.
						// When the current screen is already a search, it is taken from that
						// screen's return section instead.
						int orgSection = App.getSectionIndex();
						View prevScreen = PRIVOLIXApplication.canvas.getContent();
						if (prevScreen != null)
						{
							if ((prevScreen is ViewSearch))
							{
								// Replace current search screen with the new one.
								orgSection = App.clearSearchHistory(((ViewSearch)prevScreen).getSectionToReturn());
							}
							else
							{
								App.saveCurrentToHistory();
							}
						}
                        
                        JSONArray contents = jsonResponse.optJSONArray("contents");
                        if (contents != null)
                        {
                            for (int i = 0; i < contents.Length; i++)
                            {
                                // Search results get parentId CAT_SEARCH_ID, and more-like-this results
                                // CAT_MORE_LIKE_THIS_ID, so they can be told apart from items in real
                                // categories.
                                contents.getJSONObject(i).put("parentId", App.CAT_SEARCH_ID);
                            }
                        }

						App.showContent(new ViewSearch((String) paramUserDefined, jsonResponse, orgSection));
						App.hideLoading();
					}
					else
					{
						App.showInfoMessage(status == STATUS_NO_DATA ? App.getString(App.DIALOG_INFO_TITLE) : App.getString(App.DIALOG_ERROR_TITLE), jsonResponse.optString("message", "Failed to get search result."));
					}
					break;

				case ACTION_CONTENT_URL:
					if (status == STATUS_SUCCESS)
					{
						if (paramUserDefined != null && (paramUserDefined is JSONObject))
						{
							JSONObject content = (JSONObject) paramUserDefined;
							try
							{
								// A reply without "url" puts null, which removes any earlier url.
								// When packages come back, an open AppDataView is marked dirty,
								// and the content is opened even if storing the fields threw.
								content.put("url", jsonResponse.optString("url", null));
								JSONArray pkgs = jsonResponse.optJSONArray("packages");
								if (pkgs != null)
								{
									content.put("packages", pkgs);
									View currentScreen = PRIVOLIXApplication.canvas.getContent();
									if (currentScreen != null && (currentScreen is AppDataView))
									{
										((AppDataView)currentScreen).setDirty(true);
									}
								}
							}
							catch (JSONException)
							{
							}
							App.actionHandler(App.ACTION_OPEN, content);
						}
					}
					else
					{
						App.showInfoMessage(App.getString(App.DIALOG_ERROR_TITLE), jsonResponse.optString("message", "Failed to get content url."));
					}
					break;
				
				case ACTION_MORE_LIKE_THIS:
					// STATUS_NO_DATA is accepted as well, so the content always gets a
					// moreLikeThis array, empty when the server found nothing.
					if (status == STATUS_SUCCESS || status == STATUS_NO_DATA)
					{
						if (paramUserDefined != null && (paramUserDefined is JSONObject))
						{
							JSONObject content = (JSONObject) paramUserDefined;
							try
							{
								JSONArray moreLikeThis = jsonResponse.optJSONArray("contents");
                                if (moreLikeThis == null)
                                {
                                    moreLikeThis = new JSONArray();
                                }
                                else
                                {
                                    for (int i = 0; i < moreLikeThis.Length; i++)
                                    {
                                        moreLikeThis.getJSONObject(i).put("parentId", App.CAT_MORE_LIKE_THIS_ID);
                                    }
                                }
                                content.put("moreLikeThis", moreLikeThis);
							}
							catch (JSONException)
							{
							}
						}
					}
					break;

				case ACTION_RATE:
					// Any status other than STATUS_FAILED is accepted, including STATUS_NO_DATA.
					if (status != STATUS_FAILED)
					{
						if (paramUserDefined != null && (paramUserDefined is JSONObject))
						{
							JSONObject content = (JSONObject) paramUserDefined;
							try
							{
								int totalVotes = jsonResponse.optInt("totalVotes", -1);
								int avgRating = jsonResponse.optInt("avgRating", -1);
								// totalVotes 5 with avgRating 4 updates the content and refreshes
								// an open ViewMoreLikeThis. A 0 or missing value in either leaves
								// everything unchanged.
								if (avgRating > 0 && totalVotes > 0)
								{
									content.put("totalVotes", totalVotes);
									content.put("avgRating", avgRating);
									
									View viewMoreLikeThis = PRIVOLIXApplication.canvas.getContent();
									if (viewMoreLikeThis != null && (viewMoreLikeThis is ViewMoreLikeThis))
									{
										((ViewMoreLikeThis)viewMoreLikeThis).onData(content);
									}
								}
							}
							catch (JSONException)
							{
							}
						}
					}
					break;

				case ACTION_FAVORITES:
					try
					{
						// Success replaces the cached list and STATUS_NO_DATA clears it. Other
						// failures clear it only during sign-in and otherwise keep the cached
						// favorites, and the result is saved in every case.
						if (status == STATUS_SUCCESS)
						{
							App.updateFavorites(jsonResponse);
							App.appFaves.put("contents", jsonResponse.getJSONArray("contents"));
						}
						else if (status == STATUS_NO_DATA)
						{
							// Clear faves if found any (unauthorized subscriber statues toward the favorites)
							App.appFaves.put("contents", new JSONArray());
						}
						else if (App.getState() == App.STATE_LOGIN_SUCCESS)
						{
							// Clear faves if this request is from sign-in process
							App.appFaves.put("contents", new JSONArray());
						}
					}
					catch (JSONException)
					{
					}
					App.saveJSONObject(App.appFaves, App.RS_FAVES);
					// During sign-in, loading finishes only when preload returns true; outside
					// sign-in the app is just marked dirty.
					if (App.getState() == App.STATE_LOGIN_SUCCESS)
					{
						// This is part of sign-in process, then let's go.
						if (App.preload())
						{
							App.onLoadSuccess();
						}
					}
					else
					{
						App.setDirty(true);
					}
					break;
						
				case ACTION_FAVES_ADD:
				case ACTION_FAVES_REMOVE:
					if (paramUserDefined != null && (paramUserDefined is JSONObject))
					{
						JSONObject content = (JSONObject) paramUserDefined;						
						// The sent object is first removed from the pending queue by reference,
						// then put back only if the request failed. An add answered with status 8
						// or a remove answered with STATUS_NO_DATA is dropped instead: an add
						// failing with 0 stays queued, a remove returning 2 does not.
						JSONArray pendingContents = App.appFaves.optJSONArray("pendingContents");
						JSONArray newPendingContents = new JSONArray();
						if (pendingContents != null)
						{
							for (int i = 0; i < pendingContents.Length; i++)
							{
								JSONObject pendingContent = pendingContents.getJSONObject(i);
								if (pendingContent != content)
								{
									newPendingContents.put(pendingContent);
								}
							}
						}
						if (status != STATUS_SUCCESS)
						{
							if (!(action == ACTION_FAVES_ADD && status == 8) &&
								!(action == ACTION_FAVES_REMOVE && status == STATUS_NO_DATA))
							{
								newPendingContents.put(content);		// to do later
							}
						}
						App.appFaves.put("pendingContents", newPendingContents);
						App.saveJSONObject(App.appFaves, App.RS_FAVES);
					}
					break;
					
				case ACTION_SUBSCRIBE:
					// On success the package with this featureCode gets status 1. If the purchase
					// screen is showing, the app goes back and its content is passed to the
					// success dialog, otherwise null is passed. A missing featureCode makes
					// getString throw, which the catch swallows, and no dialog appears.
					if (status == STATUS_SUCCESS)
					{
                        try
                        {
                            JSONObject contentToPurchase = null;
                            
                            // Update status
                            if (paramUserDefined != null && ((System.Object) (System.Object) paramUserDefined is JSONObject))
                            {
                                String featureCode = ((JSONObject) paramUserDefined).getString("featureCode");
                                App.updatePackageStatus(featureCode, 1);

                                App.setDirty(true);
                            }

                            // Go back to the content screen on the purchase
                            View purchaseScreen = PRIVOLIXApplication.canvas.getContent();
                            if (purchaseScreen != null && (purchaseScreen is ViewPurchase))
                            {
                                App.goBack();
                                contentToPurchase = ((ViewPurchase)purchaseScreen).getContentToPurchase();
                            }

                            // Show the confirmation msg
                            App.showSubscribeSuccessDialog((JSONObject) paramUserDefined, contentToPurchase);
                        }
                        catch (Exception)
                        {
                        }
					}
					else
					{
						App.showInfoMessage(App.getString(App.DIALOG_ERROR_TITLE), jsonResponse.optString("message", App.getString(App.DIALOG_ERROR_SUBSCRIBE)));
					}
					break;
					
				case ACTION_HELP_TEXT:
					// The reply replaces and persists the help text, then updateMessages applies
					// it.
					if (status == STATUS_SUCCESS)
					{
						App.appText = jsonResponse;
						App.saveJSONObject(App.appText, App.RS_TEXT);
						App.updateMessages();
					}
					break;
			}
		}
        catch (Exception)
        {
        }
    }
    
	static AppUserAgent()
	{
        // Runs once, when the class is first used. The App values are captured at that moment, so
        // later changes to any of them, such as App.LOCALE, do not reach staticParameters, while
        // getEverything reads App.LOCALE afresh.
        staticParameters = "&appId=" + App.APPICLATION_ID +
            "&appVersion=" + App.APPLICATION_VERSION +
            "&carrierId=" + App.CARRIER_ID +
            "&msisdn=" + App.MSISDN +
            "&deviceName=" + App.DEVICE_NAME +
            "&userAgent=Samsung-SPHM620 AU-OBIGO/Q04C1-1.22 MMP/2.0&x-up-subno=00000000000000x00000000000000000000000000000-000X_wap2.carrier.example" +
            "&locale=" + App.LOCALE;
	}
	}
}
