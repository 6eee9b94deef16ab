// Stand-in for the carrier's content server that the app reaches at its Server-Url with
// GET <Server-Url>app?action=N&...: sign-in and catalogue, category contents, content URLs, search,
// more like this, ratings, favourites, help texts, icons, log off and billing. It answers from its
// catalogue data file and keeps subscribers, sessions, favourites and ratings in memory. It also
// serves the clips themselves (/media/<id>, the clip length in seconds in X-Content-Duration), takes
// the TCP connections the player makes for rtsp://127.0.0.1:<port>/live/<id>, and serves the whole
// catalogue for the app's Demo-Content-Url (/demo). Billing answers unpaid: only a test's own call
// to markPaid opens a package.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace com.lanmevel.wm.server
{
	/// <summary>
	/// The server on http://127.0.0.1:&lt;port&gt;/. Requests are answered one at a time on its own
	/// thread, and each prints one line to stdout.
	/// </summary>
	public class ContentServer
	{
		private static readonly string[] ROOTS = { "ALL VIDEO CLIPS", "ALL LIVE VIDEO", "ALL LIVE AUDIO" };
		private static readonly int[] ROOT_TYPES = { 3, 4, 2 };
		/// <summary>
		/// Prefix of a favourite category's key; an item's key is its id.
		/// </summary>
		private const string CATEGORY_KEY = "category:";

		private int port;
		private HttpListener listener;
		private Thread thread;
		private object sync = new object();

		private Dictionary<string, object> data;
		private Dictionary<string, object> signIn;
		private bool refuseLogin;
		private byte[] icon;

		// Items (not categories) in data order, and the lookups built from the catalogue.
		private List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
		private Dictionary<string, Dictionary<string, object>> itemsById = new Dictionary<string, Dictionary<string, object>>();
		private Dictionary<string, Dictionary<string, object>> categoriesById = new Dictionary<string, Dictionary<string, object>>();
		private Dictionary<string, Dictionary<string, object>> parents = new Dictionary<string, Dictionary<string, object>>();
		private HashSet<string> fetchedCategories = new HashSet<string>();
		private Dictionary<string, Dictionary<string, object>> packages = new Dictionary<string, Dictionary<string, object>>();
		private Dictionary<string, int> ratingSums = new Dictionary<string, int>();

		private HashSet<string> subscribers = new HashSet<string>();
		private Dictionary<string, string> sessions = new Dictionary<string, string>();
		private Dictionary<string, List<string>> favourites = new Dictionary<string, List<string>>();
		private int lastSubscriberId = 1000;
		private int lastSessionId = 5000;
		private List<string> requests = new List<string>();

		/// <summary>
		/// Loads the catalogue for a server on port (0 takes a free one). Options as on the command
		/// line: --upgrade N (upgradePolicy), --no-data-plan (unlimitedBrowsingPlan 0),
		/// --refuse-login (sign-in answers status 0).
		/// </summary>
		public ContentServer(int port, string dataFile, params string[] options)
		{
			this.port = port > 0 ? port : getFreePort();
			string text = File.ReadAllText(dataFile)
				.Replace("{base}", getUrl())
				.Replace("{rtsp}", "rtsp://127.0.0.1:" + this.port + "/");
			data = Json.parse(text);
			signIn = (Dictionary<string, object>)data["signIn"];
			icon = Convert.FromBase64String((string)data["icon"]);
			foreach (Dictionary<string, object> pkg in (object[])data["packages"])
			{
				packages[(string)pkg["featureCode"]] = pkg;
			}
			for (int i = 0; i < ROOTS.Length; i++)
			{
				Dictionary<string, object> root = (Dictionary<string, object>)data[ROOTS[i]];
				foreach (Dictionary<string, object> node in getContents(root))
				{
					load(node, ROOT_TYPES[i], i == 0, root);
				}
			}
			for (int i = 0; i < options.Length; i++)
			{
				switch (options[i])
				{
					case "--upgrade":
						signIn["upgradePolicy"] = int.Parse(options[++i]);
						break;
					case "--no-data-plan":
						signIn["unlimitedBrowsingPlan"] = 0;
						break;
					case "--refuse-login":
						refuseLogin = true;
						break;
					default:
						throw new ArgumentException("Unknown option " + options[i]);
				}
			}
		}

		/// <summary>
		/// ContentServer.exe &lt;port&gt; [--data FILE] [options]: serves until the process is ended.
		/// </summary>
		public static void Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: ContentServer.exe <port> [--data FILE] [--upgrade N] [--no-data-plan] [--refuse-login]");
				Environment.Exit(2);
			}
			string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.json");
			List<string> options = new List<string>();
			for (int i = 1; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
				{
					dataFile = args[++i];
				}
				else
				{
					options.Add(args[i]);
				}
			}
			ContentServer server = new ContentServer(int.Parse(args[0]), dataFile, options.ToArray());
			server.start();
			Console.WriteLine("Content server on " + server.getUrl());
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// The app's Server-Url for this server.
		/// </summary>
		public string getUrl()
		{
			return "http://127.0.0.1:" + port + "/";
		}

		public void start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(getUrl());
			listener.Start();
			thread = new Thread(run);
			thread.IsBackground = true;
			thread.Start();
		}

		public void stop()
		{
			listener.Close();
			thread.Join();
		}

		/// <summary>
		/// Gives the package status 1: sign-in lists it as accessible, its items' URLs are handed
		/// out, and buying it (action 104) succeeds.
		/// </summary>
		public void markPaid(string featureCode)
		{
			lock (sync)
			{
				Dictionary<string, object> pkg;
				if (!packages.TryGetValue(featureCode, out pkg))
				{
					throw new ArgumentException("Unknown package " + featureCode);
				}
				pkg["status"] = 1;
			}
			Console.WriteLine("package " + featureCode + " marked paid");
		}

		/// <summary>
		/// The path and query of every request so far, oldest first.
		/// </summary>
		public List<string> getRequests()
		{
			lock (sync)
			{
				return new List<string>(requests);
			}
		}

		private static int getFreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int result = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return result;
		}

		/// <summary>
		/// A node with contents is a category: it gets isCategory, its root's type and catContext 1
		/// unless given. Any other node is an item, unrated unless given.
		/// </summary>
		private void load(Dictionary<string, object> node, int type, bool fetched, Dictionary<string, object> parent)
		{
			string id = toString(node["id"]);
			if (node.ContainsKey("contents"))
			{
				node["isCategory"] = true;
				setDefault(node, "type", type);
				setDefault(node, "catContext", "1");
				categoriesById[id] = node;
				if (fetched)
				{
					fetchedCategories.Add(id);
				}
				foreach (Dictionary<string, object> child in getContents(node))
				{
					load(child, type, fetched, node);
				}
			}
			else
			{
				node["isCategory"] = false;
				setDefault(node, "type", type);
				setDefault(node, "avgRating", -1);
				setDefault(node, "totalVotes", 0);
				items.Add(node);
				itemsById[id] = node;
				parents[id] = parent;
				int avgRating = toInt(node["avgRating"]);
				ratingSums[id] = avgRating > 0 ? avgRating * toInt(node["totalVotes"]) : 0;
			}
		}

		private void run()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;		// stopped
				}
				try
				{
					handle(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("error " + context.Request.RawUrl + ": " + e.Message);
					try
					{
						context.Response.StatusCode = 500;
						context.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void handle(HttpListenerContext context)
		{
			string rawUrl = context.Request.RawUrl;
			lock (sync)
			{
				requests.Add(rawUrl);
			}
			int mark = rawUrl.IndexOf('?');
			string path = mark < 0 ? rawUrl : rawUrl.Substring(0, mark);
			if (path == "/app")
			{
				Dictionary<string, string> query = parseQuery(mark < 0 ? "" : rawUrl.Substring(mark + 1));
				string action = get(query, "action");
				if (action == "18")
				{
					Console.WriteLine("18 icon " + get(query, "typeId") + "-" + get(query, "contentId") + ": png");
					send(context, 200, icon, "image/png", null);
					return;
				}
				Dictionary<string, object> reply;
				string note;
				lock (sync)
				{
					reply = answer(action, query, out note);
				}
				Console.WriteLine(action + " " + note + ": status " + reply["status"]);
				send(context, 200, Encoding.ASCII.GetBytes(Json.write(reply)), "application/json", null);
			}
			else if (path.StartsWith("/media/"))
			{
				string id = path.Substring("/media/".Length);
				Dictionary<string, object> item;
				lock (sync)
				{
					itemsById.TryGetValue(id, out item);
				}
				if (item != null && toInt(item["type"]) == 3)
				{
					string duration = item.ContainsKey("duration") ? toString(item["duration"]) : "30";
					Console.WriteLine("media " + id + ": 200, " + duration + " s");
					send(context, 200, new byte[1024], "video/x-ms-wmv", duration);
				}
				else
				{
					Console.WriteLine("media " + id + ": 404");
					send(context, 404, Encoding.ASCII.GetBytes("Not found"), "text/plain", null);
				}
			}
			else if (path == "/demo")
			{
				string body;
				lock (sync)
				{
					body = Json.write(catalogue());
				}
				Console.WriteLine("demo catalogue: 200");
				send(context, 200, Encoding.ASCII.GetBytes(body), "application/json", null);
			}
			else
			{
				Console.WriteLine(path + ": 404");
				send(context, 404, Encoding.ASCII.GetBytes("Not found"), "text/plain", null);
			}
		}

		/// <summary>
		/// The reply to an app request; note says what was done, for the log line.
		/// </summary>
		private Dictionary<string, object> answer(string action, Dictionary<string, string> query, out string note)
		{
			switch (action)
			{
				case "105":
					return answerSignIn(query, out note);
				case "4":
					return answerCategory(query, out note);
				case "11":
					note = "top ten";
					return answerList(items.Where(item => toInt(item["type"]) == 3)
						.OrderByDescending(item => toInt(item["avgRating"])).Take(10), "No clips.");
				case "9":
					note = "recommended";
					return answerList(((object[])data["recommended"]).Select(id => itemsById[toString(id)]), "No recommended clips.");
				case "7":
					return answerContentUrl(query, out note);
				case "12":
					return answerMoreLikeThis(query, out note);
				case "13":
					return answerRate(query, out note);
				case "8":
					return answerSearch(query, out note);
				case "10":
				case "14":
				case "15":
					return answerFavourites(action, query, out note);
				case "104":
					return answerSubscribe(query, out note);
				case "107":
					note = "help texts";
					Dictionary<string, object> result = reply(1, null);
					result["helpTextLastUpdatedTime"] = signIn["helpTextLastUpdatedTime"];
					foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)data["help"])
					{
						result[pair.Key] = pair.Value;
					}
					return result;
				case "2":
					note = "log off session " + get(query, "sessionId");
					return sessions.Remove(get(query, "sessionId")) ? reply(1, null) : reply(0, "Unknown session.");
				default:
					note = "unknown action";
					return reply(0, "Unknown action " + action + ".");
			}
		}

		/// <summary>
		/// Action 105: subscriberId 0 (or none) gets a new lanmevelId; every sign-in a new sessionId.
		/// An optional upgrade goes to the first sign-in only.
		/// </summary>
		private Dictionary<string, object> answerSignIn(Dictionary<string, string> query, out string note)
		{
			if (refuseLogin)
			{
				note = "sign-in refused";
				Dictionary<string, object> refused = reply(0, "Sign-in refused by the server.");
				refused["upgradePolicy"] = -1;
				return refused;
			}
			string subscriberId = get(query, "subscriberId");
			if (subscriberId == "" || subscriberId == "0" || subscriberId == "null")
			{
				subscriberId = (++lastSubscriberId).ToString();
			}
			subscribers.Add(subscriberId);
			string sessionId = (++lastSessionId).ToString();
			sessions[sessionId] = subscriberId;
			Dictionary<string, object> result = catalogue();
			result["lanmevelId"] = subscriberId;
			result["sessionId"] = sessionId;
			note = "sign-in subscriber " + subscriberId + " session " + sessionId + ", upgradePolicy " + signIn["upgradePolicy"]
				+ ", unlimitedBrowsingPlan " + signIn["unlimitedBrowsingPlan"];
			// An optional new version (over 1) is told once: the next sign-in (Continue) goes on.
			if (Convert.ToInt32(signIn["upgradePolicy"]) > 1)
			{
				signIn["upgradePolicy"] = -1;
			}
			return result;
		}

		/// <summary>
		/// The sign-in reply without subscriber and session: the signIn fields of the data, the
		/// packages, the three roots and the category types (for favourite categories, type -1).
		/// </summary>
		private Dictionary<string, object> catalogue()
		{
			Dictionary<string, object> result = reply(1, null);
			foreach (KeyValuePair<string, object> pair in signIn)
			{
				result[pair.Key] = pair.Value;
			}
			result["packages"] = packages.Values.ToList();
			List<object> contentTypes = new List<object>();
			for (int i = 0; i < ROOTS.Length; i++)
			{
				Dictionary<string, object> root = (Dictionary<string, object>)data[ROOTS[i]];
				Dictionary<string, object> copy = new Dictionary<string, object>();
				copy["name"] = root["name"];
				copy["contents"] = listing(root);
				result[ROOTS[i]] = copy;
				Dictionary<string, object> contentType = new Dictionary<string, object>();
				contentType["typeId"] = ROOT_TYPES[i];
				contentType["contents"] = categoryTypes(root, ROOT_TYPES[i]);
				contentTypes.Add(contentType);
			}
			result["contentTypes"] = contentTypes;
			return result;
		}

		/// <summary>
		/// A category's contents as sent: categories under the clips root without their contents
		/// (immediateContentsCount makes the app ask action 4), live categories whole.
		/// </summary>
		private List<object> listing(Dictionary<string, object> category)
		{
			List<object> result = new List<object>();
			foreach (Dictionary<string, object> node in getContents(category))
			{
				if (!(bool)node["isCategory"])
				{
					result.Add(node);
					continue;
				}
				Dictionary<string, object> copy = new Dictionary<string, object>(node);
				copy.Remove("contents");
				if (fetchedCategories.Contains(toString(node["id"])))
				{
					copy["immediateContentsCount"] = getContents(node).Length;
				}
				else
				{
					copy["contents"] = listing(node);
				}
				result.Add(copy);
			}
			return result;
		}

		private List<object> categoryTypes(Dictionary<string, object> category, int type)
		{
			List<object> result = new List<object>();
			foreach (Dictionary<string, object> node in getContents(category))
			{
				if ((bool)node["isCategory"])
				{
					Dictionary<string, object> entry = new Dictionary<string, object>();
					entry["id"] = node["id"];
					entry["name"] = node["name"];
					entry["isCategory"] = true;
					entry["typeId"] = type;
					entry["contents"] = categoryTypes(node, type);
					result.Add(entry);
				}
			}
			return result;
		}

		/// <summary>
		/// Action 4 by categoryId, or by a deep link's locator (the category id before its first '_').
		/// </summary>
		private Dictionary<string, object> answerCategory(Dictionary<string, string> query, out string note)
		{
			string id = get(query, "categoryId");
			string locator = get(query, "locator");
			if (locator != "")
			{
				int underline = locator.IndexOf('_');
				id = underline > 0 ? locator.Substring(0, underline) : locator;
			}
			note = "category " + id;
			Dictionary<string, object> category;
			if (!categoriesById.TryGetValue(id, out category))
			{
				return reply(0, "This category is not available.");
			}
			List<object> contents = listing(category);
			if (contents.Count == 0)
			{
				return reply(2, "This category is empty.");
			}
			Dictionary<string, object> result = reply(1, null);
			result["name"] = category["name"];
			result["contents"] = contents;
			return result;
		}

		private Dictionary<string, object> answerList(IEnumerable<Dictionary<string, object>> list, string noneMessage)
		{
			List<object> contents = list.Cast<object>().ToList();
			if (contents.Count == 0)
			{
				return reply(2, noneMessage);
			}
			Dictionary<string, object> result = reply(1, null);
			result["contents"] = contents;
			return result;
		}

		/// <summary>
		/// Action 7: the item's url, else one under this server; refused while none of the item's
		/// packages has status 1.
		/// </summary>
		private Dictionary<string, object> answerContentUrl(Dictionary<string, string> query, out string note)
		{
			string id = get(query, "contentId");
			note = "content url " + id;
			Dictionary<string, object> item;
			if (!itemsById.TryGetValue(id, out item))
			{
				return reply(0, "This content is not available.");
			}
			object[] itemPackages = item.ContainsKey("packages") ? (object[])item["packages"] : new object[0];
			if (itemPackages.Length > 0 && !itemPackages.Any(code => toInt(packages[toString(code)]["status"]) == 1))
			{
				note += " locked";
				return reply(0, "Subscribe to one of this item's packages to play it.");
			}
			Dictionary<string, object> result = reply(1, null);
			if (item.ContainsKey("url"))
			{
				result["url"] = item["url"];
			}
			else
			{
				result["url"] = toInt(item["type"]) == 3 ? getUrl() + "media/" + id : "rtsp://127.0.0.1:" + port + "/live/" + id;
			}
			note += " " + result["url"];
			return result;
		}

		/// <summary>
		/// Action 12: the other items of the item's category.
		/// </summary>
		private Dictionary<string, object> answerMoreLikeThis(Dictionary<string, string> query, out string note)
		{
			string id = get(query, "contentId");
			note = "more like " + id;
			if (!itemsById.ContainsKey(id))
			{
				return reply(0, "This content is not available.");
			}
			return answerList(getContents(parents[id]).Cast<Dictionary<string, object>>()
				.Where(node => !(bool)node["isCategory"] && toString(node["id"]) != id), "No related items.");
		}

		/// <summary>
		/// Action 13: adds a vote of 1 to 5 stars; avgRating is the rounded mean of all votes.
		/// </summary>
		private Dictionary<string, object> answerRate(Dictionary<string, string> query, out string note)
		{
			string id = get(query, "contentId");
			note = "rate " + id + " " + get(query, "rate");
			int rate;
			Dictionary<string, object> item;
			if (!int.TryParse(get(query, "rate"), out rate) || rate < 1 || rate > 5)
			{
				return reply(0, "A rating is 1 to 5 stars.");
			}
			if (!itemsById.TryGetValue(id, out item))
			{
				return reply(0, "This content is not available.");
			}
			int totalVotes = toInt(item["totalVotes"]) + 1;
			ratingSums[id] += rate;
			item["totalVotes"] = totalVotes;
			item["avgRating"] = (int)Math.Round((double)ratingSums[id] / totalVotes, MidpointRounding.AwayFromZero);
			Dictionary<string, object> result = reply(1, null);
			result["avgRating"] = item["avgRating"];
			result["totalVotes"] = totalVotes;
			return result;
		}

		/// <summary>
		/// Action 8: items of any type whose name or descr holds the keyword, ignoring case.
		/// </summary>
		private Dictionary<string, object> answerSearch(Dictionary<string, string> query, out string note)
		{
			string keyword = get(query, "searchQuery").Trim();
			note = "search \"" + keyword + "\"";
			string lower = keyword.ToLowerInvariant();
			return answerList(items.Where(item => lower.Length > 0 &&
				(toString(item["name"]).ToLowerInvariant().Contains(lower) ||
				(item.ContainsKey("descr") && toString(item["descr"]).ToLowerInvariant().Contains(lower)))),
				"No results for \"" + keyword + "\".");
		}

		/// <summary>
		/// Actions 10 (list, newest first), 14 (add; 8 when already there) and 15 (remove; 2 when
		/// absent) for a signed-in subscriber. A request with categoryId is about a category.
		/// </summary>
		private Dictionary<string, object> answerFavourites(string action, Dictionary<string, string> query, out string note)
		{
			string subscriberId = get(query, "subscriberId");
			string categoryId = get(query, "categoryId");
			string key = categoryId != "" ? CATEGORY_KEY + categoryId : get(query, "contentId");
			note = (action == "10" ? "favourites of " : action == "14" ? "add favourite " + key + " for " : "remove favourite " + key + " for ") + subscriberId;
			if (!subscribers.Contains(subscriberId))
			{
				return reply(0, "Sign in first.");
			}
			List<string> keys;
			if (!favourites.TryGetValue(subscriberId, out keys))
			{
				keys = new List<string>();
				favourites[subscriberId] = keys;
			}
			if (action == "10")
			{
				Dictionary<string, object> result = reply(1, null);
				result["contents"] = keys.Select(k => k.StartsWith(CATEGORY_KEY) ? favouriteCategory(categoriesById[k.Substring(CATEGORY_KEY.Length)]) : itemsById[k]).ToList();
				return result;
			}
			if (action == "15")
			{
				return keys.Remove(key) ? reply(1, null) : reply(2, "Not in your favourites.");
			}
			if (categoryId != "" ? !categoriesById.ContainsKey(categoryId) : !itemsById.ContainsKey(key))
			{
				return reply(0, "This content is not available.");
			}
			if (keys.Contains(key))
			{
				return reply(8, "Already in your favourites.");
			}
			keys.Insert(0, key);
			return reply(1, null);
		}

		/// <summary>
		/// A category in the favourites list: type -1, the app opens it with action 4.
		/// </summary>
		private static Dictionary<string, object> favouriteCategory(Dictionary<string, object> category)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["id"] = category["id"];
			result["name"] = category["name"];
			result["descr"] = category.ContainsKey("descr") ? category["descr"] : "";
			result["type"] = -1;
			result["isCategory"] = true;
			result["catContext"] = category["catContext"];
			return result;
		}

		/// <summary>
		/// Action 104: billing answers unpaid, so it succeeds only for a package already at status 1.
		/// </summary>
		private Dictionary<string, object> answerSubscribe(Dictionary<string, string> query, out string note)
		{
			string code = get(query, "priceCode");
			note = "buy " + code;
			Dictionary<string, object> pkg;
			if (!packages.TryGetValue(code, out pkg))
			{
				return reply(0, "Unknown package.");
			}
			if (toInt(pkg["status"]) == 1)
			{
				return reply(1, pkg["name"] + " is yours.");
			}
			return reply(0, "Payment declined: the purchase could not be billed to your account.");
		}

		private static Dictionary<string, object> reply(int status, string message)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["status"] = status;
			if (message != null)
			{
				result["message"] = message;
			}
			return result;
		}

		/// <summary>
		/// Splits the query at '&' and the first '=' of each part, then undoes the percent-encoding
		/// (UTF-8); '+' stays '+', since the app sends it as %2B.
		/// </summary>
		private static Dictionary<string, string> parseQuery(string query)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (string part in query.Split('&'))
			{
				int equals = part.IndexOf('=');
				if (part.Length > 0)
				{
					result[Uri.UnescapeDataString(equals < 0 ? part : part.Substring(0, equals))] = equals < 0 ? "" : Uri.UnescapeDataString(part.Substring(equals + 1));
				}
			}
			return result;
		}

		private static void send(HttpListenerContext context, int status, byte[] body, string contentType, string duration)
		{
			HttpListenerResponse response = context.Response;
			response.StatusCode = status;
			response.ContentType = contentType;
			if (duration != null)
			{
				response.AddHeader("X-Content-Duration", duration);
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}

		private static string get(Dictionary<string, string> query, string key)
		{
			string value;
			return query.TryGetValue(key, out value) ? value : "";
		}

		private static object[] getContents(Dictionary<string, object> category)
		{
			return (object[])category["contents"];
		}

		private static void setDefault(Dictionary<string, object> node, string key, object value)
		{
			if (!node.ContainsKey(key))
			{
				node[key] = value;
			}
		}

		private static int toInt(object value)
		{
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		private static string toString(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
