// JSONTokener.cs: Splits JSON text into the values that JSONObject and JSONArray are built from
using System;
using System.Globalization;
using System.Text;

namespace org.json.me
{
    /**
     * A JSONTokener takes a source string and extracts characters and tokens from
     * it. It is used by the JSONObject and JSONArray constructors to parse
     * JSON source strings.
     * <p>
     * It is more forgiving than JSON syntax: a value that is not quoted is read
     * up to the next delimiter and kept as a string unless it is
     * <code>true</code>, <code>false</code>, <code>null</code> or a number. So
     * object keys need no quotes, as in <code>{name: "x"}</code>.
     */
    public class JSONTokener
    {

        /** The index of the next character. */
        private int myIndex;

        /** The source string being tokenized. */
        private string mySource;

        /**
         * Construct a JSONTokener from a string.
         *
         * @param s     A source string.
         */
        public JSONTokener(string s)
        {
            myIndex = 0;
            mySource = s;
        }

        /**
         * Back up one character. This provides a sort of lookahead capability,
         * so that you can test for a digit or letter before attempting to parse
         * the next number or identifier.
         */
        public void back()
        {
            if (myIndex > 0)
            {
                myIndex -= 1;
            }
        }

        /**
         * Get the next character in the source string.
         * @return The next character, or 0 past the end of the source string.
         */
        private char next()
        {
            // The index moves on past the end too, so back() after a 0 stays at the end.
            char c = (myIndex < mySource.Length) ? mySource[myIndex] : (char)0;
            myIndex += 1;
            return c;
        }

        /**
         * Get the next char in the string, skipping whitespace.
         * @return  A character, or 0 if there are no more characters.
         */
        public char nextClean()
        {
            for (; ; )
            {
                char c = next();
                // Every control character counts as whitespace.
                if (c == 0 || c > ' ')
                {
                    return c;
                }
            }
        }

        /**
         * Return the characters up to the next close quote character.
         * Backslash processing is done.
         * @param quote The quoting character.
         * @return      A string.
         * @throws JSONException Unterminated string.
         */
        private string nextString(char quote)
        {
            StringBuilder sb = new StringBuilder();
            for (; ; )
            {
                char c = next();
                switch (c)
                {
                    // A string may not run over a line end or the end of the text.
                    case (char)0:
                    case '\n':
                    case '\r':
                        throw syntaxError("Unterminated string");
                    case '\\':
                        c = next();
                        switch (c)
                        {
                            case 'b':
                                sb.Append('\b');
                                break;
                            case 't':
                                sb.Append('\t');
                                break;
                            case 'n':
                                sb.Append('\n');
                                break;
                            case 'f':
                                sb.Append('\f');
                                break;
                            case 'r':
                                sb.Append('\r');
                                break;
                            case 'u':
                                int code;
                                if (myIndex + 4 > mySource.Length || !int.TryParse(mySource.Substring(myIndex, 4),
                                    NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                                {
                                    throw syntaxError("Bad \\u escape");
                                }
                                myIndex += 4;
                                sb.Append((char)code);
                                break;
                            default:
                                // \" \\ \/ and any other escaped character stand for themselves.
                                sb.Append(c);
                                break;
                        }
                        break;
                    default:
                        if (c == quote)
                        {
                            return sb.ToString();
                        }
                        sb.Append(c);
                        break;
                }
            }
        }

        /**
         * Get the next value. The value can be a Boolean, double, int, long,
         * JSONArray, JSONObject, string, or the JSONObject.NULL object.
         * @return An object.
         * @throws JSONException If syntax error.
         */
        public Object nextValue()
        {
            char c = nextClean();
            switch (c)
            {
                case '"':
                    return nextString(c);
                case '{':
                    back();
                    return new JSONObject(this);
                case '[':
                    back();
                    return new JSONArray(this);
            }

            // Unquoted text runs to the next delimiter or control character. Inner spaces are
            // kept, outer ones trimmed, so "{a b : 1}" has the key "a b".
            StringBuilder sb = new StringBuilder();
            while (c >= ' ' && ",:]};\"[{\\".IndexOf(c) < 0)
            {
                sb.Append(c);
                c = next();
            }
            back();

            string s = sb.ToString().Trim();
            if (s.Length == 0)
            {
                throw syntaxError("Missing value");
            }
            // The words are matched in any case, so True and NULL count too.
            if (string.Equals(s, "true", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (string.Equals(s, "null", StringComparison.OrdinalIgnoreCase))
            {
                return JSONObject.NULL;
            }

            // A number becomes the smallest of int, long and double that holds it. Text that
            // looks like a number but does not parse, such as "1.2.3", stays a string.
            char b = s[0];
            if ((b >= '0' && b <= '9') || b == '.' || b == '-' || b == '+')
            {
                int i;
                long l;
                double d;
                if (int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
                {
                    return i;
                }
                if (long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                {
                    return l;
                }
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return d;
                }
            }
            return s;
        }

        /**
         * Make a JSONException to signal a syntax error.
         *
         * @param message The error message.
         * @return  A JSONException object, suitable for throwing
         */
        public JSONException syntaxError(string message)
        {
            return new JSONException(message + " at character " + myIndex);
        }
    }
}
