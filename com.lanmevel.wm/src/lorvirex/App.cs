/*
 * Drives the app's start-up, navigation, playback hand-off and stored data through static state.
 * onStartApp reads properties and strings and loads the cached catalogue, help texts and
 * favourites. It then plays a launch link, shows the roaming dialog, or shows the cache and asks
 * the server, with onLoginSuccess and onLoadSuccess moving the state on. Each section (TV, radio,
 * clips) keeps its own stack of views in histories, which gotoSection, goBack and
 * saveCurrentToHistory push and pop. actionHandler turns button, menu and internal action codes
 * into these steps, and saveJSONObject writes changed documents back to their cache files.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using org.json.me;
using Microsoft.Win32;

using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.component;



namespace com.lanmevel.wm.lorvirex {

    /// <summary>
    /// Matches the signature of App.actionHandler: an action or button code from the constants
    /// below, plus the object the pressed ActionButton was built with. In this class that object is
    /// a content or package JSONObject, a URL string, or null.
    /// </summary>
    public delegate void ActionHandler(int action, object actionData);
    
    
    public partial class App : PRIVOLIXApplication {

        /// <summary>
        /// Frame rates for ordinary screens and for playback; both are set to 8 per second.
        /// </summary>
        public const int FRAME_PER_SECOND_NORMAL = 8;
        public const int FRAME_PER_SECOND_PLAYER = 8;

        /// <summary>
        /// Last fallback target for the buy dialog, used by showBuyExternalDialog when an external
        /// item has no "buyUrl" and no "linkUrl" key at all.
        /// </summary>
        public const string BELL_HOMEPAGE = "http://profiler2.carrier.example";

        /// <summary>
        /// Cache file names are relative: loadJSONObject and saveJSONObject prepend the application
        /// path, so RS_DATA resolves to path + "/cache/app_data". This file holds the whole
        /// catalogue kept in appData.
        /// </summary>
        public const string RS_DATA = "/cache/app_data";
        /// <summary>
        /// Written into appData as "dataVersion". onStartApp compares the cached value with this
        /// string, so changing it sends every existing cache through the upgrade branch once.
        /// </summary>
        public const string RS_DATA_VERION = "1.1";
        
        /// <summary>
        /// Resume list: pausePlayer writes the current playlist here and checkMediaToResume reads
        /// it at start. The resume and cancel actions overwrite it with an empty object, so a saved
        /// item is offered once.
        /// </summary>
        public const string RS_RESUME_PLAY = "/cache/app_resume_play";
        /// <summary>
        /// Help texts read into appText; updateMessages takes localized replacements for some
        /// strings from it.
        /// </summary>
        public const string RS_TEXT = "/cache/app_text";
        /// <summary>
        /// Stored favourites, plus the "pendingContents" queue of additions and removals still to
        /// be sent to the server.
        /// </summary>
        public const string RS_FAVES = "/cache/app_faves";
        
        /// <summary>
        /// Plain text file of "Key: value" lines parsed by loadAppProperties; every property value
        /// in this class comes from it through getAppProperty.
        /// </summary>
        public const string APPLICATION_PROPERTIES = "/res/application.properties";

        /// <summary>
        /// Message files are read line by line into messages, so their line order must follow the
        /// numeric string ids declared below.
        /// </summary>
        public const string MESSAGE_RESOURCE_EN = "/res/messages_en.txt";
        public const string MESSAGE_RESOURCE_FR = "/res/messages_fr.txt";

        // colors
        public const int ORANGE = unchecked((int)0xFFFF8040);
        /// <summary>
        /// Colours are 32-bit ARGB with full alpha; values above int.MaxValue need unchecked to be
        /// stored in an int constant.
        /// </summary>
        public const int DARK_BLUE = unchecked((int)0xFF0B2B59);
        public const int BLUE = unchecked((int)0xFF055AB4);
        public const int LIGHT_BLUE = unchecked((int)0xFF0888D2);
        public const int YELLOW = unchecked((int)0xFFFFF300);
        public const int BROWN = unchecked((int)0xFF995C00);

        public const int WHITE = unchecked((int)0xFFFFFFFF);
        public const int BLACK = unchecked((int)0xFF000000);

        public const int DARK_GRAY = unchecked((int)0xFF424242);
        public const int GRAY = unchecked((int)0xFF656565); 
        public const int LIGHT_GRAY = unchecked((int)0xFFD0D0D0);

        /// <summary>
        /// Content type codes, compared with a content object's "type" field. CONTENT_TYPE_ALL (0)
        /// is also what optInt yields when "type" is missing, and it is the default ACTION_OPEN
        /// uses.
        /// </summary>
        public const int CONTENT_TYPE_ALL = 0;
        public const int CONTENT_TYPE_AUDIO_CLIPS = 1;
        public const int CONTENT_TYPE_LIVE_AUDIO = 2;
        public const int CONTENT_TYPE_VIDEO_CLIPS = 3;
        public const int CONTENT_TYPE_LIVE_VIDEO = 4;

        /// <summary>
        /// Pseudo-category ids are negative numbers held as strings. ACTION_OPEN_FAVES parses the
        /// id and treats any negative value as not a real item, and stored favourites carry
        /// CAT_FAVORITES_ID as their "parentId".
        /// </summary>
        public const string CAT_POPULAR_ID = "-1";
        public const string CAT_SEARCH_ID = "-2";
        public const string CAT_RECOMMENDED_ID = "-3";
        public const string CAT_MORE_LIKE_THIS_ID = "-4";
        public const string CAT_FAVORITES_ID = "-5";
        /// <summary>
        /// Fixed category ids, kept as strings because ids in the content JSON are compared with
        /// optString and string Equals.
        /// </summary>
        public const string CAT_TV_ID = "1020";
        public const string CAT_RADIO_ID = "6020";
        public const string CAT_FEATURED_TV_ID = "1010";
        public const string CAT_FEATURED_RADIO_ID = "6010";
        public const string CAT_FEATURED_VIDEO_ID = "3010";

        // External Content Type
        public const int EXTERNAL_CONTENT_TYPE_RINGTONE = 1000;
        /// <summary>
        /// External items are numbered from 1000 up, so ACTION_OPEN can tell them from playable
        /// content with one comparison. Ringtone, song and realtone get the artist, album and type
        /// lines in showBuyExternalDialog.
        /// </summary>
        public const int EXTERNAL_CONTENT_TYPE_IMAGE    = 1001;
        public const int EXTERNAL_CONTENT_TYPE_GAME     = 1002;
        public const int EXTERNAL_CONTENT_TYPE_LINK     = 1003;
        public const int EXTERNAL_CONTENT_TYPE_SONG     = 1004;
        public const int EXTERNAL_CONTENT_TYPE_REALTONE = 1005;
        public const int EXTERNAL_CONTENT_TYPE_NEWS     = 1006;
        public const int EXTERNAL_CONTENT_TYPE_TRACK    = 1007;

        /// <summary>
        /// Page size for search results.
        /// </summary>
        public const int NUMBER_SEARCH_PAGE = 15;    

        public const int NUMBER_PER_PAGE = 1000;    
        /// <summary>
        /// Maximum number of favourites per content type; BUTTON_ADD_TO_FAVES refuses to add once
        /// getFavesByType reaches 15.
        /// </summary>
        public const int NUMBER_PER_FAVE = 15; 

        /// <summary>
        /// Section numbers index histories directly and are passed to the navigate bar, so they
        /// must stay 0, 1 and 2 to match the three lists created in onStartApp.
        /// </summary>
        public const int SECTION_TV    = 0;
        public const int SECTION_RADIO = 1;
        public const int SECTION_CLIPS = 2;

        // State
        public const int STATE_OFFLINE       = 0;
        /// <summary>
        /// States are ordered: BUTTON_EXIT and ACTION_LOGOFF test state &gt;= STATE_LOGIN_SUCCESS,
        /// so logged-in and loaded both count as signed in, and any new state must keep that order.
        /// </summary>
        public const int STATE_LOGIN_SUCCESS = 1;
        public const int STATE_LOAD_SUCCESS  = 2;
        public const int STATE_CLOSE         = 3;

        // Premium Content Accessable?
        public const int ACCESS_UNKNOWN = -1;
        /// <summary>
        /// Access values are stored in each package's "status". Only ACCESS_YES opens paid content
        /// in getFeaturCodeAccessable, and -1 also serves as the "no status yet" marker in
        /// updatePackages.
        /// </summary>
        public const int ACCESS_NO      =  0;
        public const int ACCESS_YES     =  1;

        // Dialog Button Action
        public const int BUTTON_OK          =  0, // Return Code
                         BUTTON_CANCEL      =  1, // Return Code
                         BUTTON_YES         =  2, // Return Code
                         BUTTON_NO          =  3, // Return Code
                         BUTTON_RETRY       =  4, // Return Code
                         BUTTON_CONTINUE    =  5, // Return Code
                         BUTTON_OFFLINE     =  6, // Return Code
                         BUTTON_DOWNLOAD    =  7, // Return Code
                         BUTTON_EXIT        =  8, // Return Code
                         BUTTON_PURCHASE    =  9, // Return Code
                         BUTTON_SUBSCRIBE   = 10, // Return Code
                         BUTTON_DELETE      = 11, // Return Code
                         BUTTON_FAVES       = 12, // Return Code
                         BUTTON_CLOSE_FAVES = 13, // Return Code
                         BUTTON_ADD_TO_FAVES= 14, // Return Code
                         BUTTON_OPTION      = 15, // Return Code
                         BUTTON_BACK        = 16, // Return Code
                         BUTTON_GO          = 17, // Return Code
                         BUTTON_BUY         = 18, // Return Code
                         BUTTON_MORE        = 19, // Return Code
                         BUTTON_REPLAY      = 20, // Return Code
                         BUTTON_RESUME      = 21, // Return Code
                         BUTTON_RATE        = 22, // Return Code
                         BUTTON_RATING      = 23, // Return Code
                         BUTTON_VOTE        = 24, // Return Code
                         BUTTON_VOTES       = 25, // Return Code
                         BUTTON_OTHER       = 26, // Return Code
                         BUTTON_RESULT_FOUND      = 27, // Return Code
                         BUTTON_RESULTS_FOUND     = 28, // Return Code
                         BUTTON_YOU_MAY_LIKE      = 29, // Return Code
                         DIALOG_MORE_LIKE_THIS    = 30,
                         DIALOG_INFO_TITLE        = 31,
                         DIALOG_ERROR_TITLE       = 32,
                         DIALOG_FAVES_TITLE       = 33,
                         SPLASH_LOADING           = 34,
                         DIALOG_ROAMING_TITLE     = 35,
                         DIALOG_ROAMING_TEXT_ACCESS_LOCAL = 36,
                         DIALOG_ROAMING_TEXT_NO_LOCAL = 37,
                         DIALOG_NO_DATA_PLAN_TITLE     = 38,
                         DIALOG_NO_DATA_PLAN_TEXT      = 39,
                         DIALOG_NEW_VERSION_OPTION_TEXT = 40,
                         DIALOG_NEW_VERSION_FORCE_TEXT  = 41;

        // Main Menu
        public const int MENU_MAIN_TV     = 42,
                         MENU_MAIN_RADIO  = 43,
                         MENU_MAIN_CLIPS  = 44;

        // External Content Name
        public const int EXTERNAL_CONTENT_NAME_RINGTONE = 45,
                         EXTERNAL_CONTENT_NAME_IMAGE    = 46,
                         EXTERNAL_CONTENT_NAME_GAME     = 47,
                         EXTERNAL_CONTENT_NAME_LINK     = 48,
                         EXTERNAL_CONTENT_NAME_SONG     = 49,
                         EXTERNAL_CONTENT_NAME_REALTONE = 50,
                         EXTERNAL_CONTENT_NAME_NEWS     = 51,
                         EXTERNAL_CONTENT_NAME_TRACK    = 52;

        // Option Menu
        public const int MENU_OPTION_NOW_PLAYING = 53,
                         MENU_OPTION_FULL_SCREEN = 54,
                         MENU_OPTION_CLIPS       = 55,
                         MENU_OPTION_TV          = 56,
                         MENU_OPTION_RADIO       = 57,
                         MENU_OPTION_SEARCH      = 58,
                         MENU_OPTION_SUBSCRIPTIONS = 59,
                         MENU_OPTION_HELP        = 60,
                         MENU_OPTION_ABOUT       = 61,
                         MENU_OPTION_EXIT        = 62;

        // Clips Menu
        public const int MENU_OPTION_TOP_TEN     = 63,
                         MENU_OPTION_RECOMMENDED = 64,
                         MENU_OPTION_PREVIEW     = 65,
                         MENU_OPTION_LOCAL       = 66;

        // Subscriptions
        public const int SUBSCRIPTIONS_CURRENT = 67,
                         SUBSCRIPTIONS_NO_CURRENT = 68,
                         SUBSCRIPTIONS_MONTHLY = 69;

        // Dialogs
        public const int DIALOG_CONFIRM_TEXT      = 70,
                         DIALOG_PURCHASE_SUCCESS  = 71,
                         DIALOG_SUBSCRIBE_SUCCESS = 72,
                         DIALOG_REMIND_TEXT   = 73,
                         DIALOG_RESUME_FROM_TIMEOUT    = 74,
                         DIALOG_EXIT_TEXT     = 75,
                         DIALOG_MISSING_FAVES_TEXT = 76,
                         DIALOG_MISSING_CATEGORY_TEXT = 77,
                         DIALOG_RESUME_CLIP_TEXT  = 78,
                         DIALOG_RESUME_LIVE_TEXT  = 79,
                         DIALOG_RESUME_CATEGORY_TEXT = 80,
                         DIALOG_GOTO_LATEST_CLIP_TEXT = 81,
                         DIALOG_ERROR_LOGIN       = 82,
                         DIALOG_MAX_FAVES         = 83,
                         DIALOG_NO_INFO           = 84,
                         DIALOG_NO_MEDIA          = 85,
                         DIALOG_NO_TV_LIST        = 86,
                         DIALOG_NO_RADIO_LIST     = 87,
                         DIALOG_NO_CATEGORY_LIST  = 88,
                         DIALOG_NO_SEARCH         = 89,
                         DIALOG_ERROR_SUBSCRIBE   = 90,
                         DIALOG_ERROR_PURCHASE    = 91,
                         DIALOG_NO_RATE           = 92;

        // Messages
        public const int MESSAGE_EXTERNAL_LCD          = 93,
                         MESSAGE_SEARCH_KEYWORD        = 94,
                         MESSAGE_ABOUT                 = 95,
                         MESSAGE_POWERED_BY            = 96,
                         MESSAGE_APP_VERSION           = 97,
                         MESSAGE_OUT_OF_APP            = 98,
                         MESSAGE_THANK_YOU             = 99;

        /// <summary>
        /// Codes up to 110 are indexes into messages and, for buttons, also action codes handled by
        /// actionHandler. For example, BUTTON_OK labels a button through getString and also
        /// dismisses the dialog when pressed.
        /// </summary>
        public const int DIALOG_ADD_TO_FAVES_TEXT      = 100,
                         DIALOG_CONFIRM_ADD_TO_FAVES_TEXT = 101,
                         BUTTON_ADD = 102;

        public const int DESC_TOP_TEN = 103;
        public const int DESC_RECOMMENDED = 104;
        public const int DESC_MY_VIDEOS = 105;
        public const int MESSAGE_FLIP_INPUT = 106;
        public const int DIALOG_MEDIA_FAILED_TITLE  = 107;
        public const int DIALOG_MEDIA_FAILED_TEXT   = 108;
        public const int DIALOG_FIRST_TIME_RESTART = 109;
        public const int APPLICATION_NAME = 110;
        /// <summary>
        /// Length of messages: one past the highest string id, 110. getString therefore answers
        /// "&lt;MISSING&gt;" for any id from 111 up, including the action codes.
        /// </summary>
        public const int MESSAGE_LENGTH = 111;

        /// <summary>
        /// Kinds of number carried with a phone address in PhoneAddress.
        /// </summary>
        public enum AddressType : int
        {
            Unknown = 0,
            International = 1,
            National = 2,
            NetworkSpecific = 3,
            Subscriber = 4,
            Alphanumeric = 5,
            Abbreviated = 6
        }

        /// <summary>
        /// Device power states passed to SetPowerRequirement. In the Windows CE power manager 0 is
        /// full power and 4 is off, and Activate asks for FULL.
        /// </summary>
        private enum PowerState : int
        {
            PwrDeviceUnspecified = -1,
            FULL = 0,
            LOW = 1,
            STANDBY = 2,
            SLEEP = 3,
            OFF = 4,
            PwrDeviceMaximum = 5,
        }

        /// <summary>
        /// A phone number together with its address kind.
        /// </summary>
        public struct PhoneAddress
        {
            public AddressType AddressType;
            public string Address;
        }

        // ACTIONS
        public const int ACTION_NONE                   = -1;
        /// <summary>
        /// Action codes begin at 111, above every button and menu code, so the one switch in
        /// actionHandler can take both kinds without two cases sharing a value.
        /// </summary>
        public const int ACTION_ALL_ROOT_CONTENT       = 111;
        public const int ACTION_LOGIN                  = 112;
        public const int ACTION_LOGOFF                 = 113;
        public const int ACTION_PLATFORM_REQUEST       = 114;
        public const int ACTION_PLATFORM_REQUEST_AND_EXIT = 115;
        public const int ACTION_CONFIRM_PURCHASE       = 116;
        public const int ACTION_PURCHASE               = 117;
        public const int ACTION_CONFIRM_SUBSCRIBE      = 118;
        public const int ACTION_SUBSCRIBE              = 119;
        public const int ACTION_OPEN                   = 120;
        public const int ACTION_RESUME_FROM_PAUSE      = 121;
        public const int ACTION_RESUME_FROM_LAST       = 122;
        public const int ACTION_CANCEL_PLAYER          = 123;
        public const int ACTION_RESET_STREAMING_TIMEOUT = 124;

        public const int ACTION_OPEN_FAVES             = 125;
        public const int ACTION_CONTINUE_LOGIN         = 126;
        public const int ACTION_RESTART                = 127;
        public const int ACTION_NORMAL_SCREEN          = 128;
        
        /// <summary>
        /// Launch argument, read once by onStartApp and needed before it runs. An "rtsp:" or
        /// "http:" prefix makes it a media link to play, and "home=TV" or "home=Radio" picks the
        /// start section; anything else is ignored.
        /// </summary>
        public static string mugletUrl = null;

        /// <summary>
        /// Length limits for text input.
        /// </summary>
        public const int TEXTINPUT_MAX     = 20;
        public const int TEXTINPUT_MIN     = 2;

        /// <summary>
        /// Set to true by ACTION_CONTINUE_LOGIN just before getEverything is retried.
        /// </summary>
        public static bool   allowNoDataPlan       = false;
        public static bool   appDataLoadFromFile   = false;

        /// <summary>
        /// Recomputed by onSizeChange as width &gt; 176; it starts true until the first size is
        /// known.
        /// </summary>
        public static bool   IS_BIG_SCREEN = true;

        /// <summary>
        /// Filled by loadAppProperties and read by getAppProperty, so no property lookup works
        /// before onStartApp has loaded the file.
        /// </summary>
        private static Hashtable appProperties;

        /// <summary>
        /// Required properties read in onStartApp; a missing one throws an Exception and start-up
        /// stops there.
        /// </summary>
        public static string APPICLATION_ID;
        public static string CARRIER_ID;
        /// <summary>
        /// Assigned in onStartApp only while still null, so a number set before start-up is kept.
        /// </summary>
        public static string MSISDN;  
        public static string DEVICE_NAME;
        /// <summary>
        /// Culture name such as "en-CA" or "fr-CA"; a "fr" prefix switches messages, time format
        /// and price format to French.
        /// </summary>
        public static string LOCALE;
        public static string APPLICATION_VERSION;
        public static string APPLICATION_BUILD;

        /// <summary>
        /// Created in onStartApp after the media-link branch, so it stays null when the app was
        /// started to play a link.
        /// </summary>
        public static AppUserAgent userAgent;

        /// <summary>
        /// Both fonts use the face registered from the font file in onStartApp, at 10 and 12
        /// points.
        /// </summary>
        public static PRIVOLIXFont fontDefaultNormal;
        public static PRIVOLIXFont fontDefaultBig;

        /// <summary>
        /// Last size seen by onSizeChange. Both start at 0, so the first call with a real size
        /// recomputes the layout.
        /// </summary>
        public static int    VIEW_WIDTH;
        public static int    VIEW_HEIGHT;
        
        /// <summary>
        /// Margins derived from IS_BIG_SCREEN in onSizeChange.
        /// </summary>
        public static int    VIEW_MARGIN_TOP;
        public static int    VIEW_MARGIN_BOTTOM;
        public static int    VIEW_MARGIN_LEFT;
        public static int    VIEW_MARGIN_RIGHT;

        public static int    TITLE_MARGIN_LEFT;

        /// <summary>
        /// Video rectangle just below the title bar, sized by screen class in onSizeChange.
        /// </summary>
        public static int    VIDEO_X;
        public static int    VIDEO_Y;
        public static int    VIDEO_WIDTH;
        public static int    VIDEO_HEIGHT;

        /// <summary>
        /// Single video component shared by the player views; it is created on the first size
        /// change and only resized after that.
        /// </summary>
        public static VideoComponent mediaPlayer;
        public static string mediaLink;
        public static string deepLink;

        /// <summary>
        /// Index of the section whose history is in use. It starts at SECTION_CLIPS unless the
        /// launch argument or a deep link picks another.
        /// </summary>
        private static int    sectionIndex;
        /// <summary>
        /// One stack of views per section, most recent at the end. It is created in onStartApp, so
        /// navigation needs onStartApp to have run.
        /// </summary>
        private static List<AppDataView>[] histories;
        /// <summary>
        /// Current stage of start-up, one of the STATE_ constants.
        /// </summary>
        private static int            state = STATE_OFFLINE;
        /// <summary>
        /// Set once the cached catalogue has been shown; later server data then only marks views
        /// dirty instead of navigating again.
        /// </summary>
        private static bool           cacheLoadSuccess;
        /// <summary>
        /// Documents loaded from the cache files. loadJSONObject never hands back null, so they
        /// exist, possibly empty, after onStartApp reads them. localContent is the local folder
        /// category being scanned.
        /// </summary>
        public  static JSONObject     appData;
        public  static JSONObject     appText;
        public  static JSONObject     appFaves;
        public  static JSONObject     localContent;

        /// <summary>
        /// Power requirement handle from SetPowerRequirement; IntPtr.Zero when none is held.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// The active player, or null. The same view may also sit in a section history, which is
        /// why gotoSection and goBack compare against it.
        /// </summary>
        public  static ViewPlayer     viewNowPlaying;
        /// <summary>
        /// Playlist handed to each new player; pausePlayer saves it for resume and
        /// checkMediaToResume reloads it.
        /// </summary>
        public  static JSONObject     categoryToPlay;
        /// <summary>
        /// String table indexed by the numeric ids above.
        /// </summary>
        private static string[]       messages;

        /// <summary>
        /// Built by a static initializer, so it is ready before any local scan.
        /// </summary>
        private static Hashtable      supportedFileExts = getSupportedFileExts();

        [DllImport("sms.dll")] 
        private extern static IntPtr SmsGetPhoneNumber(IntPtr psmsaAddress);

        /// <summary>
        /// SetPowerRequirement returns a handle that keeps the requested device state until it is
        /// passed to ReleasePowerRequirement.
        /// </summary>
        [DllImport("CoreDll.dll")]
        private static extern IntPtr SetPowerRequirement(string pvDevice,
            PowerState DeviceState,
            int DeviceFlags, 
            IntPtr pvSystemState, 
            int StateFlags);
        [DllImport("CoreDll.dll")]
        private static extern int ReleasePowerRequirement(IntPtr hPowerReq);

        public static int getState()
        {
            return state;
        }

        public static void setState(int state)
        {
            App.state = state;
        }

        /// <summary>
        /// Drops any held requirement first, so enabling twice never holds two handles; disabling
        /// is just the release.
        /// </summary>
        public static void enableBacklight(bool enable)
        {
            ((App)application).Release();
            if (enable)
            {
                ((App)application).Activate();
            }
        }
        
        /// <summary>
        /// Recomputes all layout values from the canvas size and skips the work when the size is
        /// unchanged. Width 240 gives a big screen: margins 6 top and bottom, 16 left, 6 right, a
        /// title margin of 12 and a 240x192 video. Width 176 gives margins 4, 12 and 6, a title
        /// margin of 9 and a 176x144 video.
        /// </summary>
        protected override void onSizeChange(int width, int height)
        {
            if (VIEW_WIDTH == width && VIEW_HEIGHT == height)
            {
                return;
            }

            VIEW_WIDTH = width;
            VIEW_HEIGHT = height;

            // Exactly 176 pixels counts as small.
            IS_BIG_SCREEN = VIEW_WIDTH > 176;

            VIEW_MARGIN_TOP       = IS_BIG_SCREEN ? 6 : 4;
            VIEW_MARGIN_BOTTOM    = VIEW_MARGIN_TOP;
            VIEW_MARGIN_LEFT      = IS_BIG_SCREEN ?  16 : 12;
            VIEW_MARGIN_RIGHT     = 6; 

            // Takes off a quarter of the left margin: 16 - (16 >> 2) = 12 and 12 - (12 >> 2) = 9.
            TITLE_MARGIN_LEFT     = VIEW_MARGIN_LEFT - (VIEW_MARGIN_LEFT >> 2);

            VIDEO_X      = 0;
            VIDEO_Y      = TitleBar.HEIGHT;
            VIDEO_WIDTH  = IS_BIG_SCREEN ? 240 : 176;
            VIDEO_HEIGHT = IS_BIG_SCREEN ? 192 : 144;

            // The component is created once and then resized, so a size change during playback
            // keeps the same player object.
            if (mediaPlayer == null)
            {
                mediaPlayer = new VideoComponent(null, VIDEO_X, VIDEO_Y, VIDEO_WIDTH, VIDEO_HEIGHT);
                mediaPlayer.setBgColor(BLACK);
            }
            else
            {
                mediaPlayer.setSize(VIDEO_WIDTH, VIDEO_HEIGHT);
            }
        }

        /// <summary>
        /// Start-up sequence, in an order that matters. Layout comes first, then properties, then
        /// strings, because the window title and dialogs need them. Histories, fonts and the cached
        /// documents follow. Only then does it choose between playing a launch link, showing the
        /// roaming dialog, showing the cache and asking the server.
        /// </summary>
        public override void onStartApp()
        {
            // set screen size as soon as possible
            onSizeChange(canvas.getWidth(), canvas.getHeight());

            // load app.properties
            loadAppProperties(APPLICATION_PROPERTIES);
                
            // Each required property is checked right after it is read, so the exception names the
            // missing key.
            APPICLATION_ID = getAppProperty("Application-Id");
            if (APPICLATION_ID == null)
            {
                throw new Exception("Application-Id\" has to be set in property file");
            }

            CARRIER_ID = getAppProperty("Carrier-Id");
            if (CARRIER_ID == null)
            {
                throw new Exception("\"Carrier-Id\" has to be set in property file");
            }

            DEVICE_NAME = getAppProperty("Device-Name");
            if (DEVICE_NAME == null)
            {
                throw new Exception("\"Device-Name\" has to be set in property file");
            }

            APPLICATION_VERSION = getAppProperty("Application-Version");
            if (APPLICATION_VERSION == null)
            {
                throw new Exception("\"Application-Version\" has to be set in property file");
            }

            APPLICATION_BUILD = getAppProperty("Application-Build");
            if (APPLICATION_BUILD == null)
            {
                throw new Exception("\"Application-Build\" has to be set in property file");
            }

            // load string resources
            string messageResource = MESSAGE_RESOURCE_EN;
            // LOCALE must be set before updateMessages, getTimeString and priceToString run, since
            // all of them read it.
            LOCALE = getLocale();

            // for French, use fr; otherwise, use en
            if (LOCALE.StartsWith("fr"))
            {
                messageResource = MESSAGE_RESOURCE_FR;
            }
        
            // load strings
            loadStrings(messageResource);

            // The title text is string id 110, so this line depends on loadStrings having run.
            canvas.Text = getString(App.APPLICATION_NAME);        

            // setup histories
            histories = new List<AppDataView>[3];
            // Histories are created before anything can navigate. Every section starts empty,
            // which makes gotoSection build the root view on the first visit.
            histories[SECTION_TV] = new List<AppDataView>();
            histories[SECTION_RADIO] = new List<AppDataView>();
            histories[SECTION_CLIPS] = new List<AppDataView>();  
        
            // load font
            PRIVOLIXFont.AddFontResource(path + "/fonts/AM263___.TTF");
            // The font file is registered before these objects are created so the face name can be
            // found.
            fontDefaultNormal  = new PRIVOLIXFont("Neo Sans", 10, FontStyle.Regular);
            fontDefaultBig     = new PRIVOLIXFont("Neo Sans", 12, FontStyle.Regular);

            // Defaults set before the launch argument is parsed: clips section, no media link, no
            // deep link.
            sectionIndex = SECTION_CLIPS;
            mediaLink = "";
            deepLink = "";

            if (mugletUrl != null)
            {
                if (mugletUrl.StartsWith("rtsp:") || mugletUrl.StartsWith("http:"))
                {
                    mediaLink = mugletUrl;
                }
                else if (mugletUrl.StartsWith("home=TV"))
                {
                    sectionIndex = SECTION_TV;
                }
                else if (mugletUrl.StartsWith("home=Radio"))
                {
                    sectionIndex = SECTION_RADIO;
                }
            }

            // The app starts offline; onLoginSuccess and onLoadSuccess move the state forward.
            setState(STATE_OFFLINE);
            canvas.setBackground(new AppPlayer());
        
            // get default app.data
            appData = loadJSONObject(RS_DATA);
            // Cached data from another version is upgraded in place: data with no version at all
            // first gets its category types and packages filled in from the roots, and cached
            // favourites are always dropped.
            string dataVersion = appData.optString("dataVersion");
            // optString yields "" for a missing key, so a cache with no "dataVersion" has length 0
            // and also gets its roots updated. A cache with a different non-empty version only
            // loses its favourites and gets the new version.
            if (!dataVersion.Equals(RS_DATA_VERION))
            {
                if (dataVersion.Length == 0)
                {
                    JSONArray contentTypes = appData.optJSONArray("contentTypes");
                    updateRoots(contentTypes);
                }
                        
                appData.remove("favorites");
                try
                {
                    appData.put("dataVersion", RS_DATA_VERION);
                }
                catch (JSONException e)
                {}
            }

            // get app.text
            appText = loadJSONObject(RS_TEXT);
            // Needs both appText and LOCALE, which are set above.
            updateMessages();


            // get app.faves
            appFaves = loadJSONObject(RS_FAVES);
            // Favourites come from their own file, independent of the catalogue cache.
            JSONArray faves = appFaves.optJSONArray("contents");
            if (faves != null)
            {
                try
                {
                    for (int i = 0; i < faves.Length; i++)
                    {
                        // Every stored favourite is tagged with the favourites pseudo-category id
                        // so views treat it as belonging to that list.
                        faves.getJSONObject(i).put("parentId", CAT_FAVORITES_ID);
                    }
                }
                catch (JSONException e)
                {}
            }

            if (mediaLink.Length > 0)
            {
                JSONObject jo = new JSONObject();
                try
                {
                    string name = mediaLink;
                    int sepIndex = name.LastIndexOf('/');
                    // A link with no '/' after position 0 keeps the whole link as its name.
                    if (sepIndex > 0)
                    {
                        sepIndex += 1;
                        // The '?' search starts after the last '/', so a question mark earlier in
                        // the path is not used.
                        int endIndex = name.IndexOf('?', sepIndex);
                        if (endIndex < 0)
                        {
                            endIndex = name.Length;
                        }
                        name = name.Substring(sepIndex, endIndex - sepIndex);
                    }
                
                    jo.put("name", name);
                    // A launch link is always played as a video clip, which sends playContent to
                    // the clips player.
                    jo.put("type", CONTENT_TYPE_VIDEO_CLIPS);
                    jo.put("url", mediaLink);
                    playContent(jo);
                }
                catch (JSONException e)
                {
                    showExceptionMessage(e);
                }
                // A media link from the launch argument plays at once and skips sign-in entirely.
                return;
            }

            // display splash
            showContent(new ViewSplash());

            // get phone number
            if (MSISDN == null)
            {
                try
                {
                    // getPhoneNumber already falls back to a default, so this catch only covers a
                    // security failure while reading the number.
                    MSISDN = getPhoneNumber();
                }
                catch (System.Security.SecurityException e)
                {
                    // SecurityException on reading the phone number falls back to the same default
                    // number as getPhoneNumber.
                    MSISDN = "4160000000";
                }
            }

            // Server-Url and User-Agent are required only on this path; a launch link returns
            // before they are checked.
            string serverUrl = getAppProperty("Server-Url");
            if (serverUrl == null)
            {
                throw new Exception("\"Server-Url\" has to be set in property file");
            }

            string userAgent_ = getAppProperty("User-Agent");
            if (userAgent_ == null)
            {
                throw new Exception("\"User-Agent\" has to be set in property file");
            }

            // Created only after both properties exist; onlineMode and the request actions in
            // actionHandler use it.
            userAgent = new AppUserAgent("LorviRexAhent", 128 * 1024, serverUrl);

            // When roaming, only the exit dialog is shown and no network request is made.
            if (Microsoft.WindowsMobile.Status.SystemState.PhoneRoaming) 
            {
                showRoamingDialog();
                return;
            }

            // A "livetv" or "radio" deep link just opens that section and is cleared. Any other
            // non-empty value stays in deepLink for gotoDeepLink once catalogue data is available.
            if (deepLink != null && deepLink.Length > 0)
            {
                sectionIndex = SECTION_CLIPS;
                if (deepLink.StartsWith("livetv"))
                {
                    sectionIndex = SECTION_TV;
                    gotoSection();
                    deepLink = null;
                }
                else if (deepLink.StartsWith("radio"))
                {
                    sectionIndex = SECTION_RADIO;
                    gotoSection();
                    deepLink = null;
                }
            }

            // A cached sign-in id means data was loaded before, so the cached catalogue is shown
            // right away while onlineMode refreshes it in the background.
            if (appData.optString("lanmevelId", null) != null)
            {
                // get data from cache to speed up
                onLoadSuccess(true);

                // With the cache shown, a deep link found in it is opened and cleared. Otherwise a
                // loading overlay stays up; onLoadSuccess tries the link again after a server load
                // and asks the server if it is still missing.
                if (deepLink != null && deepLink.Length > 0)
                {
                    if (gotoDeepLink(deepLink))
                    {
                        deepLink = null;
                    }
                    else
                    {
                        showLoading(null);
                    }
                }
            }
            
            // Runs even after the cache was shown; onLoadSuccess(false) then only marks views
            // dirty instead of navigating again.
            onlineMode();
        }

        /// <summary>
        /// Fallback after a failed sign-in: shows a clips screen whose single entry is the local
        /// video category, then offers any saved resume.
        /// </summary>
        private static void offlineMode()
        {
            state = STATE_OFFLINE;
            try
            {
                sectionIndex = SECTION_CLIPS;
                // The category is written as JSON text, with the localized clips name inserted
                // between quotes.
                JSONObject category   = new JSONObject("{name: \"" + getString(App.MENU_MAIN_CLIPS) + "\"}");
                JSONArray  categories = new JSONArray();
                categories.put(createLocalCategory());
                category.put("contents", categories);
                showContent(new ViewMedia(category, false, true, false));
                checkMediaToResume();
            }
            catch (JSONException e)
            {
                showExceptionMessage(e);
            }
        }

        /// <summary>
        /// Starts loading. A "Demo-Content-Url" property switches to reading content from that
        /// file; otherwise the full catalogue and the redirect URL are requested. Any exception is
        /// shown in a dialog instead of stopping the app.
        /// </summary>
        private static void onlineMode()
        {
            try
            {
                // read data from demo file
                string demoFileUrl = getAppProperty("Demo-Content-Url");
                if (demoFileUrl != null)
                {
                    userAgent.getContentFromFile(demoFileUrl);
                }
                else
                {
                    // connecting web service
                    userAgent.getEverything();
                    userAgent.getRedirectUrl();
                }
            }
            catch (Exception e)
            {
                showExceptionMessage(e);
            }
        }

        /// <summary>
        /// Gives every category under each root that root's "typeId". For example, a root with
        /// typeId 4 whose child has type -1 leaves that child with type 4 and isCategory true, and
        /// the same holds for the child's descendants.
        /// </summary>
        public static void updateRoots(JSONArray rootContents)
        {
            if (rootContents != null)
            {
                int len = rootContents.Length;
                for (int j = 0; j < len; j++)
                {
                    try
                    {
                        JSONObject category = rootContents.getJSONObject(j);
                        if (category!=null)
                        {
                            // optInt yields 0 for a missing typeId, so such a root types its
                            // categories as CONTENT_TYPE_ALL.
                            int contentType = category.optInt("typeId");
                            updateJSONObject(category, contentType);
                        }
                    }
                    catch (JSONException e)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Marks category entries in a favourites list (type -1) as categories and gives them a
        /// real content type found in appData's roots; plain items are left as they are.
        /// </summary>
        public static void updateFavorites(JSONObject jo)
        {
            JSONArray contents = jo.optJSONArray("contents");
            
            if (contents == null)
                return;
            
            int length = contents.Length;
            for (int i = 0; i < length; i++)
            {
                try
                {
                    JSONObject content = contents.getJSONObject(i);
                    int contentType = content.optInt("type");

                    // A type of -1 marks a category; its type defaults to that of the first root,
                    // unless it is found under one of the other roots.
                    if(contentType == -1)
                    {
                        JSONArray roots = appData.optJSONArray("contentTypes");
                        if (roots != null)
                        {
                            // With an empty roots array getJSONObject(0) throws, and the catch
                            // skips this entry, which keeps type -1.
                            contentType = roots.getJSONObject(0).optInt("typeId"); 
                            // Starts at 1 because root 0 is already the default.
                            for (int n = 1; n < roots.Length; n++)
                            {
                                JSONObject root = roots.getJSONObject(n);
                                int matched = searchCategoryType(root, content);
                                if (matched != 0)
                                {
                                    contentType = matched;
                                    break;
                                }
                            }
                        }                    
                        content.put("isCategory", true);
                        content.put("type", contentType);                    
                    }
                }
                catch (JSONException e)
                {}
            }
        }

        /// <summary>
        /// Depth-first search: first the direct child categories of this level are compared by id,
        /// then each child is searched recursively; 0 means no match.
        /// </summary>
        public static int searchCategoryType(JSONObject category, JSONObject contentToMatch)
        {
            // A found category without "typeId" gives 0, which the caller cannot tell apart from
            // no match.
            int contentType = 0;

            JSONArray contents = category.optJSONArray("contents");
            if (contents != null)
            {
                String idToMatch = contentToMatch.optString("id");

                for (int n = 0; n < contents.Length; n++)
                {
                    try
                    {
                        JSONObject childCategory = contents.getJSONObject(n);
                        if (childCategory.optBoolean("isCategory"))
                        {
                            object id = childCategory.opt("id");
                            // The id from opt is compared as an object, so a numeric id in the
                            // JSON does not equal the string id being matched.
                            if (idToMatch.Equals(id))
                            {
                                contentType = childCategory.optInt("typeId");
                                return contentType;
                            }
                        }
                    }
                    catch (JSONException e)
                    {}
                }

                for (int n = 0; n < contents.Length; n++)
                {
                    try
                    {
                        // The recursive pass also visits non-category children; those normally
                        // have no "contents" and return 0 at once.
                        contentType = searchCategoryType(contents.getJSONObject(n), contentToMatch);
                        if (contentType != 0)
                        {
                            return contentType;
                        }
                    }
                    catch (JSONException e)
                    {}
                }
            }

            return contentType;
        }

        /// <summary>
        /// Recursive walk that types categories and pushes packages down. Each child is given its
        /// parent's packages before it is recursed into, so restrictions pass through any depth. A
        /// grandchild with no packages ends up with those of the nearest ancestor that has them.
        /// </summary>
        public static void updateJSONObject(JSONObject jo, int contentType)
        {
            if (jo == null)
                return;

            int type = jo.optInt("type");
            // A type of -1 marks a category, which takes the type of the root it lies under; the
            // type is passed down to every descendant.
            if(type == -1)
            {
                try
                {
                    jo.put("type", contentType);
                    jo.put("isCategory", true); 
                }
                catch (JSONException e)
                {
                }
            }
            JSONArray contents = jo.optJSONArray("contents");
            
            if (contents == null)
                return;

            // Read once before the loop; when it is null, children without packages of their own
            // stay without them.
            JSONArray packages = jo.optJSONArray("packages");
            
            int length = contents.Length;
            for (int i = 0; i < length; i++)
            {
                try
                {
                    JSONObject content = contents.getJSONObject(i);
                    JSONArray subPackages = content.optJSONArray("packages");
                    // A child with no packages of its own inherits its parent's packages, so
                    // access checks on leaf content see the restriction of the category above.
                    if (subPackages == null || subPackages.Length == 0)
                    {
                        if (packages != null)
                        {
                            content.put("packages", packages);
                        }
                    }
                    // Recursion runs for every child, category or not, and carries the same root
                    // content type.
                    updateJSONObject(content, contentType);
                }
                catch (JSONException e)
                {}
            }
        }

        public static void cleanIcons()
        {
            // Icons are the only .png files in the cache (see AppUserAgent, ACTION_CONTENT_ICON).
            foreach (string file in Directory.GetFiles(path + "/cache", "*.png"))
            {
                File.Delete(file);
            }
        }
  
        /// <summary>
        /// Never returns null: a missing file, unreadable text or invalid JSON all give an empty
        /// object. That is why callers can call optString on the result directly.
        /// </summary>
        public static JSONObject loadJSONObject(string rsName)
        {
            JSONObject jo = new JSONObject();
            try
            {
                StreamReader sr = new StreamReader(path + rsName);
                string json = sr.ReadToEnd();
                sr.Close();
                jo = new JSONObject(json);
                json = null;
            }
            catch (Exception e)
            {}
            return jo;
        }

        /// <summary>
        /// Overwrites the whole file with the object's text. Failures are swallowed, so the file
        /// can fall behind the in-memory object without any sign.
        /// </summary>
        public static void saveJSONObject(JSONObject jo, string rsName)
        {
            try
            {
                StreamWriter sw = new StreamWriter(path + rsName);
                sw.Write(jo.ToString());
                sw.Close();
            }
            catch (Exception e)
            {}
        }

        /// <summary>
        /// Sign-in has finished. The load completes now only if favourites are already stored;
        /// otherwise it waits for the favourites request that preload sends.
        /// </summary>
        public static void onLoginSuccess()
        {
            state = STATE_LOGIN_SUCCESS;
            if (preload())
            {
                onLoadSuccess();
            }
        }

        public static bool preload()
        {
            // Favourites are fetched from the server only when none are stored; the server reply
            // is expected to finish the load, so false delays onLoadSuccess.
            JSONArray contents = appFaves.optJSONArray("contents");
            if (contents == null)
            {
                userAgent.favesList(null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Server load finished; the fresh data is saved to the cache and shown.
        /// </summary>
        public static void onLoadSuccess()
        {
            onLoadSuccess(false);
        }

        public static void onLoadSuccess(bool cacheLoad)
        {
            // The cache path returns early; its deep link is handled in onStartApp, not by the
            // code at the end.
            state = STATE_LOAD_SUCCESS;
            if (cacheLoad)
            {
                cacheLoadSuccess = true;
                gotoSection();
                checkMediaToResume();
                return;
            }
            else
            {
                saveJSONObject(appData, RS_DATA);
                // After a cache load the screen is already built, so fresh data only invalidates
                // the views rather than replacing the current navigation.
                if (cacheLoadSuccess)
                {
                    setDirty(true);
                }
                else
                {
                    gotoSection();
                    checkMediaToResume();
                }
            }

            // After a server load, a deep link is looked up in the new data first; if it is not
            // there, the server is asked for its contents.
            if (deepLink != null && deepLink.Length > 0)
            {
                if (!gotoDeepLink(deepLink))
                {
                    userAgent.getDeepLinkContents(deepLink);
                }
            }
        }

        /// <summary>
        /// Replaces the playlist the next player will receive with the given contents.
        /// </summary>
        public static void createCategoryToPlay(JSONArray contents)
        {
            categoryToPlay = new JSONObject();
            try
            {
                categoryToPlay.put("contents", contents);
            }
            catch (JSONException e)
            {}
        }   

        /// <summary>
        /// Returns true when a resume dialog was shown. It also replaces categoryToPlay with the
        /// saved list, so content played from that dialog gets the saved playlist.
        /// </summary>
        private static bool checkMediaToResume()
        {
            // A missing or empty file leaves an empty object; getJSONArray then throws and the
            // method returns false.
            categoryToPlay = loadJSONObject(RS_RESUME_PLAY);
            try
            {
                JSONArray contents = categoryToPlay.getJSONArray("contents");
                int length = contents.Length;
                for (int i = 0; i < length; i++)
                {
                    JSONObject content = contents.getJSONObject(i);

                    // optLong gives -1 when the value is absent, so entries with no saved
                    // position, or one saved at 0, are skipped.
                    long savedMediaTime = content.optLong("savedMediaTime", -1);
                    // Only the first entry with a positive saved position is offered, and only one
                    // dialog is shown.
                    if (savedMediaTime > 0)
                    {
                        string message = getString(App.DIALOG_RESUME_CLIP_TEXT);
                        showDialog(
                            new AppDialog(
                                "",
                                App.replaceString(message, "<x>", "\n\"" + content.optString("name") + "\"\n"),
                                new ActionButton(App.ACTION_RESUME_FROM_LAST, content, getString(App.BUTTON_RESUME)),
                                new ActionButton(App.ACTION_CANCEL_PLAYER, content, getString(App.BUTTON_CANCEL))
                            )
                        );
                        return true;
                    } 
                }
            }
            catch (JSONException e) {}
            return false;
        }

        /// <summary>
        /// The player is paused before the base class handles the pause.
        /// </summary>
        protected override void onPauseApp()
        {
            pausePlayer();
            base.onPauseApp();
        }

        /// <summary>
        /// Resuming the app only resets the counters. Playback restarts when the user picks Resume
        /// in the dialog shown on pause, through ACTION_RESUME_FROM_PAUSE.
        /// </summary>
        protected override void onRestartApp()
        {
            base.onRestartApp();
            resumePlayer();
        }

        /// <summary>
        /// Example: pause, pause, resume, pause. The first pause acts, the second returns early,
        /// the resume resets the pause counter, and the last pause acts again.
        /// </summary>
        private int pauseHandleCounter = 0;
        private int resumeHandleCounter = 0;
        /// <summary>
        /// Pause and resume counters make repeated pause or resume notifications take effect once
        /// until the opposite event arrives.
        /// </summary>
        private void pausePlayer()
        {
            resumeHandleCounter = 0;
            if (pauseHandleCounter > 0)
            {
                return;
            }
            pauseHandleCounter++;

            // An open loading overlay is hidden on pause; getAction is called on it and its result
            // is not kept.
            View dialog = canvas.getDialog();
            if (dialog != null && dialog.isVisible() && dialog is ViewLoading)
            {
                ((ViewLoading)dialog).getAction();
                dialog.setVisible(false);
            }

            JSONObject contentPlaying = null;
            ViewPlayer player = viewNowPlaying;
            if (player != null)
            {
                // contentPlaying is used without a null check, so a player must report its content
                // while it exists.
                contentPlaying = player.getContentPlaying();
                string message = getString(App.DIALOG_RESUME_CLIP_TEXT);
                showDialog(
                    new AppDialog(
                        "",
                        App.replaceString(message, "<x>", "\n\"" + contentPlaying.optString("name") + "\"\n"),
                        new ActionButton(App.ACTION_RESUME_FROM_PAUSE, contentPlaying, getString(App.BUTTON_RESUME)),
                        new ActionButton(App.ACTION_CANCEL_PLAYER, contentPlaying, getString(App.BUTTON_CANCEL))
                    )
                );
            
                // The resume dialog is shown first, and showDialog hides the video, before the
                // player itself is paused.
                player.pausePlayer();
            }

            // Saving happens only when something was playing, so a pause with no player leaves the
            // resume file as it is.
            if (contentPlaying != null)
            {
                // Without a playlist, a one-item list holding the playing content is saved so it
                // can be offered for resume on the next start.
                if(App.categoryToPlay == null)
                {
                    App.categoryToPlay = new JSONObject();
                    JSONArray contents = new JSONArray();
                    contents.put(contentPlaying);
                    try
                    {
                        App.categoryToPlay.put("contents", contents);
                    }
                    catch (JSONException e)
                    {}
                }
                saveJSONObject(App.categoryToPlay, App.RS_RESUME_PLAY);
            }
        }          

        /// <summary>
        /// Mirror of pausePlayer: clears the pause counter and lets only the first of repeated
        /// resume notifications through.
        /// </summary>
        private void resumePlayer()
        {
            pauseHandleCounter = 0;
            if (resumeHandleCounter > 0)
            {
                return;
            }
            resumeHandleCounter++;
        }

        /// <summary>
        /// Missing fields compare as 0 and "", so two objects that both lack type and id would
        /// match.
        /// </summary>
        public static bool isNowPlaying(JSONObject jo)
        {
            bool result = false;
            if (viewNowPlaying != null)
            {
                JSONObject contentPlaying = viewNowPlaying.getContentPlaying();

                // Content is matched on both type and id, since ids may repeat across types.
                if (contentPlaying.optInt("type") == jo.optInt("type") &&
                    contentPlaying.optString("id").Equals(jo.optString("id")))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Linear search over stored favourites by id and type. It returns false for a null object
        /// or when no favourites list exists yet.
        /// </summary>
        public static bool isFavorite(JSONObject jo)
        {
            bool result = false;
            JSONArray faves = appFaves.optJSONArray("contents");
            if (jo != null && faves != null)
            {
                int len = faves.Length;
                    
                for (int i = 0; i < len; i++)
                {
                    JSONObject fave = faves.optJSONObject(i);
                    if (fave != null &&
                        fave.optString("id").Equals(jo.optString("id")) &&
                        jo.optInt("type") == fave.optInt("type"))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Chooses a player and its section by type, then shows it. Playing live video from clips
        /// calls setSectionIndex(SECTION_TV), which pushes the clips view onto the clips history
        /// and shows the TV section's top view. That view is then the non-player content, so it is
        /// pushed onto the TV history and the player replaces it.
        /// </summary>
        public static void playContent(JSONObject content)
        {
            ViewPlayer player = null;
            int type = content.optInt("type");
            switch (type)
            {
            case CONTENT_TYPE_VIDEO_CLIPS:
            default:
                setSectionIndex(SECTION_CLIPS);
                // Every type other than live video or live audio, audio clips among them, plays
                // as a clip.
                player = new ViewPlayerClip(content, App.categoryToPlay);
                break;
            case CONTENT_TYPE_LIVE_VIDEO:
                setSectionIndex(SECTION_TV);
                player = new ViewPlayerTV(content, App.categoryToPlay);
                break;
            case CONTENT_TYPE_LIVE_AUDIO:
                setSectionIndex(SECTION_RADIO);
                player = new ViewPlayerRadio(content, App.categoryToPlay);
                break;
            }

            // Views of the player's section are marked dirty so that lists there are redrawn.
            setDirty(getSectionIndex(), true);

            View view = canvas.getContent();
            // Only non-player views go into history, so switching between players does not stack
            // them.
            if (view != null && !(view is ViewPlayer))
            {
                // The push happens while the old view is still on screen, before viewNowPlaying
                // and the content change.
                saveCurrentToHistory();
            }

            // viewNowPlaying is set before showContent, so the player is already current when it
            // goes on screen.
            viewNowPlaying = player;
            showContent(viewNowPlaying);
            viewNowPlaying.setDirty(true);            
        }

        /// <summary>
        /// Stops playback and forgets the player; nothing happens when no player is active.
        /// </summary>
        public static void stopPlayer()
        {
            if (viewNowPlaying != null)
            {
                viewNowPlaying.stopPlayer();
                viewNowPlaying = null;
                setDirty(getSectionIndex(), true);
            }
        }

        public static void closePlayer()
        {
            if (viewNowPlaying != null)
            {
                ViewPlayer player = viewNowPlaying;
                // viewNowPlaying is cleared before closePlayer so code reached from it does not
                // see a closing player as current.
                viewNowPlaying = null;
                player.closePlayer();
            }
            // Unlike stopPlayer, the section is marked dirty even when no player was active.
            setDirty(getSectionIndex(), true);
        }

        public static string getNetwork()
        {
            // A "NETWORK" property overrides the device check.
            string network = getAppProperty("NETWORK");
            if (network == null)
            {
                // Without a configured network, EVDO is reported unless only 1xRTT is available.
                if (Microsoft.WindowsMobile.Status.SystemState.CellularSystemAvailableEvdo)
                {
                    return "EVDO";
                }
                else if (Microsoft.WindowsMobile.Status.SystemState.CellularSystemAvailable1xrtt)
                {
                    return "1X";
                }
                return "EVDO";              
            }
            return network;
        }

        /// <summary>
        /// Sources in order: the "MSISDN" property, then the device, then a fixed default, so the
        /// result is never null.
        /// </summary>
        public static string getPhoneNumber()
        {
            string msisdn = getAppProperty("MSISDN");
            if (msisdn == null)
            {
                // GetPhoneNumber is declared outside this file, not the SmsGetPhoneNumber import
                // above.
                msisdn = GetPhoneNumber();
            }
            if (msisdn == null)
            {
                msisdn = "4160000000";
            }
            return msisdn;
        }

        public static string getLocale()
        {
            // Sources in order: the "Application-Locale" property, the current culture name, then
            // "en-CA".
            string locale = getAppProperty("Application-Locale");
            // The property "Application-Locale" overrides the device culture, so a locale can be
            // forced per build without changing device settings.
            if (locale == null)
            {
                locale = CultureInfo.CurrentCulture.Name;
            }
            if (locale == null)
            {
                locale = "en-CA";
            }
            return locale;
        }

        /// <summary>
        /// Text for display; "Not Available" when the build has no "Build-Date" property.
        /// </summary>
        public static string getBuildDate()
        {
            string buildDate = getAppProperty("Build-Date");
            if (buildDate == null)
            {
                buildDate = "Not Available";
            }
            return buildDate;
        }

        public static int getSectionIndex()
        {
            return sectionIndex;
        }

        /// <summary>
        /// Changing section saves the current view into the old section's history before switching.
        /// </summary>
        public static void setSectionIndex(int sectionIndex)
        {
            if (App.sectionIndex != sectionIndex)
            {
                saveCurrentToHistory();
                App.sectionIndex = sectionIndex;
                gotoSection();
            }
        }

        /// <summary>
        /// Maps lower-case file extensions, without the dot, to video MIME types; the local scan
        /// only checks the keys.
        /// </summary>
        private static Hashtable getSupportedFileExts()
        {
            Hashtable result = new Hashtable();
            result.Add("3gp",    "video/3gpp");
            result.Add("3gpp",   "video/3gpp");
            result.Add("3g2",    "video/3gpp2");
            result.Add("3gpp2",  "video/3gpp2");
            result.Add("mp4",    "video/mpeg4");
            result.Add("mpg4",   "video/mpeg4");
            result.Add("mpg",    "video/mpeg");
            result.Add("mpeg",   "video/mpeg");
            return result;
        }

        public static JSONObject createLocalCategory()
        {
            JSONObject result = null;
            try
            {
                result = new JSONObject("{id: \"file:///\",name: \"" + getString(App.MENU_OPTION_LOCAL) + "\",type: \"" + CONTENT_TYPE_VIDEO_CLIPS + "\",descr: \"" + getString(App.DESC_MY_VIDEOS) + "\",isCategory: true}");
            }
            catch (JSONException e) {}
            return result;
        }

        /// <summary>
        /// Thread body started by ACTION_OPEN for the local category, so localContent must be set
        /// before the thread starts. Its contents are replaced by a fresh scan each time, so files
        /// added since the last visit appear.
        /// </summary>
        public static void loadLocalContents()
        {
            try
            {
                localContent.put("contents", loadLocalContents("file:///"));
            }
            catch (JSONException e) {}
            // The files are read on this thread; the screen is built on the canvas's thread.
            canvas.BeginInvoke(new ThreadStart(delegate
            {
                saveCurrentToHistory();
                gotoContent(localContent);
                hideLoading();
            }));
        }

        /// <summary>
        /// Returns a flat list of supported video files under the folder and all its subfolders.
        /// </summary>
        public static JSONArray loadLocalContents(string url)
        {
            JSONArray result = new JSONArray();
            loadLocalContents(url, result);
            return result;
        }

        /// <summary>
        /// Subfolders are scanned before a folder's own files, so deeper files come first: \My
        /// Documents\a\x.mp4 is listed before \My Documents\y.3gp. An error ends the scan of that
        /// folder only. Its parent keeps going because each recursive call has its own catch.
        /// </summary>
        private static void loadLocalContents(string url, JSONArray contents)
        {
            try
            {
                string[] folders, files;
                if (url.Equals("file:///"))
                {
                    folders = Directory.GetDirectories("\\My Documents\\"); 
                    files   = Directory.GetFiles("\\My Documents\\");
                }
                else
                {
                    folders = Directory.GetDirectories(url);
                    files   = Directory.GetFiles(url);
                }

                for (int i = 0; i < folders.Length; i++)
                {
                    loadLocalContents(folders[i], contents);
                }
        
                for (int i = 0; i < files.Length; i++)
                {
                    string name = files[i];
                    // Both separators are accepted, so paths in either style are cut down to the
                    // file name.
                    int sepIndex = name.LastIndexOfAny(new char[] {'\\', '/'});
                    if (sepIndex >= 0)
                    {
                        name = name.Substring(sepIndex+1);
                    }

                    int index = name.LastIndexOf('.');
                    // index > 0 skips names with no extension and names starting with '.';
                    // extensions match the lower-case keys in any case, so "CLIP.3GP" is listed.
                    if (index > 0)
                    {
                        int type = CONTENT_TYPE_ALL;
                        string ext = name.Substring(index+1).ToLower();
                        if (supportedFileExts.ContainsKey(ext))
                        {
                            type = CONTENT_TYPE_VIDEO_CLIPS;

                            JSONObject content = new JSONObject();
                            content.put("name", name);
                            // The id keeps only the file name, so two files of the same name in
                            // different folders share an id.
                            content.put("id",   "file://" + name);
                            content.put("type", type.ToString());
                            content.put("url",  files[i]);
                            content.put("descr",files[i]);
                            contents.put(content);
                        }
                    }
                }
            }
            catch (Exception e)
            {}
        }

        /// <summary>
        /// Jumps to a section's first view. It sets sectionIndex without saving the current view,
        /// so callers save it first. A TV history of [root, list, detail] shows root and leaves the
        /// history empty; an empty history builds the root through gotoSection.
        /// </summary>
        public static void gotoSectionRoot(int sectionIndex)
        {
            App.sectionIndex = sectionIndex;
            int size = histories[sectionIndex].Count;
            if (size > 0)
            {
                // Returning to a section root shows the first saved view and discards the rest of
                // that section's history.
                AppDataView view = histories[sectionIndex][0];
                histories[sectionIndex].Clear();
                if (view.navigateBar != null)
                {
                    view.navigateBar.setIndex(sectionIndex);
                }
                showContent(view);
            }
            else
            {
                gotoSection();
            }
        }

        /// <summary>
        /// Opens a deep link inside the clips catalogue and returns true when it was found. For
        /// example, "123_promo" is cut to "123" and matched against the ids directly under "ALL
        /// VIDEO CLIPS".
        /// </summary>
        public static bool gotoDeepLink(string id)
        {
            // Only the part before the first '_' is the category id; an '_' at position 0 keeps
            // the whole string.
            int underline = id.IndexOf('_');
            if (underline > 0)
            {
                id = id.Substring(0, underline);
            }

            try
            {
                // Only the direct children of the clips root are searched, so the result list has
                // at most one entry, which is opened with ACTION_OPEN; deeper levels are not
                // searched.
                List<JSONObject> categories = gotoDeepLink(id, new List<JSONObject>(), appData.getJSONObject("ALL VIDEO CLIPS").getJSONArray("contents"));
                int len = categories.Count;
                if (len > 0)
                {
                    // The current view is pushed once before anything is opened, so back returns
                    // to it.
                    saveCurrentToHistory();
                    for (int i = 0; i < len; i++)
                    {
                        JSONObject content = categories[i];
                        if (i == len - 1)
                        {
                            // ACTION_OPEN decides what happens next: it may fetch contents from
                            // the server, show the category, or play the item.
                            actionHandler(App.ACTION_OPEN, content);
                        }
                        else
                        {
                            saveToHistory(new ViewMedia(content, true, true, VIEW_HEIGHT > 200), SECTION_CLIPS);                      
                        }
                    }
                    return true;
                }        
            }
            catch (JSONException e)
            {}

            return false;
        }

        /// <summary>
        /// Adds the first direct child whose "id" equals the given id and stops; when none matches,
        /// the list comes back unchanged.
        /// </summary>
        private static List<JSONObject> gotoDeepLink(string id, List<JSONObject> categories, JSONArray contents)
        {
            int length = contents.Length;
            for (int i = 0; i < length; i++)
            {
                JSONObject content = contents.getJSONObject(i);
                // getString throws JSONException on a child with no "id", which ends the search
                // and makes gotoDeepLink return false.
                if (id.Equals(content.getString("id")))
                {
                    categories.Add(content);
                    return categories;
                }
            }
            return categories;
        }

        /// <summary>
        /// Shows the current section's top view. With an empty history it builds the root view from
        /// appData and pushes it, so the root stays in history while on screen and is index 0 for
        /// gotoSectionRoot. Otherwise the top view is popped and shown, leaving only the views
        /// beneath it.
        /// </summary>
        public static void gotoSection()
        {
            AppDataView view = null;
            
            if (histories[sectionIndex].Count == 0)
            {
                JSONObject category = null;
                try
                {
                    switch (sectionIndex)
                    {
                    // A missing root key in appData throws; the catch leaves view null and nothing
                    // is shown.
                    case SECTION_CLIPS:
                        category = appData.getJSONObject("ALL VIDEO CLIPS");
                        view = new ViewMedia(category, true, true, VIEW_HEIGHT > 200);
                        saveToHistory(view, sectionIndex);
                        break;
                    case SECTION_TV:
                        category = appData.getJSONObject("ALL LIVE VIDEO");
                        view = new ViewMedia(category, true, false, VIEW_HEIGHT > 200);
                        saveToHistory(view, sectionIndex);
                        break;
                    case SECTION_RADIO:
                        category = appData.getJSONObject("ALL LIVE AUDIO");
                        view = new ViewMedia(category, true, false, VIEW_HEIGHT > 200);
                        saveToHistory(view, sectionIndex);
                        break;
                    }
                }
                catch (JSONException e)
                {}
            }
            else
            {
                view = histories[sectionIndex][histories[sectionIndex].Count-1];
                histories[sectionIndex].RemoveAt(histories[sectionIndex].Count-1);

                // Players that are no longer playing are skipped; a stale player is shown only
                // when it is the last entry left.
                while (histories[sectionIndex].Count > 0 && view != null && (view is ViewPlayer && view != viewNowPlaying))
                {
                    view = histories[sectionIndex][histories[sectionIndex].Count-1];
                    histories[sectionIndex].RemoveAt(histories[sectionIndex].Count-1);
                }
            }
        
            if (view != null)
            {
                // A player coming back on screen gets its video shown before it becomes the
                // content again.
                if (view == viewNowPlaying)
                {
                    viewNowPlaying.showVideo();
                }
                showContent(view);
                if (view.navigateBar != null)
                {
                    view.navigateBar.setIndex(sectionIndex);
                }
            }
        }

        /// <summary>
        /// True when the category directly holds at least one non-category item; nested items do
        /// not count.
        /// </summary>
        public static bool hasContent(JSONObject category)
        {
            bool result = false;
            string id = category.optString("id");
            // Local folders are never reported as having content.
            if (!id.StartsWith("file://")) 
            {
                JSONArray contents = category.optJSONArray("contents");
                if (contents != null)
                {
                    int len = contents.Length;
                    for (int i = 0; i < len; i++)
                    {
                        JSONObject content = contents.optJSONObject(i);
                        if(content != null && !content.optBoolean("isCategory"))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Shows a category list and closes any dialog, such as a loading overlay. Local folders
        /// get false as the last ViewMedia flag and other categories get true.
        /// </summary>
        public static void gotoContent(JSONObject category)
        {
            string id = category.optString("id");
            if (id.StartsWith("file://"))
            {
                showContent(new ViewMedia(category, false, sectionIndex == SECTION_CLIPS, false));
            }
            else
            {
                showContent(new ViewMedia(category, false, sectionIndex == SECTION_CLIPS, true));
            }
            dismissDialog();
        }

        /// <summary>
        /// Empties only the current section's stack.
        /// </summary>
        public static void clearHistory()
        {
            histories[sectionIndex].Clear();
        }

        /// <summary>
        /// Example: a history of [list, search A returning to TV, search B returning to clips] pops
        /// B, then A, and returns TV. The argument comes back unchanged when no search view is on
        /// top.
        /// </summary>
        public static int clearSearchHistory(int sectionToReturn)
        {
            // Pops all consecutive search views from the top; the oldest one popped decides the
            // section to return to.
            while (histories[sectionIndex].Count > 0 && histories[sectionIndex][histories[sectionIndex].Count-1] is ViewSearch)
            {
                sectionToReturn = ((ViewSearch)histories[sectionIndex][histories[sectionIndex].Count-1]).getSectionToReturn();
                histories[sectionIndex].RemoveAt(histories[sectionIndex].Count-1);
            }
            return sectionToReturn;
        }

        /// <summary>
        /// Pushes the content view onto the current section's history before another view replaces
        /// it. Only AppDataView content is kept; dialogs are never part of it.
        /// </summary>
        public static void saveCurrentToHistory()
        {
            View view = canvas.getContent();
            if (view != null && view is AppDataView)
            {
                if (view == viewNowPlaying)
                {
                    viewNowPlaying.hideVideo();
                }
                // More-like-this views are never pushed, so going back skips them.
                if (!(view is ViewMoreLikeThis))
                {
                    saveToHistory((AppDataView)view);
                }
            }
        }
        
        public static void saveToHistory(AppDataView view)
        {
            saveToHistory(view, sectionIndex);
        }
  
        /// <summary>
        /// Appends without checking for duplicates, so the same view can be pushed twice.
        /// </summary>
        public static void saveToHistory(AppDataView view, int sectionIndex)
        {
            histories[sectionIndex].Add(view);
        }

        /// <summary>
        /// Replaces only the first occurrence, and only in the current section's history.
        /// </summary>
        public static void replaceHistory(AppDataView viewOld, AppDataView viewNew)
        {
            int idx = histories[sectionIndex].IndexOf(viewOld);
            if (idx >= 0)
            {
                histories[sectionIndex][idx] = viewNew;
            }
        }

        /// <summary>
        /// Marks the visible view and every stored view of all three sections.
        /// </summary>
        public static void setDirty(bool dirty)
        {
            for (int i = 0; i < histories.Length; i++)
            {
                setDirty(i, dirty);
            }
        }

        /// <summary>
        /// The visible view is marked only when the given section is the current one; stored views
        /// are walked from newest to oldest.
        /// </summary>
        public static void setDirty(int sectionIndex, bool dirty)
        {
            if (sectionIndex == App.sectionIndex)
            {
                View content = canvas.getContent();
                if (content != null && content is AppDataView)
                {
                    ((AppDataView)content).setDirty(dirty);
                }
            }

            // setDirty indexes histories directly, so sectionIndex must be 0 to 2.
            for (int i = histories[sectionIndex].Count - 1; i >=0 ; i--)
            {
                histories[sectionIndex][i].setDirty(dirty);
            }
        }

        /// <summary>
        /// Leaves the current screen. It stops the player if leaving it, then pops and shows this
        /// section's previous view. When leaving a search, it finally moves to the section the
        /// search came from.
        /// </summary>
        public static void goBack()
        {
            View content = canvas.getContent();
            if (content != null && content == viewNowPlaying)
            {
                JSONObject contentPlaying = viewNowPlaying.getContentPlaying();
                // Live radio keeps playing on back; other content is stopped.
                if (contentPlaying.optInt("type") != CONTENT_TYPE_LIVE_AUDIO)
                {
                    stopPlayer();
                }
            }

            // With an empty history the current screen stays as it is.
            if (histories[sectionIndex].Count > 0)
            {
                AppDataView view = histories[sectionIndex][histories[sectionIndex].Count-1];
                histories[sectionIndex].RemoveAt(histories[sectionIndex].Count-1);
        
                while (histories[sectionIndex].Count > 0 && view != null && (view is ViewPlayer && view != viewNowPlaying))
                {
                    view = histories[sectionIndex][histories[sectionIndex].Count-1];
                    histories[sectionIndex].RemoveAt(histories[sectionIndex].Count-1);
                }

                if (view != null)
                {
                    if (view == viewNowPlaying)
                    {
                        viewNowPlaying.showVideo();
                    }
                    showContent(view);
                }
            }

            // Example: a search opened from TV pops back to the clips view below it.
            // setSectionIndex(SECTION_TV) then pushes that view back onto the clips history and
            // shows the TV section.
            if (content != null && content is ViewSearch)
            {
                int sectionToReturn = ((ViewSearch)content).getSectionToReturn();
                if (sectionToReturn != sectionIndex)
                {
                    setSectionIndex(sectionToReturn);
                }
            }
        }

        /// <summary>
        /// Shows an exception as a dialog with an OK button. The message body is wrapped in a
        /// scroll view when it is taller than the dialog's content area.
        /// </summary>
        public static void showExceptionMessage(Exception e)
        {
            ActionButton actionOk = new ActionButton(BUTTON_OK);
            string message = e.ToString();
            View content = new TextView(e.Message, fontDefaultNormal, AppDialog.dialogContentWidth); 
            if (content.getHeight() > AppDialog.dialogContentHeight)
            {
                ScrollView scrollView = new ScrollView(AppDialog.dialogContentWidth, AppDialog.dialogContentHeight);
                scrollView.addSubview(content);
                content = scrollView;
            }
            // Title is the exception type name without its namespace, taken from the text after
            // the last '.' of ToString; ToString must hold a '.'.
            AppDialog dialog = new AppDialog(message.Substring(message.LastIndexOf('.')+1), content, actionOk, null);
            dialog.setFocusTo(actionOk);
            showDialog(dialog);
        }

        /// <summary>
        /// Simple message with one OK button, which has focus.
        /// </summary>
        public static void showInfoMessage(string title, string message)
        {
            ActionButton actionOk = new ActionButton(BUTTON_OK);
            AppDialog dialog = new AppDialog(title, message, actionOk);
            dialog.setFocusTo(actionOk);
            showDialog(dialog);
        }

        /// <summary>
        /// Asks the user to confirm a package. A "PPD" package leads to ACTION_PURCHASE and
        /// anything else to ACTION_SUBSCRIBE; both actions end in userAgent.subscribe.
        /// </summary>
        public static void showConfirmSubscribeDialog(JSONObject pkg)
        {
            ActionButton actionOk = null; 
            string message = "";

            // A package without "type" is treated as pay-per-download; anything else is a
            // subscription.
            string strPaymentType = pkg.optString("type", "PPD");
            if (strPaymentType.Equals("PPD"))
            {
                actionOk = new ActionButton(ACTION_PURCHASE, pkg, getString(BUTTON_OK));
                message = getString(DIALOG_CONFIRM_TEXT);
            }
            else
            {
                actionOk = new ActionButton(ACTION_SUBSCRIBE, pkg, getString(BUTTON_OK));
                message = getString(DIALOG_CONFIRM_TEXT);
            }

            ActionButton actionCancel = new ActionButton(BUTTON_CANCEL);
            View content = new View(0, 0, AppDialog.dialogContentWidth, 0);
            content.setAutoSize(Component.VERTICAL);
            string name = pkg.optString("name");
            // optInt gives 0 when there is no price, shown as "$0.00"; 250 is shown as "$2.50".
            string price = priceToString(pkg.optInt("price"));
            int priceMargin = 4;
            // The name wraps when it would overlap the right-aligned price plus a 4-pixel gap.
            int nameMaxWidth = AppDialog.dialogContentWidth - fontDefaultNormal.stringWidth(price) - priceMargin;
            TextView nameContainer = fontDefaultNormal.stringWidth(name) > nameMaxWidth ? new TextView(name, fontDefaultNormal, nameMaxWidth) : new TextView(name, fontDefaultNormal);
            content.addSubview(nameContainer);
            TextView priceContainer = new TextView(price, fontDefaultNormal);
            priceContainer.setFgColor(LIGHT_BLUE);
            content.addSubview(priceContainer, Component.VCENTER | Component.RIGHT);
            AppDialog dialog = new AppDialog(message, content, actionOk, actionCancel);
            dialog.setFocusTo(actionOk);
            showDialog(dialog);
        }

        /// <summary>
        /// With content, OK opens it through ACTION_OPEN, so the purchase leads straight to the
        /// item; without content, OK only dismisses.
        /// </summary>
        public static void showSubscribeSuccessDialog(JSONObject pkg, JSONObject content)
        {
            ActionButton actionOk = null;
            if(content == null)
            {
                actionOk = new ActionButton(BUTTON_OK);
            }
            else
            {
                actionOk = new ActionButton(ACTION_OPEN, content, getString(BUTTON_OK));
            }

            string message = "";
            string strPaymentType = pkg.optString("type", "PPD");
                
            if (strPaymentType.Equals("PPD"))
            {
                message = getString(DIALOG_PURCHASE_SUCCESS);
            }
            else
            {
                message = getString(DIALOG_SUBSCRIBE_SUCCESS);
            }

            AppDialog dialog = new AppDialog("", message, actionOk);
            showDialog(dialog);
        }

        /// <summary>
        /// Builds the buy-or-go dialog for an external item. The local "price" is reused to hold
        /// the artist, album, file type, description and finally the URL.
        /// </summary>
        public static void showBuyExternalDialog(JSONObject jo)
        {
            string name = jo.optString("name");
            string price = jo.optString("price", "0");
            // Free means the price text is exactly "0"; "0.00" counts as paid and shows a price
            // line and the Buy label.
            bool isPriceFree = price.Equals("0");
            string priceHtml = isPriceFree ? "" : "Price: " + price + "\n";

            // A missing "type" is treated as a ringtone, which selects the artist/album listing
            // below.
            int type = jo.optInt("type", EXTERNAL_CONTENT_TYPE_RINGTONE);

            switch (type)
            {
                case EXTERNAL_CONTENT_TYPE_RINGTONE:
                case EXTERNAL_CONTENT_TYPE_SONG:
                case EXTERNAL_CONTENT_TYPE_REALTONE:
                    price = jo.optString("artist");
                    if (price != null && price.Length > 0)
                    {
                        priceHtml += "Artist: " + price;
                    }

                    price = jo.optString("album");
                    if (price != null && price.Length > 0)
                    {
                        priceHtml += "\nAlbum: " + price;
                    }

                    price = jo.optString("audioPreviewFileType");
                    if (price != null && price.Length > 0)
                    {
                        priceHtml += "\nType: " + price;
                    }
                    break;

                default:
                    price = jo.optString("descr", null);
                    if (price != null && price.Length > 0)
                    {
                        // Long descriptions are cut at the last space at or before index 255 so a
                        // word is not split; a text over 255 characters with no space there makes
                        // LastIndexOf return -1 and Substring throw.
                        priceHtml += price.Length > 255 ? price.Substring(0, price.LastIndexOf(' ', 255))+".." : price;
                    }
                    break;
            }

            // Free items get the Go label and paid ones Buy; the label is also inserted into the
            // out-of-app notice.
            string action = getString(isPriceFree ? BUTTON_GO : BUTTON_BUY);
            priceHtml += "\n\n" + replaceString(getString(MESSAGE_OUT_OF_APP), "<x>", action);

            price = jo.optString("buyUrl");
            // An empty buyUrl falls back to linkUrl, and then to the home page constant.
            if (price == null || price.Length == 0)
            {
                price = jo.optString("linkUrl", BELL_HOMEPAGE);
            }

            ActionButton actionGo = new ActionButton(ACTION_PLATFORM_REQUEST, price, action);
            ActionButton actionCancel = new ActionButton(BUTTON_CANCEL);

            // The default URL applies only when "linkUrl" is absent. A present but empty "linkUrl"
            // leaves an empty URL and a disabled button.
            if (price == null || price.Length == 0)
            {
                actionGo.setEnabled(false);
            }

            AppDialog dialog = new AppDialog(name, priceHtml, actionGo, actionCancel);
            showDialog(dialog);
        }

        /// <summary>
        /// Message with a single Exit button that logs off.
        /// </summary>
        public static void showExitDialog(string title, string message)
        {
            ActionButton actionGo = new ActionButton(ACTION_LOGOFF, null, getString(BUTTON_EXIT));
            AppDialog dialog = new AppDialog(title, message, actionGo);
            showDialog(dialog);
        }

        /// <summary>
        /// Exit confirmation; focusOnQuit chooses whether Exit or Cancel starts focused.
        /// </summary>
        public static void showConfirmExitDialog(bool focusOnQuit)
        {
            ActionButton actionCancel = new ActionButton(BUTTON_CANCEL);
            ActionButton actionGo = new ActionButton(ACTION_LOGOFF, null, getString(BUTTON_EXIT));
            AppDialog dialog = new AppDialog("", getString(DIALOG_EXIT_TEXT), actionGo, actionCancel);
            dialog.setFocusTo(focusOnQuit ? actionGo : actionCancel);
            showDialog(dialog);
        }  
        
        /// <summary>
        /// Uses the no-local text, which updateMessages may have replaced from the help texts.
        /// </summary>
        public static void showRoamingDialog()
        {
            string message = getString(DIALOG_ROAMING_TEXT_NO_LOCAL);

            ActionButton actionExit = new ActionButton(ACTION_LOGOFF, null, getString(BUTTON_EXIT));
            AppDialog dialog = new AppDialog(getString(DIALOG_ROAMING_TITLE), message, actionExit);
            dialog.setFocusTo(actionExit);
            showDialog(dialog);
        }

        /// <summary>
        /// Retry sends ACTION_LOGIN again and Offline switches to offlineMode; Offline starts
        /// focused.
        /// </summary>
        public static void showLoginFailedDialog()
        {
            string message = getString(DIALOG_ERROR_LOGIN);
            ActionButton actionOffline = new ActionButton(BUTTON_OFFLINE);
            ActionButton actionRetry = new ActionButton(ACTION_LOGIN, null, getString(BUTTON_RETRY));
            AppDialog dialog = new AppDialog("", message, actionRetry, actionOffline);

            dialog.setFocusTo(actionOffline);
            showDialog(dialog);
        }

        /// <summary>
        /// A forced update offers Download or Exit, and an optional one offers Download or
        /// Continue, which requests the catalogue again. Download opens the URL and exits in both
        /// cases.
        /// </summary>
        public static void showNewVersionDialog(string url, bool forceDownload)
        {
            string message  = forceDownload ? getString(DIALOG_NEW_VERSION_FORCE_TEXT) : getString(DIALOG_NEW_VERSION_OPTION_TEXT);
            ActionButton actionDownload = new ActionButton(ACTION_PLATFORM_REQUEST_AND_EXIT, url, getString(BUTTON_DOWNLOAD));
            ActionButton actionCancel;
            if (forceDownload)
            {
                actionCancel = new ActionButton(BUTTON_EXIT);
            }
            else
            {
                actionCancel = new ActionButton(ACTION_ALL_ROOT_CONTENT, null, getString(BUTTON_CONTINUE));
            }
            AppDialog dialog = new AppDialog("", message, actionDownload, actionCancel);
            dialog.setFocusTo(actionDownload);
            showDialog(dialog);
        }

        /// <summary>
        /// Same steps as showDialog: the player's video is hidden while a dialog is up, and
        /// dismissDialog shows it again.
        /// </summary>
        public static void showMenu(AppView dialog)
        {
            if (viewNowPlaying != null)
            {
                viewNowPlaying.hideVideo();
            }
            canvas.resetClip(); // force to redraw background
            canvas.setDialog(dialog);
        }

        public static void showDialog(AppView dialog)
        {
            if (viewNowPlaying != null)
            {
                viewNowPlaying.hideVideo();
            }
            canvas.resetClip(); // force to redraw background
            canvas.setDialog(dialog);   
        }

        /// <summary>
        /// Hides the dialog. If the content is the active player, it also shows its video again and
        /// forces a redraw.
        /// </summary>
        public static void dismissDialog()
        {
            if (canvas.getDialog() != null)
            {
                canvas.getDialog().setVisible(false);
                canvas.resetClip(); // force to redraw background
            }

            View content = canvas.getContent();
            if (content == viewNowPlaying)
            {
                viewNowPlaying.showVideo();
                content.setValid(false);
            }
        }

        /// <summary>
        /// Each new content view is invalidated so it is drawn fresh.
        /// </summary>
        public static void showContent(AppView view)
        {
            canvas.setContent(view);
            view.setValid(false);
        }

        /// <summary>
        /// Returns the overlay, so that a request can be started after it is shown and set as its
        /// action: a reply may come before an overlay shown after the request starts.
        /// </summary>
        public static ViewLoading showLoading(Thread action)
        {
            // The overlay's label is string SPLASH_LOADING.
            ViewLoading loading = new ViewLoading(getString(SPLASH_LOADING), action);
            showDialog(loading);
            return loading;
        }

        /// <summary>
        /// Dismisses only a loading overlay, so a message dialog opened in the meantime stays up.
        /// </summary>
        public static void hideLoading()
        {
            View dialog = canvas.getDialog();
            if (dialog != null && dialog is ViewLoading)
            {
                dismissDialog();
            }
        }

        /// <summary>
        /// Builds the options menu, where -1 leaves an option out. Now Playing is offered when a
        /// player exists but is not on screen. Full Screen is offered when the player is on screen
        /// and its video is playing.
        /// </summary>
        public static void showMenu()
        {
            int nowPlayingOption = -1;
            int fullScreenOption = -1;
            if (viewNowPlaying != null)
            {
                if (canvas.getContent() == viewNowPlaying)
                {
                    if (viewNowPlaying.isVideo && mediaPlayer.isPlaying())
                    {
                        fullScreenOption = MENU_OPTION_FULL_SCREEN;
                    }
                }
                else
                {
                    nowPlayingOption = MENU_OPTION_NOW_PLAYING;
                }
            }

            showDialog(new AppMenu(nowPlayingOption, fullScreenOption));
        }

        /// <summary>
        /// Dismisses only an open menu.
        /// </summary>
        public static void hideMenu()
        {
            View dialog = canvas.getDialog();
            if (dialog != null && dialog is AppMenu)
            {
                dismissDialog();
            }
        }

        /// <summary>
        /// Current time for display. For example, 0:05 gives "12:05 AM" and 14:05 gives "2:05 PM";
        /// in French 14:05 gives "14 h 05".
        /// </summary>
        public static string getTimeString()
        {
            string timeString;
            DateTime calendar = DateTime.Now;
            int hour = calendar.Hour;
            int min  = DateTime.Now.Minute;
            // Pads single-digit minutes, so 9:05 shows "05" rather than "5".
            string minuteString = (min < 10 ? "0" : "") + min;

            if (!LOCALE.StartsWith("fr"))
            {
                if (hour >= 12)
                {
                    // 12-hour clock: hour 12 stays 12 PM, hour 13 becomes 1 PM, and hour 0 becomes
                    // 12 AM.
                    timeString = (hour == 12 ? 12 : hour-12) + ":" + minuteString + " PM";
                }
                else
                {
                    timeString = (hour == 0 ? 12 : hour) + ":" + minuteString + " AM";
                }
            }
            else
            {
                timeString = hour + " h " + minuteString;
            }          
            return timeString;
        }

        public static string priceToString(int price)
        {
            // Prices are whole cents: 1999 gives dollar 19 and cent 99, shown as "$19.99" in
            // English and "19,99 $" in French.
            int dollar = price/100;
            int cent   = price%100;

            // Cents below 10 get a leading zero, so 5 gives "$0.05".
            if (!LOCALE.StartsWith("fr"))
            {
                return "$" + dollar + "." + (cent < 10 ? "0" : "") + cent;
            }
            return dollar + "," + (cent < 10 ? "0" : "") + cent + " $";
        }

        /// <summary>
        /// New array of the stored favourites whose "type" equals the given code; a favourite
        /// without a type counts as 0.
        /// </summary>
        public static JSONArray getFavesByType(int typeToMatch)
        {
            JSONArray favesByType = new JSONArray();
            JSONArray faves = appFaves.optJSONArray("contents");
            if (faves != null)
            {
                for (int i = 0; i < faves.Length; i++)
                {
                    try
                    {
                        JSONObject jo = faves.getJSONObject(i);
                        int type = jo.optInt("type");
                        if (type == typeToMatch)
                        {
                            favesByType.put(jo);
                        }
                    }
                    catch (JSONException e)
                    {}
                }
            }
            return favesByType;
        }

        /// <summary>
        /// Finds a package in appData by feature code. It returns null when none matches, when
        /// there is no "packages" array, or when a package without "featureCode" comes before a
        /// match, since getString throws.
        /// </summary>
        public static JSONObject getPackageById(string featureCode)
        {
            try
            {
                JSONArray packages = appData.getJSONArray("packages");
                int packageSize = packages.Length;
                for (int i = 0; i < packageSize; i++)
                {
                    JSONObject jo = packages.getJSONObject(i);
                    if (featureCode.Equals(jo.getString("featureCode")))
                    {
                        return jo;
                    }
                }
            }
            catch (JSONException e)
            {}
            return null;
        }

        /// <summary>
        /// Sets the status of the matching package, saves the catalogue and marks every view dirty;
        /// when no package matches, nothing is saved.
        /// </summary>
        public static void updatePackageStatus(string featureCode, int status)
        {
            try
            {
                JSONArray packages = appData.getJSONArray("packages");
                int packageSize = packages.Length;
                for (int i = 0; i < packageSize; i++)
                {
                    JSONObject jo = packages.getJSONObject(i);
                    if (featureCode.Equals(jo.getString("featureCode")))
                    {
                        jo.put("status", status);
                        saveJSONObject(appData, RS_DATA);
                        setDirty(true);
                        return;
                    }
                }
            }
            catch (JSONException e)
            {}
        }

        public static string getFeaturCodeAccessable(JSONObject content)
        {
            try
            {
                string id = content.getString("id");
                if (id.StartsWith("file://"))
                {
                    return "file://";
                }

                // getJSONArray throws when "packages" is absent, so that case reaches the catch
                // and yields "" rather than null.
                JSONArray contentPackages = content.getJSONArray("packages");
                if (contentPackages != null)
                {
                    if (contentPackages.Length > 0)
                    {
                        for (int i = 0; i < contentPackages.Length; i++)
                        {
                            // Empty package ids are skipped.
                            string packageId = contentPackages.getString(i);
                            if (packageId != null && packageId.Length > 0)
                            {
                                JSONObject pkg = getPackageById(packageId);
                                if (pkg != null && pkg.getInt("status") == ACCESS_YES)
                                {
                                    return packageId;
                                }
                            }
                        }
                        return null;
                    }
                }
            }
            catch (JSONException e)
            {}
            return "";
        }

        /// <summary>
        /// Replaces the stored package list with the server's. Missing statuses are filled from the
        /// stored list through getPackageById, which still reads the old list because appData
        /// changes only after the loop. A package lacking both status and featureCode stops the
        /// whole update, leaving the stored list as it was.
        /// </summary>
        public static void updatePackages(JSONArray packages)
        {
            try
            {
                JSONArray local = appData.optJSONArray("packages");
                JSONArray copy  = new JSONArray();
                if (packages != null)
                {
                    for (int i = 0; i < packages.Length; i++)
                    {
                        JSONObject jo = packages.getJSONObject(i);
                        // A package with no status inherits the status of the stored package with
                        // the same featureCode, or ACCESS_NO if none is stored, so purchases
                        // already known are kept across refreshes.
                        int status = jo.optInt("status", -1);
                        if (status == -1)
                        {
                            string featureCode = jo.getString("featureCode");
                            JSONObject pkg = getPackageById(featureCode);
                            if (pkg == null)
                            {
                                jo.put("status", ACCESS_NO);
                            }
                            else
                            {
                                // A stored package without a status passes on -1, which
                                // updatePackages() turns into ACCESS_NO when it runs.
                                jo.put("status", pkg.optInt("status", -1));
                            }
                        }
                        copy.put(jo);
                    }
                    // The server list replaces the stored list completely; a stored package absent
                    // from the new list is dropped.
                    appData.put("packages",copy);
                }
                else if (local == null)
                {
                    appData.put("packages",copy);
                }
            }
            catch (JSONException e)
            {}
        }

        /// <summary>
        /// Makes sure appData has a packages array and that every package in it has a status.
        /// </summary>
        public static void updatePackages()
        {
            try
            {
                JSONArray packages = appData.optJSONArray("packages");
                if (packages != null)
                {
                    for (int i = 0; i < packages.Length; i++)
                    {
                        JSONObject jo = packages.getJSONObject(i);
                        int status = jo.optInt("status", -1);
                        // Any package still without a status is taken as not accessible.
                        if (status == -1)
                        {
                            jo.put("status", ACCESS_NO);
                        }
                    }
                }
                else
                {
                    appData.put("packages",new JSONArray());
                }
            }
            catch (JSONException e)
            {}
        }


        private static void loadAppProperties(string resName)
        {
            appProperties = new Hashtable();
            messages      = new string[MESSAGE_LENGTH];

            using (StreamReader sr = new StreamReader(path + resName))
            {
                string content;
                while ((content = sr.ReadLine()) != null)
                {
                    int pos = content.IndexOf(':');
                    if (pos > 0)
                    {
                        // Hashtable.Add throws on a duplicate key, so a property repeated in the file
                        // aborts start-up.
                        appProperties.Add(content.Substring(0, pos), content.Substring(pos + 1).Trim());
                    }
                }
            }
        }

        public static string getAppProperty(string key)
        {
            // Returns null for an absent key; every required property is checked against null by
            // the caller.
            return (string)appProperties[key];
        }

        /// <summary>
        /// Split('=') cuts at every '=', so only the text between the first and second '=' is kept:
        /// "X=a=b" stores "a".
        /// </summary>
        private static void loadStrings(string resName)
        {
            messages = new string[MESSAGE_LENGTH];
            int length = 0;

            using (StreamReader sr = new StreamReader(path + resName))
            {
                string content;
                while ((content = sr.ReadLine()) != null)
                {
                    // Each line must hold an '=' or values[1] throws; messages are stored by line
                    // order, not by the text before '=', so line N of the resource file becomes string
                    // id N.
                    string[] values = content.Split(new char[]{'='});
                    // More than MESSAGE_LENGTH lines overflows the array and throws.
                    messages[length++] = values[1];                
                }
            }
        }

        /// <summary>
        /// An id in range but with no line behind it gives null, not "&lt;MISSING&gt;".
        /// </summary>
        public static string getString(int index)
        {
            if (index < 0 || index >= messages.Length)
            {
                return "<MISSING>";
            }
            return messages[index];
        }

        /// <summary>
        /// A null replacement is ignored, so the resource text stays when a help text lacks a key.
        /// </summary>
        public static void setString(int index, string newString)
        {
            if (newString != null && index >= 0 && index < messages.Length)
            {
                messages[index] = newString;
            }
        }

        /// <summary>
        /// Overrides six strings with help texts from appText for the current language; any key the
        /// help text lacks keeps its resource string.
        /// </summary>
        public static void updateMessages()
        {
            // LOCALE must be at least two characters here or Substring throws; with the defaults
            // in getLocale it is a culture name such as "en-CA", giving the key "helpTexts_en".
            JSONObject helpText = appText.optJSONObject("helpTexts_" + LOCALE.Substring(0, 2));
            if (helpText == null)
            {
                return;
            }

            setString(DIALOG_ROAMING_TEXT_ACCESS_LOCAL, helpText.optString("DIALOG_ROAMING_TEXT_ACCESS_LOCAL", null));
            setString(DIALOG_ROAMING_TEXT_NO_LOCAL, helpText.optString("DIALOG_ROAMING_TEXT_NO_LOCAL", null));
            setString(DIALOG_NO_DATA_PLAN_TEXT, helpText.optString("DIALOG_NO_DATA_PLAN_TEXT", null));

            setString(DESC_TOP_TEN, helpText.optString("DESC_TOP_TEN", null));
            setString(DESC_RECOMMENDED, helpText.optString("DESC_RECOMMENDED", null));
            setString(DESC_MY_VIDEOS, helpText.optString("DESC_MY_VIDEOS", null));
        }

        /// <summary>
        /// Replaces only the first occurrence: replaceString("Add &lt;x&gt;?", "&lt;x&gt;", "clip")
        /// gives "Add clip?". A null source comes back as null.
        /// </summary>
        public static string replaceString(string strSrc, string strKey, string strReplace)
        {
            int pos = -1;
            if (strSrc != null)
            {
                if ((pos = strSrc.IndexOf(strKey))>=0)
                {
                    return strSrc.Substring(0, pos) + strReplace + strSrc.Substring(pos + strKey.Length);
                }
            }
            return strSrc;
        }

#region ActionHandler

        /// <summary>
        /// Single dispatcher for buttons, menus and internal actions; the type of actionData
        /// depends on the action.
        /// </summary>
        public static void actionHandler(int action, Object actionData)
        {
            switch (action)
            {
            case BUTTON_OK:
            case BUTTON_CANCEL:
                dismissDialog();
                break;

            // Continue retries the online load.
            case BUTTON_CONTINUE:
                onlineMode();
                break;

            // Offline choice from the login failure dialog.
            case BUTTON_OFFLINE:
                offlineMode();
                break;

            case BUTTON_EXIT:
                // After sign-in, exit asks for confirmation; before it, the app closes at once.
                if (getState() >= STATE_LOGIN_SUCCESS)
                {
                    showConfirmExitDialog(true);
                }
                else
                {
                    exitApp();
                }
                break;

            // Sends a rating for the content passed with the button.
            case BUTTON_RATE:
                userAgent.rate((JSONObject)actionData);
                break;

            // Opens a search with an empty keyword for the given content, keeping the current view
            // for back.
            case BUTTON_OTHER:
                saveCurrentToHistory();
                showContent(new ViewSearch("", (JSONObject)actionData));
                dismissDialog();
                break;

            // Example: with 15 video clips stored, a 16th is refused, and the dialog offers to
            // open favourites instead.
            case BUTTON_ADD_TO_FAVES:
                JSONObject content = (JSONObject)actionData;
                if (content == null)
                {
                    break;
                }
                int contentType = content.optInt("type");
                // A category (type -1) is counted against the video clip favourites limit.
                if (contentType == -1)
                {
                    contentType = CONTENT_TYPE_VIDEO_CLIPS;
                }

                if (getFavesByType(contentType).Length >= NUMBER_PER_FAVE)
                {
                    showDialog(new AppDialog(
                        "",
                        getString(DIALOG_MAX_FAVES),
                        new ActionButton(ACTION_OPEN_FAVES, content, getString(BUTTON_OK)),
                        new ActionButton(BUTTON_CANCEL)));
                    break;
                }

                JSONArray faves        = appFaves.optJSONArray("contents");
                JSONArray pendingFaves = appFaves.optJSONArray("pendingContents");
                try
                {
                    // A copy goes to the pending list, tagged "adding", for later sync by
                    // finishPendingFaves; the original is shown first in the list.
                    JSONObject pending = new JSONObject(content.ToString());
                    pending.put("status", "adding");
                    if (pendingFaves == null)
                    {
                       pendingFaves = new JSONArray();
                    }
                    pendingFaves.put(pending);
                    appFaves.put("pendingContents", pendingFaves);
                    // With no favourites list yet (offline, say), one is started.
                    if (faves == null)
                    {
                        faves = new JSONArray();
                        appFaves.put("contents", faves);
                    }
                    faves.insertAt(0, content);
                }
                catch (JSONException e) {}

                // An open favourites dialog receives the new item. Otherwise a more-like-this
                // screen is updated and a confirmation is shown.
                View dialog = canvas.getDialog();
                if (dialog != null && dialog is ViewFavorites)
                {
                    ((ViewFavorites)dialog).onData(content);
                }
                else
                {
                    View view = canvas.getContent();
                    if (view != null && view is ViewMoreLikeThis)
                    {
                        ((ViewMoreLikeThis)view).onData(content);
                    }
                    showInfoMessage("", replaceString(getString(DIALOG_CONFIRM_ADD_TO_FAVES_TEXT), "<x>", "\n\"" + content.optString("name") + "\"\n"));
                }                 
                // Saved whether or not the JSON steps succeeded.
                saveJSONObject(appFaves, RS_FAVES);
                break;

            // Removal mirrors adding: a copy tagged "removing" is queued for the server, then the
            // item leaves the local list.
            case BUTTON_DELETE:
                content = (JSONObject)actionData;
                if (content == null)
                {
                    break;
                }

                faves        = appFaves.optJSONArray("contents");
                pendingFaves = appFaves.optJSONArray("pendingContents");
                try 
                {
                    JSONObject pending = new JSONObject(content.ToString());
                    pending.put("status", "removing");
                    if (pendingFaves == null)
                    {
                        pendingFaves = new JSONArray();
                    }
                    pendingFaves.put(pending);
                    appFaves.put("pendingContents", pendingFaves);
                    faves.remove(content);
                } 
                catch (JSONException e) {}

                // An open favourites dialog refreshes, with null as its data.
                dialog = canvas.getDialog();
                if (dialog != null && dialog is ViewFavorites)
                {
                    ((ViewFavorites)dialog).onData(null);
                }
                saveJSONObject(appFaves, RS_FAVES);
                break;

            // Replays the content passed with the button.
            case BUTTON_REPLAY:
                playContent((JSONObject)actionData);
                break;

        // How an item opens depends on its kind. A local category is scanned on a worker thread,
        // and another category is fetched or shown. An external item gets the buy dialog. Playable
        // content is played, fetched for its URL, or sent to the purchase screen when access is
        // missing.
        case ACTION_OPEN:
            JSONObject jo = (JSONObject)actionData;
            if (jo.optBoolean("isCategory"))
            {
                if (jo.optString("id").StartsWith("file:///"))
                {
                    localContent = jo;
                    // The thread is given to the loading overlay before it starts, so the overlay
                    // exists before the scan can finish.
                    Thread thread = new Thread(new ThreadStart(App.loadLocalContents));
                    showLoading(thread);
                    thread.Start();
                }
                else
                {
                    JSONArray contents = jo.optJSONArray("contents");
                    int immediateContentsCount = jo.optInt("immediateContentsCount", -1);

                    // Contents are fetched from the server when absent or when
                    // "immediateContentsCount" is positive; otherwise the cached list is used.
                    if (contents == null || immediateContentsCount > 0)
                    {
                        userAgent.getContents(jo);
                    }
                    else
                    {
                        // An empty cached list shows an error instead of an empty screen.
                        if(contents.Length == 0)
                        {
                            showInfoMessage(getString(DIALOG_ERROR_TITLE), getString(DIALOG_NO_CATEGORY_LIST));
                        }
                        else
                        {
                            saveCurrentToHistory();
                            gotoContent(jo);
                        }
                    }
                }
            }
            else
            {
                int tpye = jo.optInt("type", CONTENT_TYPE_ALL);
                // Type codes from 1000 upward are external items sold outside the app.
                if (tpye >= EXTERNAL_CONTENT_TYPE_RINGTONE)
                {
                    showBuyExternalDialog(jo);
                }
                else
                {
                    // null means no owned package, while "" or a feature code means the item may
                    // play. The feature code is passed on when the URL still has to be fetched.
                    string featureId = getFeaturCodeAccessable(jo);
                    if (featureId == null)
                    {
                        saveCurrentToHistory();
                        showContent(new ViewPurchase(jo));
                        dismissDialog();
                    }
                    else
                    {
                        string url = jo.optString("url", null);
                        if (url != null && url.Length > 0)
                        {
                            playContent(jo);
                        }
                        else
                        {
                            userAgent.getContentUrl(jo, featureId);
                        }
                    }
                }
            }
            break;

        case ACTION_PURCHASE:
            userAgent.subscribe((JSONObject)actionData);
            break;
                  
        case ACTION_SUBSCRIBE:
            userAgent.subscribe((JSONObject)actionData);
            break;

        // The item to show as current comes from the action data, or else from the data view on
        // screen.
        case ACTION_OPEN_FAVES:
            JSONObject currentContent = null;
            if (actionData != null && actionData is JSONObject)
            {
                currentContent = (JSONObject)actionData;
            }
            else
            {
                View view = canvas.getContent();
                if (view != null && view is AppDataView)
                {
                    currentContent = ((AppDataView)view).getCurrentData();
                }
            }

            if (currentContent != null)
            {
                try
                {
                    // Pseudo-categories have negative ids and are not offered as the current item;
                    // a non-numeric id is treated the same.
                    if (Int32.Parse(currentContent.optString("id")) < 0)
                    {
                        currentContent = null;
                    }
                }
                catch (Exception e)
                {
                    currentContent = null;
                }
            }
                
            showDialog(new ViewFavorites(currentContent));
            break;
                
        // Login and the root content action both request the whole catalogue.
        case ACTION_LOGIN:
            userAgent.getEverything();
            break;

        case ACTION_ALL_ROOT_CONTENT:
            userAgent.getEverything();
            break;
                  
        // Continuing without a data plan: the flag is set before the request is repeated.
        case ACTION_CONTINUE_LOGIN:
            dismissDialog();
            allowNoDataPlan = true;
            userAgent.getEverything();
            break;

        // Shows a goodbye splash. A signed-in session logs off at the server; otherwise the app
        // exits at once.
        case ACTION_LOGOFF:
            showContent(new ViewSplash(getString(MESSAGE_THANK_YOU)));
            if (state >= STATE_LOGIN_SUCCESS)
            {
                userAgent.logoff();
            }
            else
            {
                exitApp();
            }
            break;

        // Opens the URL in the browser process named "iexplore"; a null or non-string argument is
        // ignored.
        case ACTION_PLATFORM_REQUEST:
            if (actionData == null || !(actionData is string))
            {
                break;
            }

            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = "iexplore";
            process.StartInfo.Arguments = (string)actionData;
            process.Start();
            break;

        // Same as above, but exits afterwards, and exits even when there is no URL.
        case ACTION_PLATFORM_REQUEST_AND_EXIT:
            if (actionData == null || !(actionData is string))
            {
                App.exitApp();
                break;
            }

            System.Diagnostics.Process process2 = new System.Diagnostics.Process();
            process2.StartInfo.FileName = "iexplore";
            process2.StartInfo.Arguments = (string)actionData;
            process2.Start();
            App.exitApp();
            break;

        // Returns to the player. It switches to the player's section first, then puts the player
        // on screen if it is not there already, keeping the replaced view for back.
        case MENU_OPTION_NOW_PLAYING:     
            if (viewNowPlaying == null)
            {
                break;
            }
            setSectionIndex(viewNowPlaying.getSectionIndex());
            if (viewNowPlaying != canvas.getContent())
            {
                saveCurrentToHistory();
                showContent(viewNowPlaying);
            }
            break;                       

        case MENU_OPTION_FULL_SCREEN:
            if (App.mediaPlayer == null)
                break;
            App.mediaPlayer.setFullscreen(true);
            break;                     

        // Leaving full screen redraws the area the player covered.
        case ACTION_NORMAL_SCREEN:
            if (App.mediaPlayer == null)
                break;
            App.mediaPlayer.setFullscreen(false);
            canvas.resetClip(); // force to redraw what the full screen player covered
            break;                     
            
        // The current view is saved to the section being left, then gotoSectionRoot shows the
        // target section's first view.
        case MENU_OPTION_CLIPS:
                saveCurrentToHistory();
                gotoSectionRoot(SECTION_CLIPS);
                break;

        case MENU_OPTION_TV:
                saveCurrentToHistory();
                gotoSectionRoot(SECTION_TV);
                break;

        case MENU_OPTION_RADIO:
                saveCurrentToHistory();
                gotoSectionRoot(SECTION_RADIO);
                break;

        // Search lives in the clips section; the section it came from is remembered so goBack can
        // return there.
        case MENU_OPTION_SEARCH:
                int currentSectionIndex = sectionIndex;
                if (sectionIndex != SECTION_CLIPS)
                {
                    setSectionIndex(SECTION_CLIPS);
                }
                saveCurrentToHistory();
                showContent(new ViewSearch(currentSectionIndex));
                break;

        // Subscriptions screen, keeping the current view for back.
        case MENU_OPTION_SUBSCRIPTIONS:
                saveCurrentToHistory();
                showContent(new ViewSubscription());
                break;

        case MENU_OPTION_HELP:
            showDialog(new ViewHelp());
            break;
            
        case MENU_OPTION_ABOUT:
            showDialog(new ViewAbout());
            break;
            
        case MENU_OPTION_EXIT:
            showConfirmExitDialog(true);
            break;
            
        // Nothing is done for a restart request.
        case ACTION_RESTART:
                break;
                               
        // Purchase and subscribe confirmations share one dialog, which picks the action from the
        // package type.
        case ACTION_CONFIRM_PURCHASE:
            showConfirmSubscribeDialog((JSONObject)actionData);
            break;
        
        case ACTION_CONFIRM_SUBSCRIBE:
            showConfirmSubscribeDialog((JSONObject)actionData);
            break;
                  
        // Resume button of the pause dialog: the player is brought back on screen if needed and
        // restarted.
        case ACTION_RESUME_FROM_PAUSE:
            if (viewNowPlaying == null)
            {
                break;
            }
            setSectionIndex(viewNowPlaying.getSectionIndex());
            if (viewNowPlaying != canvas.getContent())
            {
                saveCurrentToHistory();
                showContent(viewNowPlaying);
            }
            viewNowPlaying.resumePlayer();
            break;
                  
        case ACTION_RESUME_FROM_LAST:
            // The resume file is cleared before opening so the same item is not offered again next
            // start.
            saveJSONObject(new JSONObject(), RS_RESUME_PLAY);
            actionHandler(ACTION_OPEN, actionData);
            break;

        case ACTION_CANCEL_PLAYER:
            JSONObject resumeContent = (JSONObject)actionData;
            // Drops the saved position so the content opens from the start.
            resumeContent.remove("savedMediaTime");
            saveJSONObject(new JSONObject(), RS_RESUME_PLAY);
            // Kept before closePlayer clears viewNowPlaying, so it can be compared with the screen
            // afterwards.
            ViewPlayer player = viewNowPlaying;
            closePlayer();
            // Goes back only when the closed player was on screen.
            if (player != canvas.getContent())
            {
                break;
            }
            goBack();
            break;

        // Resets the player's streaming timeout.
        case ACTION_RESET_STREAMING_TIMEOUT:
            AppPlayer.resetStreamingTimeout();
            break;

        default:
                break;
            }
        }

        /// <summary>
        /// Sends the first pending favourites change whose status is "removing" or "adding" and
        /// returns true. Entries with another status are skipped, and false means nothing was sent.
        /// Entries are not removed from the queue here.
        /// </summary>
        public static bool finishPendingFaves()
        {
            JSONArray pendingFaves = appFaves.optJSONArray("pendingContents");
            if (pendingFaves != null)
            {
                int pendingSize = pendingFaves.Length;
                for (int i = 0; i < pendingSize; i++)
                {
                    try
                    {
                        JSONObject pending = pendingFaves.getJSONObject(i);
                        if (pending == null)
                        {
                            continue;
                        }
                        string status = pending.optString("status");
                        if (status.Equals("removing"))
                        {
                            userAgent.favesRemove(pending);
                            // Only one pending change is sent per call; the caller is expected to
                            // call again when the server answers.
                            return true;
                        }
                        if (status.Equals("adding"))
                        {
                            userAgent.favesAdd(pending);
                            return true;
                        }
                    }
                    catch (JSONException e)
                    {}
                }
            }
            return false;
        }
        
        /// <summary>
        /// Asks for the backlight at full power and stores the handle; enableBacklight releases any
        /// earlier handle first.
        /// </summary>
        public void Activate()
        {
            // Keeps the backlight device "BKL1:" at full power until Release is called.
            handle = SetPowerRequirement("BKL1:", PowerState.FULL, 1,
                IntPtr.Zero, 0);
            
        }
        /// <summary>
        /// Releases the held requirement, if any, and clears the handle, so a second call does
        /// nothing.
        /// </summary>
        public void Release()
        {
            if (handle.ToInt32() != 0)
            {
                ReleasePowerRequirement(handle);
                handle = IntPtr.Zero;
            }
        }        
#endregion
    }
}
