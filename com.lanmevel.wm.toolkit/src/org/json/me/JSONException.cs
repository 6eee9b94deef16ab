/*
 * Exception raised by the JSON code, built either from a message or from another exception whose
 * message it copies and which getCause returns.
 */
namespace org.json.me
{
	using System;
	
	public class JSONException : System.Exception
	{
	    private System.Exception cause;

        public JSONException(string message)
            : base(message)
        {
            
        }

        public JSONException(System.Exception t)
            : base(t.Message)
        {
         cause = t;
        }

        public System.Exception getCause()
        {
            return cause;
        }
	}
}
