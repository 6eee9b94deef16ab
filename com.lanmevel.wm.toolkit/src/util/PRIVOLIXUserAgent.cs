/*
 * Sends HTTP GET or POST requests on background threads and hands each result to a listener on the
 * canvas's UI thread, with an optional response cache shared by all agents. actionRequest checks
 * the cache first and answers synchronously on a hit. On a miss it creates an HttpWorkingThread,
 * tracks it in a static list and runs it on its own thread. The cache is a fixed-size ring buffer
 * of bytes, indexed by ResponseRecord entries kept oldest first; the oldest are evicted to make
 * room. Cancelling only marks a worker, which then skips its callback.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.toolkit.util
{
	public class PRIVOLIXUserAgent
	{
		public const String GET = "GET";
		public const String POST = "POST";
		
		public String name = "PRIVOLIXUserAgent";
		public String serverUrl = "http://127.0.0.1/";
		public String requestMethod = GET;
		
		/// <summary>
		/// This state is static, so every agent shares one cache and one thread list, and each new
		/// agent replaces the cache. The cache is written from worker threads, so it is read and
		/// written under a lock.
		/// </summary>
		private static List<HttpWorkingThread> workingThreads = new List<HttpWorkingThread>();
		/// <summary>
		/// Ring buffer holding response bytes; one response may wrap from the end back to index 0.
		/// </summary>
		private static byte[] cache;
		private static int cacheSizeFree;
		/// <summary>
		/// Records in insertion order, oldest first; eviction removes from the front, and new data
		/// goes right after the last record.
		/// </summary>
		private static List<ResponseRecord> actionRecords;

		public PRIVOLIXUserAgent(String name, int cacheSize, String serverUrl, String requestMethod)
		{
			this.name = name;
			// A negative size becomes 0. Creating an agent replaces the cache and the record list,
			// dropping every cached response.
			PRIVOLIXUserAgent.cache = new byte[System.Math.Max(0, cacheSize) ];
			cacheSizeFree = cache.Length;
			actionRecords = new List<ResponseRecord>();
			// A null serverUrl keeps the default; requestMethod is stored as given.
			if (serverUrl != null)
			{
				this.serverUrl = serverUrl;
			}
			this.requestMethod = requestMethod;
		}

		private static void addWorkingThread(HttpWorkingThread thread)
		{
			workingThreads.Add(thread);
		}
		
		internal static void removeWorkingThread(HttpWorkingThread thread)
		{
			workingThreads.Remove(thread);
		}
		
		/// <summary>
		/// Synchronized on a static method locks on the type, so cache reads and writes never
		/// interleave.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static void cacheResponse(String requestString, byte[] response)
		{
			// A null response is not cached, and a response too large to fit is silently not
			// stored. A second response for the same request string adds another record, and
			// readFromCache returns the oldest one still held.
			if (response != null)
			{
				addToCache(new ResponseRecord(requestString), response);
			}
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static byte[] readFromCache(String requestString)
		{
			byte[] result = null;
			ResponseRecord record = null;
			int count = actionRecords.Count;
			for (int i = 0; i < count; i++)
			{
				record = actionRecords[i];
				// Needs an exact match on the request string; a miss returns null.
				if (record.param.Equals(requestString))
				{
					break;
				}
				record = null;
			}
			if (record != null)
			{
				result = new byte[record.size];
				// Handles a record that wraps: with a 100-byte cache, start 90 and size 20, bytes
				// 90..99 are copied and then bytes 0..9.
				int toCopySize = System.Math.Min(cache.Length - record.startIndex, record.size);
				Array.Copy(cache, record.startIndex, result, 0, toCopySize);
				int wrappedSize = record.size - toCopySize;
				if (wrappedSize > 0)
				{
					Array.Copy(cache, 0, result, toCopySize, wrappedSize);
				}
			}
			return result;
		}

		private static bool addToCache(ResponseRecord ar, byte[] response)
		{
			// Evicts the oldest records until the response fits. If records run out first, for
			// example when the response is larger than the whole cache, nothing is stored and
			// false is returned.
			while (cacheSizeFree < response.Length)
			{
				if (!deleteFirstFromCache())
				{
					return false;
				}
			}
			if (cacheSizeFree < response.Length)
			{
				return false;
			}
			int startIndex = 0;
			int count = actionRecords.Count;
			if (count > 0)
			{
				ResponseRecord lastAR = actionRecords[count - 1];
				// New data starts right after the last record; example: a 100-byte cache with the
				// last record at 80 and size 30 gives start 10.
				startIndex = (lastAR.startIndex + lastAR.size) % cache.Length;
			}
			int toCopySize = System.Math.Min(cache.Length - startIndex, response.Length);
			Array.Copy(response, 0, cache, startIndex, toCopySize);
			int wrappedSize = response.Length - toCopySize;
			if (wrappedSize > 0)
			{
				Array.Copy(response, toCopySize, cache, 0, wrappedSize);
			}
			ar.startIndex = startIndex;
			ar.size = response.Length;
			actionRecords.Add(ar);
			cacheSizeFree -= ar.size;
			return true;
		}
        
		/// <summary>
		/// Frees the oldest record's space by dropping its record; the bytes stay in place until
		/// overwritten.
		/// </summary>
		private static bool deleteFirstFromCache()
		{
			if (actionRecords.Count == 0)
			{
				return false;
			}
			ResponseRecord ar = actionRecords[0];
			if (ar.startIndex == -1)
			{
				return false;
			}
			actionRecords.RemoveAt(0);
			cacheSizeFree += ar.size;
			ar = null;
			return true;
		}
		
		public Thread actionRequest(PRIVOLIXActionListener listener, bool cache, int requestId, String requestString, Object paramUserDefined)
		{
			return this.actionRequest(listener, cache, requestId, requestString, paramUserDefined, Timeout.Infinite);
		}
		
		public Thread actionRequest(PRIVOLIXActionListener listener, bool cache, int requestId, String requestString, Object paramUserDefined, int timeout)
		{
			Thread result = null;
			// With cache true, a hit calls the listener at once on the caller's thread and returns
			// null instead of a thread.
			byte[] response = cache ? readFromCache(requestString) : null;
			if (response != null)
			{
				if (listener != null)
				{
					listener.onActionResponse(requestId, response, paramUserDefined, null);
				}
			}
			else
			{
				HttpWorkingThread thread = new HttpWorkingThread(listener, cache, requestId, this.serverUrl, this.requestMethod, requestString, paramUserDefined, timeout);
				PRIVOLIXUserAgent.addWorkingThread(thread);
				result = new Thread(new ThreadStart(thread.doRequest));
				// Storing the Thread on the worker lets cancelAction find the worker from the
				// Thread returned here.
				thread.thread = result;
				result.Start();
			}
			return result;
		}
		
		/// <summary>
		/// Uses the given server and method instead of the agent's settings; the response is never
		/// cached.
		/// </summary>
		public static Thread actionExternalRequest(PRIVOLIXActionListener listener, int requestId, String serverUrl, String requestMethod, String requestString, Object paramUserDefined, int timeout)
		{
			Thread result = null;
			HttpWorkingThread thread = new HttpWorkingThread(listener, false, requestId, serverUrl, requestMethod, requestString, paramUserDefined, timeout);
			PRIVOLIXUserAgent.addWorkingThread(thread);
			result = new Thread(new ThreadStart(thread.doRequest));
			thread.thread = result;
			result.Start();
			return result;
		}
		
		public bool cancelLastAction()
		{
			return this.cancelLastAction(false);
		}
		
		public bool cancelLastAction(bool ingoreResult)
		{
			int count = workingThreads.Count;
			// Cancels the most recently started request that is still tracked; false when none is
			// tracked or it was already cancelled.
			return count > 0 && workingThreads[count - 1].cancel(ingoreResult);
		}
		
		public bool cancelAction(Thread action)
		{
			// The list holds HttpWorkingThread objects: the one started on this thread is cancelled.
			foreach (HttpWorkingThread thread in PRIVOLIXUserAgent.workingThreads)
			{
				if (thread.thread == action)
				{
					return thread.cancel(false);
				}
			}
            
			return false;
		}

		/// <summary>
		/// Percent-encodes the listed ASCII punctuation, space and line breaks; letters, digits,
		/// '=', '&amp;', '_' and non-ASCII characters pass unchanged, so key=value&amp;key=value
		/// pairs keep their separators. Example: "a b/c" becomes "a%20b%2Fc".
		/// </summary>
		public static String encode(String parameter)
		{
			char[] chars = parameter.ToCharArray();
			StringBuilder result = new StringBuilder();
			int count = chars.Length;
			for (int i = 0; i < count; i++)
			{
				switch (chars[i])
				{
					case '|':
						result.Append("%7C");
						break;
					case '!':
						result.Append("%21");
						break;
					case '"':
						result.Append("%22");
						break;
					case '#':
						result.Append("%23");
						break;
					case '$':
						result.Append("%24");
						break;
					case '%':
						result.Append("%25");
						break;
					case '\'':
						result.Append("%27");
						break;
					case '(':
						result.Append("%28");
						break;
					case ')':
						result.Append("%29");
						break;
					case '*':
						result.Append("%2A");
						break;
					case '+':
						result.Append("%2B");
						break;
					case ',':
						result.Append("%2C");
						break;
					case '-':
						result.Append("%2D");
						break;
					case '.':
						result.Append("%2E");
						break;
					case '/':
						result.Append("%2F");
						break;
					case ':':
						result.Append("%3A");
						break;
					case ';':
						result.Append("%3B");
						break;
					case '<':
						result.Append("%3C");
						break;
					case '>':
						result.Append("%3E");
						break;
					case '?':
						result.Append("%3F");
						break;
					case '@':
						result.Append("%40");
						break;
					case '[':
						result.Append("%5B");
						break;
					case '\\':
						result.Append("%5C");
						break;
					case ']':
						result.Append("%5D");
						break;
					case '^':
						result.Append("%5E");
						break;
					case '`':
						result.Append("%60");
						break;
					case '{':
						result.Append("%7B");
						break;
					case '}':
						result.Append("%7D");
						break;
					case '~':
						result.Append("%7E");
						break;
					case ' ':
						result.Append("%20");
						break;
					case '\n':
						result.Append("%0A");
						break;
					case '\r':
						result.Append("%0D");
						break;
					default:
						result.Append(chars[i]);
						break;
				}
			}
			return result.ToString();
		}
	}
	
	/// <summary>
	/// Holds one request's settings and runs it with doRequest on its own thread; cancelThread
	/// decides whether the listener is still called.
	/// </summary>
	internal class HttpWorkingThread
	{
		private PRIVOLIXActionListener listener;
		private bool cache;
		private int requestId;
		private String serverUrl;
		private String requestMethod;
		private String requestString;
		private Object userDefined;
		private int timeout;
		
		/// <summary>
		/// Set by cancel or by the delivery callback; once set, neither calls the listener again.
		/// </summary>
		private bool cancelThread;
		internal Thread thread;
		
		public HttpWorkingThread(PRIVOLIXActionListener listener, bool cache, int requestId,
			String serverUrl, String requestMethod, String requestString,
			Object userDefined, int timeout)
		{
			this.listener = listener;
			this.cache = cache;
			this.requestId = requestId;
			this.serverUrl = serverUrl;
			this.requestMethod = requestMethod;
			this.requestString = requestString;
			this.userDefined = userDefined;
			this.timeout = timeout;
		}

		/// <summary>
		/// Cancelling only sets a flag. The reply that doRequest hands on then skips the callback,
		/// so the listener hears about the request at most once.
		/// </summary>
		public bool cancel(bool ingoreResult)
		{
			if (!cancelThread)
			{
				cancelThread = true;
				// ingoreResult true suppresses the cancellation callback; otherwise the listener
				// gets a null result and the cancel message, on the thread that called cancel.
				if (!ingoreResult && listener != null)
				{
					listener.onActionResponse(requestId, null, userDefined, "User cancled.");
				}
				return true;
			}
			return false;
		}
		
		public void doRequest()
		{
			HttpWebRequest httpRequest = null;
			byte[] result = null;
			Object error = null;
			try
			{
                string url = serverUrl;
                string query = requestString;
                // Text before the first '?' is a path appended to serverUrl and the rest is the
                // query; example: "api/list?x=1" requests serverUrl + "api/list" with query "x=1".
                // If no '?' appears at index 1 or later, the whole string is the query.
                int index = requestString.IndexOf('?');
                if(index > 0)
                {
                    url += requestString.Substring(0, index);
                    query = requestString.Substring(index+1);
                }

                // Only the query is encoded; the path part is used as given.
                query = PRIVOLIXUserAgent.encode(query);
				
                if (this.requestMethod.Equals(PRIVOLIXUserAgent.GET))
                {
                    url = url + "?" + query;
                }
                
				httpRequest = (HttpWebRequest) WebRequest.Create(url);
				httpRequest.Method = requestMethod;
				// The timeout is in milliseconds. The five-argument overload waits without a limit.
				httpRequest.Timeout=timeout;
				// A POST carries the encoded parameters as its body.
				if (this.requestMethod.Equals(PRIVOLIXUserAgent.POST))
				{
					byte[] body = Encoding.UTF8.GetBytes(query);
					httpRequest.ContentType = "application/x-www-form-urlencoded";
					httpRequest.ContentLength = body.Length;
					Stream output = httpRequest.GetRequestStream();
					output.Write(body, 0, body.Length);
					output.Close();
				}

                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                HttpStatusCode status = httpResponse.StatusCode;
                if( httpResponse.StatusCode== HttpStatusCode.Redirect || httpResponse.StatusCode== HttpStatusCode.TemporaryRedirect || httpResponse.StatusCode== HttpStatusCode.SeeOther)
                {
					if (httpResponse.Headers["Location"] == null)
					{
                        long startTime = System.Environment.TickCount;
                        while (System.Environment.TickCount - startTime < 10000 && httpResponse.StatusCode!=HttpStatusCode.OK)
                        {
                            Thread.Sleep(100);
                        }
					}                    
                }
             

                if (httpResponse.StatusCode== HttpStatusCode.OK)
				{
					// A missing length (-1) is replaced by a 20000-byte buffer, which also caps
					// how much is read.
					int contentLength = (int)httpResponse.ContentLength;
					if (contentLength < 0)
					{
						contentLength = 20000;
					}
					
                    BinaryReader input = new BinaryReader(httpResponse.GetResponseStream());
                    result = new byte[contentLength];
					
					int l;
					int howMuchRead = 0;
					// Reads until the stream ends or the buffer is full, then trims; example: 1500
					// bytes read into a 20000-byte buffer yield a 1500-byte result.
					while ((l = input.Read(result, howMuchRead, contentLength - howMuchRead)) > 0)
					{
						howMuchRead += l;
					}
                    if (howMuchRead < result.Length)
					{
						byte[] aux = new byte[howMuchRead];
						Array.Copy(result, 0, aux, 0, howMuchRead);
						result = aux;
					}

                    input.Close();
                    httpResponse.Close();
					httpResponse = null;
					if (cache)
					{
						// Cached under the unencoded request string, the same key actionRequest
						// looks up.
						PRIVOLIXUserAgent.cacheResponse(requestString, result);
					}
				}
				else if (httpResponse.StatusCode==HttpStatusCode.TemporaryRedirect|| httpResponse.StatusCode==HttpStatusCode.SeeOther|| httpResponse.StatusCode==HttpStatusCode.Redirect)
				{
					// A redirect with a Location header is not followed: the location string goes
					// to the listener as the error argument, with a null result.
					String newAddr = httpResponse.Headers["Location"];

                    httpResponse.Close();
					httpResponse = null;
					if (newAddr != null)
					{
						error = newAddr;
					}
					else
					{
						throw new Exception("HTTP="+status);
					}
				}
				else
				{
                    httpResponse.Close();
					httpResponse = null;
					// Other statuses become an exception carrying the status. This exception, and
					// any WebException from GetResponse, is caught and passed to the listener as
					// the error.
					throw new Exception("HTTP="+status);
				}
			}
			catch (Exception e)
			{
				error = e;
			}
			finally
			{
				// The result is handed on on the canvas's thread, which runs the frame loop and
				// paints, so no listener builds or measures views while the window paints. Once
				// the app has exited its window is gone, and nothing is handed on.
				if (PRIVOLIXApplication.canvas.IsHandleCreated)
				{
					PRIVOLIXApplication.canvas.BeginInvoke(new ThreadStart(delegate
					{
						// Checked on the UI thread, so a cancel that ran first suppresses this
						// callback; the worker leaves the tracked list either way.
						if (!cancelThread)
						{
							cancelThread = true;
							if (listener != null)
							{
								listener.onActionResponse(requestId, result, userDefined, error);
							}
						}
						PRIVOLIXUserAgent.removeWorkingThread(this);
					}));
				}
				else
				{
					// Without a window handle the worker is untracked and the listener is not
					// called.
					PRIVOLIXUserAgent.removeWorkingThread(this);
				}
			}
		}
	}

	internal class ResponseRecord
	{
		internal String param;
		/// <summary>
		/// Stays -1 until addToCache places the data.
		/// </summary>
		internal int startIndex = -1;
		internal int size;
		
		internal ResponseRecord(String param)
		{
			this.param = param;
		}
	}
}
