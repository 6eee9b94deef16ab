// JSONObject.cs: A concrete C# class that implements a JSON object
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Globalization;
using System.IO;

namespace org.json.me
{
    /**
     * A JSONObject is an unordered collection of name/value pairs. Its
     * external form is a string wrapped in curly braces with colons between the
     * names and values, and commas between the values and names. The internal form
     * is an object having <code>get</code> and <code>opt</code> methods for
     * accessing the values by name, and <code>put</code> methods for adding or
     * replacing values by name. The values can be any of these types:
     * <code>Boolean</code>, <code>JSONArray</code>, <code>JSONObject</code>,
     * <code>Number</code>, <code>string</code>, or the <code>JSONObject.NULL</code>
     * object.
     * <p>
     * The constructor can convert an external form string into an
     * internal form object. The <code>toString</code> method converts to
     * external form.
     * <p>
     * A <code>get</code> method returns a value if one can be found, and throws an
     * exception if one cannot be found. An <code>opt</code> method returns a
     * default value instead of throwing an exception, and so is useful for
     * obtaining optional values.
     * <p>
     * The texts produced by the <code>toString</code> methods strictly conform to
     * JSON syntax rules. The constructors are more forgiving in the texts they
     * will accept:
     * <ul>
     * <li>An extra <code>,</code>&nbsp;<small>(comma)</small> may appear just
     * before the closing brace.</li>
     * <li>Keys and strings need not be quoted if they hold none of the
     * delimiters <code>, : ] } ; " [ { \</code>.</li>
     * <li>Values can be separated by <code>;</code> as well as by
     * <code>,</code>.</li>
     * </ul>
     */
    public sealed class JSONObject
    {

        /**
         * JSONObject.NULL is equivalent to the value that JavaScript calls null,
         * whilst C#'s null is equivalent to the value that JavaScript calls
         * undefined.
         */
        private sealed class Null
        {
            /**
             * A Null object is equal to the null value and to itself.
             * @param o    An object to test for nullness.
             * @return true if the object parameter is the JSONObject.NULL object
             *  or null.
             */
            public override bool Equals(Object o)
            {
                return o == null || o == this;
            }

            public override int GetHashCode()
            {
                return 0;
            }

            /**
             * Get the "null" string value.
             * @return The string "null".
             */
            public override string ToString()
            {
                return "null";
            }
        }

        /**
         * It is sometimes more convenient and less ambiguous to have a
         * <code>NULL</code> object than to use C#'s <code>null</code> value.
         * <code>JSONObject.NULL.Equals(null)</code> returns <code>true</code>.
         * <code>JSONObject.NULL.ToString()</code> returns <code>"null"</code>.
         */
        public static readonly Object NULL = new Null();

        /** The table where the JSONObject's properties are kept. */
        private Dictionary<string, Object> myHashMap;

        /**
         * Construct an empty JSONObject.
         */
        public JSONObject()
        {
            myHashMap = new Dictionary<string, Object>();
        }

        /**
         * Construct a JSONObject from a JSONTokener.
         * @param x A JSONTokener object containing the source string.
         * @throws JSONException If there is a syntax error in the source string.
         */
        public JSONObject(JSONTokener x)
            : this()
        {
            if (x.nextClean() != '{') throw x.syntaxError("A JSONObject text must begin with '{'");
            for (; ; )
            {
                switch (x.nextClean())
                {
                    case (char)0:
                        throw x.syntaxError("A JSONObject text must end with '}'");
                    case '}':
                        return;
                    default:
                        x.back();
                        break;
                }
                // A key is read like a value, so it may be unquoted. A key that reads as
                // another kind of value takes that value's text, so {1: 2} has the key "1".
                Object k = x.nextValue();
                string key = (k is string) ? (string)k : valueToString(k);

                if (x.nextClean() != ':') throw x.syntaxError("Expected a ':' after a key");
                // A key given twice keeps the later value.
                put(key, x.nextValue());

                switch (x.nextClean())
                {
                    // ';' is accepted as a separator as well as ','.
                    case ';':
                    case ',':
                        // A trailing separator before '}' is allowed.
                        if (x.nextClean() == '}') return;
                        x.back();
                        break;
                    case '}':
                        return;
                    default:
                        throw x.syntaxError("Expected a ',' or '}'");
                }
            }
        }

        /**
         * Construct a JSONObject from a Hashtable.
         *
         * @param map A table of objects, keyed by their string form. A null
         *  table gives an empty object.
         */
        public JSONObject(Hashtable map)
            : this()
        {
            if (map != null)
            {
                foreach (DictionaryEntry e in map)
                {
                    // Entries with a null value are left out, as put would.
                    if (e.Value != null)
                    {
                        myHashMap[e.Key.ToString()] = e.Value;
                    }
                }
            }
        }

        /**
         * Construct a JSONObject from a string.
         * This is the most commonly used JSONObject constructor.
         * @param str    A string beginning
         *  with <code>{</code>&nbsp;<small>(left brace)</small> and ending
         *  with <code>}</code>&nbsp;<small>(right brace)</small>. Any text after
         *  the closing brace is ignored.
         * @throws JSONException If there is a syntax error in the source string.
         */
        public JSONObject(string str)
            : this(new JSONTokener(str))
        { }

        /**
         * Get the value object associated with a key.
         *
         * @param key   A key string.
         * @return      The object associated with the key.
         * @throws   JSONException if the key is not found.
         */
        private Object get(string key)
        {
            Object o = opt(key);
            // JSONObject.NULL is returned like any other value.
            if (o == null)
            {
                throw new JSONException("JSONObject[" + quote(key) + "] not found.");
            }
            return o;
        }

        /**
         * Get the double value associated with a key.
         * @param key   A key string.
         * @return      The numeric value.
         * @throws JSONException if the key is not found or
         *  if the value is not a number or a numeric string.
         */
        private double getDouble(string key)
        {
            Object o = get(key);
            double d;
            if (isNumber(o))
            {
                return Convert.ToDouble(o, CultureInfo.InvariantCulture);
            }
            // Strings are read with '.' as the decimal point whatever the current culture.
            if (o is string && double.TryParse((string)o, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            throw new JSONException("JSONObject[" + quote(key) + "] is not a number.");
        }

        /**
         * Get the int value associated with a key. A numeric string is
         * converted, so "3" gives 3.
         *
         * @param key   A key string.
         * @return      The integer value.
         * @throws   JSONException if the key is not found or if the value cannot
         *  be converted to an integer.
         */
        public int getInt(string key)
        {
            Object o = get(key);
            // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
            return (o is int) ? (int)o : (int)getDouble(key);
        }

        /**
         * Get the JSONArray value associated with a key.
         *
         * @param key   A key string.
         * @return      A JSONArray which is the value.
         * @throws   JSONException if the key is not found or
         *  if the value is not a JSONArray.
         */
        public JSONArray getJSONArray(string key)
        {
            Object o = get(key);
            if (o is JSONArray)
            {
                return (JSONArray)o;
            }
            throw new JSONException("JSONObject[" + quote(key) + "] is not a JSONArray.");
        }

        /**
         * Get the JSONObject value associated with a key.
         *
         * @param key   A key string.
         * @return      A JSONObject which is the value.
         * @throws   JSONException if the key is not found or
         *  if the value is not a JSONObject.
         */
        public JSONObject getJSONObject(string key)
        {
            Object o = get(key);
            if (o is JSONObject)
            {
                return (JSONObject)o;
            }
            throw new JSONException("JSONObject[" + quote(key) + "] is not a JSONObject.");
        }

        /**
         * Get the long value associated with a key. A numeric string is
         * converted.
         *
         * @param key   A key string.
         * @return      The long value.
         * @throws   JSONException if the key is not found or if the value cannot
         *  be converted to a long.
         */
        private long getLong(string key)
        {
            Object o = get(key);
            // Whole numbers are taken as they are, so large times in ms keep every digit.
            if (o is long) return (long)o;
            if (o is int) return (int)o;
            return (long)getDouble(key);
        }

        /**
         * Get the string associated with a key.
         *
         * @param key   A key string.
         * @return      A string which is the value's string form.
         * @throws   JSONException if the key is not found.
         */
        public string getString(string key)
        {
            return get(key).ToString();
        }

        /**
         * Get an optional value associated with a key.
         * @param key   A key string.
         * @return      An object which is the value, or null if there is no value.
         */
        public Object opt(string key)
        {
            Object o;
            return (key != null && myHashMap.TryGetValue(key, out o)) ? o : null;
        }

        /**
         * Get an optional boolean associated with a key.
         * It returns false if there is no such key, or if the value is not
         * a boolean or the string "true".
         *
         * @param key   A key string.
         * @return      The truth.
         */
        public bool optBoolean(string key)
        {
            Object o = opt(key);
            // The string is matched in any case, so "True" from JSONArray.put(bool) counts.
            return (o is bool) ? (bool)o : ((o is string) && string.Equals((string)o, "true", StringComparison.OrdinalIgnoreCase));
        }

        /**
         * Get an optional int value associated with a key,
         * or zero if there is no such key or if the value is not a number.
         * If the value is a string, an attempt will be made to evaluate it as
         * a number.
         *
         * @param key   A key string.
         * @return      An object which is the value.
         */
        public int optInt(string key)
        {
            return optInt(key, 0);
        }

        /**
         * Get an optional int value associated with a key,
         * or the default if there is no such key or if the value is not a number.
         * If the value is a string, an attempt will be made to evaluate it as
         * a number.
         *
         * @param key   A key string.
         * @param defaultValue     The default.
         * @return      An object which is the value.
         */
        public int optInt(string key, int defaultValue)
        {
            try
            {
                return getInt(key);
            }
            catch (JSONException e)
            {
                return defaultValue;
            }
        }

        /**
         * Get an optional JSONArray associated with a key.
         * It returns null if there is no such key, or if its value is not a
         * JSONArray.
         *
         * @param key   A key string.
         * @return      A JSONArray which is the value.
         */
        public JSONArray optJSONArray(string key)
        {
            Object o = opt(key);
            return (o is JSONArray) ? (JSONArray)o : null;
        }

        /**
         * Get an optional JSONObject associated with a key.
         * It returns null if there is no such key, or if its value is not a
         * JSONObject.
         *
         * @param key   A key string.
         * @return      A JSONObject which is the value.
         */
        public JSONObject optJSONObject(string key)
        {
            Object o = opt(key);
            return (o is JSONObject) ? (JSONObject)o : null;
        }

        /**
         * Get an optional long value associated with a key,
         * or zero if there is no such key or if the value is not a number.
         * If the value is a string, an attempt will be made to evaluate it as
         * a number.
         *
         * @param key   A key string.
         * @return      An object which is the value.
         */
        public long optLong(string key)
        {
            return optLong(key, 0);
        }

        /**
         * Get an optional long value associated with a key,
         * or the default if there is no such key or if the value is not a number.
         * If the value is a string, an attempt will be made to evaluate it as
         * a number.
         *
         * @param key   A key string.
         * @param defaultValue     The default.
         * @return      An object which is the value.
         */
        public long optLong(string key, long defaultValue)
        {
            try
            {
                return getLong(key);
            }
            catch (JSONException e)
            {
                return defaultValue;
            }
        }

        /**
         * Get an optional string associated with a key.
         * It returns an empty string if there is no such key. If the value is not
         * a string and is not null, then it is converted to a string.
         *
         * @param key   A key string.
         * @return      A string which is the value.
         */
        public string optString(string key)
        {
            return optString(key, "");
        }

        /**
         * Get an optional string associated with a key.
         * It returns the defaultValue if there is no such key.
         *
         * @param key   A key string.
         * @param defaultValue     The default, which may be null.
         * @return      A string which is the value.
         */
        public string optString(string key, string defaultValue)
        {
            Object o = opt(key);
            // Only a missing key gives the default. JSONObject.NULL is returned as its own
            // string form, "null", as in JSONArray.optString.
            return (o != null) ? o.ToString() : defaultValue;
        }

        /**
         * Put a key/boolean pair in the JSONObject.
         *
         * @param key   A key string.
         * @param value A boolean which is the value.
         * @return this.
         * @throws JSONException If the key is null.
         */
        public JSONObject put(string key, bool value)
        {
            // The cast selects put(string, Object) rather than this overload.
            put(key, (Object)value);
            return this;
        }

        /**
         * Put a key/int pair in the JSONObject.
         *
         * @param key   A key string.
         * @param value An int which is the value.
         * @return this.
         * @throws JSONException If the key is null.
         */
        public JSONObject put(string key, int value)
        {
            put(key, (Object)value);
            return this;
        }

        /**
         * Put a key/long pair in the JSONObject.
         *
         * @param key   A key string.
         * @param value A long which is the value.
         * @return this.
         * @throws JSONException If the key is null.
         */
        public JSONObject put(string key, long value)
        {
            put(key, (Object)value);
            return this;
        }

        /**
         * Put a key/value pair in the JSONObject. If the value is null,
         * then the key will be removed from the JSONObject if it is present.
         * @param key   A key string.
         * @param value An object which is the value. It should be of one of these
         *  types: Boolean, double, int, long, JSONArray, JSONObject, string,
         *  or the JSONObject.NULL object.
         * @return this.
         * @throws JSONException If the value is a non-finite number
         *  or if the key is null.
         */
        public JSONObject put(string key, Object value)
        {
            if (key == null)
            {
                throw new JSONException("Null key.");
            }
            if (value != null)
            {
                testValidity(value);
                myHashMap[key] = value;
            }
            else
            {
                remove(key);
            }
            return this;
        }

        /**
         * Remove a name and its value, if present.
         * @param key The name to be removed.
         * @return The value that was associated with the name,
         * or null if there was no value.
         */
        public Object remove(string key)
        {
            Object o = opt(key);
            if (o != null)
            {
                myHashMap.Remove(key);
            }
            return o;
        }

        /**
         * Throw an exception if the object is a NaN or infinite number.
         * @param o The object to test.
         * @throws JSONException If o is a non-finite number.
         */
        public static void testValidity(Object o)
        {
            if (o is double && (double.IsNaN((double)o) || double.IsInfinity((double)o)))
            {
                throw new JSONException("JSON does not allow non-finite numbers.");
            }
        }

        /** Tell whether the object is one of the number types that JSON text holds. */
        private static bool isNumber(Object o)
        {
            return o is int || o is long || o is double;
        }

        /**
         * Produce a string in double quotes with backslash sequences in all the
         * right places.
         * @param s A string
         * @return  A string correctly formatted for insertion in a JSON text.
         */
        private static string quote(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length + 4);
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\':
                    case '"':
                        sb.Append('\\').Append(c);
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    default:
                        // Other control characters go as \u escapes; everything else as it is.
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
            return sb.ToString();
        }

        /**
         * Make a JSON text of this JSONObject. For compactness, no whitespace
         * is added. If this would not result in a syntactically correct JSON text,
         * then null will be returned instead.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         *
         * @return a printable, displayable, portable, transmittable
         *  representation of the object, beginning
         *  with <code>{</code>&nbsp;<small>(left brace)</small> and ending
         *  with <code>}</code>&nbsp;<small>(right brace)</small>.
         */
        public override string ToString()
        {
            try
            {
                // Any exception during formatting makes this return null, as in JSONArray.
                return write(new StringWriter(CultureInfo.InvariantCulture)).ToString();
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /**
         * Make a pretty printed JSON text of this JSONObject.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         * @param indentFactor The number of spaces to add to each level of
         *  indentation.
         * @param indent The indentation of the top level.
         * @return a printable, displayable, transmittable
         *  representation of the object.
         */
        private string ToString(int indentFactor, int indent)
        {
            int n = myHashMap.Count;
            // Laid out as JSONArray.ToString(int, int) does: "{}" when empty, one pair on the
            // same line as the braces, several pairs one per line.
            if (n == 0)
            {
                return "{}";
            }
            int i;
            StringBuilder sb = new StringBuilder("{");
            if (n == 1)
            {
                foreach (KeyValuePair<string, Object> e in myHashMap)
                {
                    sb.Append(quote(e.Key)).Append(": ").Append(valueToString(e.Value, indentFactor, indent));
                }
            }
            else
            {
                int newindent = indent + indentFactor;
                sb.Append('\n');
                foreach (KeyValuePair<string, Object> e in myHashMap)
                {
                    if (sb.Length > 2)
                    {
                        sb.Append(",\n");
                    }
                    for (i = 0; i < newindent; i += 1)
                    {
                        sb.Append(' ');
                    }
                    sb.Append(quote(e.Key)).Append(": ").Append(valueToString(e.Value, indentFactor, newindent));
                }
                sb.Append('\n');
                for (i = 0; i < indent; i += 1)
                {
                    sb.Append(' ');
                }
            }
            sb.Append('}');
            return sb.ToString();
        }

        /**
         * Make a JSON text of an Object value. If the object has a
         * toJSONString() method, then that method will be used to produce the
         * representation. Otherwise, numbers and booleans are written bare,
         * JSONObject and JSONArray give their own text, and anything else is
         * written as a quoted string of its string form.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         * @param value The value to be serialized.
         * @return a printable, displayable, transmittable
         *  representation of the object.
         * @throws JSONException If the value is or contains an invalid number,
         *  or toJSONString() fails.
         */
        public static string valueToString(Object value)
        {
            // Both C# null and JSONObject.NULL give null.
            if (value == null || value.Equals(null))
            {
                return "null";
            }
            if (value is JSONString)
            {
                string s = ((JSONString)value).toJSONString();
                if (s == null)
                {
                    throw new JSONException("Bad value from toJSONString.");
                }
                return s;
            }
            if (value is bool)
            {
                return ((bool)value) ? "true" : "false";
            }
            if (isNumber(value))
            {
                testValidity(value);
                // Numbers are written with '.' whatever the current culture; "R" keeps every
                // digit of a double.
                return ((IFormattable)value).ToString((value is double) ? "R" : null, CultureInfo.InvariantCulture);
            }
            if (value is JSONObject || value is JSONArray)
            {
                return value.ToString();
            }
            return quote(value.ToString());
        }

        /**
         * Make a pretty printed JSON text of an object value.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         * @param value The value to be serialized.
         * @param indentFactor The number of spaces to add to each level of
         *  indentation.
         * @param indent The indentation of the top level.
         * @return a printable, displayable, transmittable
         *  representation of the object.
         * @throws JSONException If the object contains an invalid number.
         */
        public static string valueToString(Object value, int indentFactor, int indent)
        {
            // Only nested objects and arrays are laid out; other values print as in
            // valueToString(Object).
            if (value is JSONObject)
            {
                return ((JSONObject)value).ToString(indentFactor, indent);
            }
            if (value is JSONArray)
            {
                return ((JSONArray)value).ToString(indentFactor, indent);
            }
            return valueToString(value);
        }

        /**
         * Write the contents of the JSONObject as JSON text to a writer.
         * For compactness, no whitespace is added.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         *
         * @return The writer.
         * @throws JSONException
         */
        public TextWriter write(TextWriter writer)
        {
            try
            {
                // Set after the first pair, so a comma precedes every later one.
                bool b = false;
                writer.Write('{');
                foreach (KeyValuePair<string, Object> e in myHashMap)
                {
                    if (b)
                    {
                        writer.Write(',');
                    }
                    writer.Write(quote(e.Key));
                    writer.Write(':');
                    Object v = e.Value;
                    // Nested objects and arrays write straight to the writer.
                    if (v is JSONObject)
                    {
                        ((JSONObject)v).write(writer);
                    }
                    else if (v is JSONArray)
                    {
                        ((JSONArray)v).write(writer);
                    }
                    else
                    {
                        writer.Write(valueToString(v));
                    }
                    b = true;
                }
                writer.Write('}');
                return writer;
            }
            catch (IOException e)
            {
                // Only IOException is wrapped; other exceptions pass through unchanged.
                throw new JSONException(e);
            }
        }
    }
}
