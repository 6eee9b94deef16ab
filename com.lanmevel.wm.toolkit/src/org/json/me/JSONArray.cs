// JSONArray.cs: A concrete C# class that implemeants a JSON array
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Globalization;
using System.IO;

namespace org.json.me
{
    /**
     * A JSONArray is an ordered sequence of values. Its external text form is a
     * string wrapped in square brackets with commas seperating the values. The
     * internal form is an object having <code>get</code> and
     * <code>opt</code> methods for accessing the values by index, and
     * <code>put</code> methods for adding or replacing values. The values can be
     * any of these types: <code>Boolean</code>, <code>JSONArray</code>,
     * <code>JSONObject</code>, <code>Number</code>, <code>string</code>, or the
     * <code>JSONObject.NULL</code> object.
     * <p>
     * The constructor can convert a JSON text into an object. The
     * <code>toString</code> method converts to JSON text.
     * <p>
     * A <code>get</code> method returns a value if one can be found, and throws an
     * exception if one cannot be found. An <code>opt</code> method returns a
     * default value instead of throwing an exception, and so is useful for
     * obtaining optional values.
     * <p>
     * The generic <code>get()</code> and <code>opt()</code> methods return an
     * object which you can cast or query for type. There are also typed
     * <code>get</code> and <code>opt</code> methods that do typing checking and
     * type coersion for you.
     * <p>
     * The texts produced by the <code>toString</code> methods strictly conform to
     * JSON syntax rules. The constructors are more forgiving in the texts they
     * will accept:
     * <ul>
     * <li>An extra <code>,</code>&nbsp;<small>(comma)</small> may appear just
     * before the closing bracket.</li>
     * <li>The <code>null</code> value will be inserted when there
     * is <code>,</code>&nbsp;<small>(comma)</small> elision.</li>
     * </ul>
     */
    public sealed class JSONArray
    {

        /** The arrayList where the JSONArray's properties are kept. */
        private List<Object> myArrayList;

        /**
         * Construct an empty JSONArray.
         */
        public JSONArray()
        {
            myArrayList = new List<Object>();
        }

        /**
         * Construct a JSONArray from a JSONTokener.
         * @param x A JSONTokener
         * @throws JSONException If there is a syntax error.
         */
        public JSONArray(JSONTokener x)
            : this()
        {
            // Input must start with '['. "[]" gives an empty array.
            if (x.nextClean() != '[') throw x.syntaxError("A JSONArray text must start with '['");
            if (x.nextClean() != ']')
            {
                x.back();
                for (; ; )
                {
                    // An elided value is stored as C# null, not JSONObject.NULL. For example,
                    // "[,1]" gives [null, 1].
                    if (x.nextClean() == ',')
                    {
                        x.back();
                        myArrayList.Add(null);
                    }
                    else
                    {
                        x.back();
                        myArrayList.Add(x.nextValue());
                    }
                    switch (x.nextClean())
                    {
                        // ';' is accepted as a separator as well as ','.
                        case ';':
                        case ',':
                            // A trailing separator before ']' is allowed, so "[1,]" has length 1.
                            if (x.nextClean() == ']') return;
                            x.back();
                            break;
                        case ']':
                            return;
                        default:
                            throw x.syntaxError("Expected a ',' or ']'");
                    }
                }
            }
        }

        /**
         * Construct a JSONArray from a string.
         * @param str     A string that begins with
         * <code>[</code>&nbsp;<small>(left bracket)</small>
         *  and ends with <code>]</code>&nbsp;<small>(right bracket)</small>.
         * @throws JSONException If there is a syntax error.
         */
        public JSONArray(String str)
            : this(new JSONTokener(str))
        { }

        /**
         * Construct a JSONArray from a Collection.
         * @param collection     A Collection.
         */
        public JSONArray(List<Object> collection)
        {
            if (collection == null)
            {
                // A null collection gives an empty array.
                myArrayList = new List<Object>();
            }
            else
            {
                int size = collection.Count;
                myArrayList = new List<Object>(size);
                // Elements are copied one by one. Later changes to the list do not affect this
                // array, but the elements themselves are shared.
                for (int i = 0; i < size; ++i)
                {
                    myArrayList.Add(collection[i]);
                }
            }
        }

        /**
         * Get the object value associated with an index.
         * @param index
         *  The index must be between 0 and length() - 1.
         * @return An object value.
         * @throws JSONException If there is no value for the index.
         */
        public Object get(int index)
        {
            Object tmp = opt(index);
            // An out-of-range index and an element stored as C# null both count as missing.
            // JSONObject.NULL is returned like any other value.
            if (tmp == null)
                throw new JSONException("JSONArray[" + index + "] not found.");
            return tmp;
        }

        /**
         * Get the boolean value associated with an index.
         * The string values "true" and "false" are converted to booleans.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      The truth.
         * @throws      JSONException If there is no value for the index or if the
         *  value is not convertable to boolean.
         */
        public bool getBoolean(int index)
        {
            Object obj = get(index);
            // Only string values match, compared case-insensitively. The "True" and "False"
            // strings stored by put(bool) are read back here.
            if (obj.Equals(false.ToString()) || ((obj is string) && ((string)obj).ToLower().Equals("false")))
            {
                return false;
            }
            else if (obj.Equals(true.ToString()) || ((obj is string) && ((string)obj).ToLower().Equals("true")))
            {
                return true;
            }
            throw new JSONException("JSONArray[" + index + "] ins not a Boolean.");
        }

        /**
         * Get the double value associated with an index.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      The value.
         * @throws      JSONException If the key is not found or if the value cannot
         *  be converted to a number.
         */
        public double getDouble(int index)
        {
            // Parses the value's string form with '.' as the decimal point, whatever the current
            // culture. Text that is not a number throws FormatException, not JSONException.
            return double.Parse(Convert.ToString(get(index), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /**
         * Get the int value associated with an index.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      The value.
         * @throws      JSONException If the key is not found or if the value is not a number.
         */
        public int getInt(int index)
        {
            // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
            return (int)getDouble(index);
        }

        /**
         * Get the JSONArray associated with an index.
         * @param index The index must be between 0 and length() - 1.
         * @return      A JSONArray value.
         * @throws      JSONException If there is no value for the index. or if the
         * value is not a JSONArray
         */
        public JSONArray getJSONArray(int index)
        {
            Object obj = get(index);
            if (obj is JSONArray)
            {
                return (JSONArray)obj;
            }
            throw new JSONException("JSONArray[" + index +
                "] ins not a JSONArray.");
        }

        /**
         * Get the JSONObject associated with an index.
         * @param index subscript
         * @return      A JSONObject value.
         * @throws      JSONException If there is no value for the index or if the
         * value is not a JSONObject
         */
        public JSONObject getJSONObject(int index)
        {
            Object obj = get(index);
            if (obj is JSONObject)
            {
                return (JSONObject)obj;
            }
            throw new JSONException("JSONArray[" + index +
                "] ins not a JSONObject.");
        }

        /**
         * Get the long value associated with an index.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      The value.
         * @throws      JSONException If the key is not found or if the value cannot
         *  be converted to a number.
         */
        public long getLong(int index)
        {
            // Truncated toward zero like getInt.
            return (long)getDouble(index);
        }

        /**
         * Get the string associated with an index.
         * @param index The index must be between 0 and length() - 1.
         * @return      A string value.
         * @throws      JSONException If there is no value for the index.
         */
        public string getString(int index)
        {
            return get(index).ToString();
        }

        /**
         * Determine if the value is null.
         * @param index The index must be between 0 and length() - 1.
         * @return true if the value at the index is null, or if there is no value.
         */
        public bool isNull(int index)
        {
            return JSONObject.NULL.Equals(opt(index));
        }

        /**
         * Make a string from the contents of this JSONArray. The 
         * <code>separator</code> string is inserted between each pair of values.
         * @param separator A string that will be inserted between the values.
         * @return a string.
         * @throws JSONException If the array contains an invalid number.
         */
        public string join(String separator)
        {
            // The separator goes only between values; an empty array gives an empty string.
            int len = Length;
            StringBuilder sb = new StringBuilder();
            if (len > 0)
            {
                sb.Append(JSONObject.valueToString(myArrayList[0]));
            }

            for (int i = 1; i < len; i++)
            {
                sb.Append(separator).Append(
                    JSONObject.valueToString(myArrayList[i]));
            }
            return sb.ToString();
        }

        /**
         * Get the number of values in this JSONArray.
         * @return The length.
         */
        public int Length
        {
            get
            {
                return myArrayList.Count;
            }
        }

        /**
         * Get the object value associated with an index.
         * @param index The index must be between 0 and length() - 1.
         * @return      An object value, or null if there is no
         *              object at that index.
         */
        public Object opt(int index)
        {
            // Never throws on a bad index; it returns null instead.
            return (index < 0 || index >= Length) ? null : myArrayList[index];
        }

        /**
         * Get the boolean value associated with an index.
         * It returns false if there is no value at that index,
         * or if the value is not Boolean.string.string value.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      The truth.
         */
        public bool optBoolean(int index)
        {
            return optBoolean(index, false);
        }

        /**
         * Get the boolean value associated with an index.
         * It returns the defaultValue if there is no value at that index or if
         * it is not a Boolean or the String "true" or "false" (case insensitive).
         *
         * @param index The index must be between 0 and length() - 1.
         * @param defaultValue A boolean default.
         * @return      The truth.
         */
        public bool optBoolean(int index, bool defaultValue)
        {
            try
            {
                // Any exception, whether from a missing value, bad text or parsing, gives the
                // default.
                return getBoolean(index);
            }
            catch (Exception e)
            {
                return defaultValue;
            }
        }

        /**
         * Get the double value associated with an index.
         * NaN is returned if there is no value for the index,
         * or if the value is not a number and cannot be converted to a number.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      The value.
         */
        public double optDouble(int index)
        {
            return optDouble(index, double.NaN);
        }

        /**
         * Get the double value associated with an index.
         * The defaultValue is returned if there is no value for the index,
         * or if the value is not a number and cannot be converted to a number.
         *
         * @param index subscript
         * @param defaultValue     The default value.
         * @return      The value.
         */
        public double optDouble(int index, double defaultValue)
        {
            try
            {
                // FormatException from parsing is caught here too and gives the default.
                return getDouble(index);
            }
            catch (Exception e)
            {
                return defaultValue;
            }
        }

        /**
         * Get the int value associated with an index.
         * Zero is returned if there is no value for the index,
         * or if the value is not a number and cannot be converted to a number.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      The value.
         */
        public int optInt(int index)
        {
            return optInt(index, 0);
        }

        /**
         * Get the int value associated with an index.
         * The defaultValue is returned if there is no value for the index,
         * or if the value is not a number and cannot be converted to a number.
         * @param index The index must be between 0 and length() - 1.
         * @param defaultValue     The default value.
         * @return      The value.
         */
        public int optInt(int index, int defaultValue)
        {
            try
            {
                return getInt(index);
            }
            catch (Exception e)
            {
                return defaultValue;
            }
        }

        /**
         * Get the JSONArray associated with an index.
         * @param index The index must be between 0 and length() - 1.
         * @return      A JSONArray value, or null if the index has no value,
         * or if the value is not a JSONArray.
         */
        public JSONArray optJSONArray(int index)
        {
            Object o = opt(index);
            return (o is JSONArray) ? (JSONArray)o : null;
        }

        /**
         * Get the JSONObject associated with an index.
         * Null is returned if the key is not found, or null if the index has
         * no value, or if the value is not a JSONObject.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      A JSONObject value.
         */
        public JSONObject optJSONObject(int index)
        {
            Object o = opt(index);
            return o is JSONObject ? (JSONObject)o : null;
        }

        /**
         * Get the long value associated with an index.
         * Zero is returned if there is no value for the index,
         * or if the value is not a number and cannot be converted to a number.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      The value.
         */
        public long optLong(int index)
        {
            return optLong(index, 0);
        }

        /**
         * Get the long value associated with an index.
         * The defaultValue is returned if there is no value for the index,
         * or if the value is not a number and cannot be converted to a number.
         * @param index The index must be between 0 and length() - 1.
         * @param defaultValue     The default value.
         * @return      The value.
         */
        public long optLong(int index, long defaultValue)
        {
            try
            {
                return getLong(index);
            }
            catch (Exception e)
            {
                return defaultValue;
            }
        }

        /**
         * Get the string associated with an index.
         * An empty string is returned if there is no value at that index.
         *
         * @param index The index must be between 0 and length() - 1.
         * @return      A String value.
         */
        public String optString(int index)
        {
            return optString(index, "");
        }

        /**
         * Get the string associated with an index.
         * The defaultValue is returned if there is no value for the index.
         *
         * @param index subscript
         * @param defaultValue         The default value.
         * @return      A String value.
         */
        public String optString(int index, String defaultValue)
        {
            Object o = opt(index);
            // Only a missing or elided value gives the default. JSONObject.NULL is returned as its
            // own string form.
            return o != null ? o.ToString() : defaultValue;
        }

        /**
         * Append a boolean value. This increases the array's length by one.
         *
         * @param value A boolean value.
         * @return this.
         */
        public JSONArray put(bool value)
        {
            // Stored as the string "True" or "False", not as a bool.
            put((value) ? bool.TrueString : bool.FalseString);
            return this;
        }

        /**
         * Append a JSONArray value. This increases the array's length by one.
         *
         * @param value       A JSONArray value.
         * @return this.
         */
        public JSONArray put(List<Object> value)
        {
            // Wraps a copy of the list in a new JSONArray.
            put(new JSONArray(value));
            return this;
        }

        /**
         * Append a double value. This increases the array's length by one.
         *
         * @param value       A double value.
         * @return this.
         */
        public JSONArray put(double value)
        {
            // The cast selects put(Object). Without it the call binds to this overload again and
            // recurses forever.
            put((object)value);
            return this;
        }

        /**
         * Append an int value. This increases the array's length by one.
         *
         * @param value An int value.
         * @return this.
         */
        public JSONArray put(int value)
        {
            // The cast selects put(Object) rather than this overload.
            put((object)value);
            return this;
        }

        /**
         * Append an long value. This increases the array's length by one.
         *
         * @param value A long value.
         * @return this.
         */
        public JSONArray put(long value)
        {
            put((object)value);
            return this;
        }

        /**
         * Append an object value. This increases the array's length by one.
         * @param value An object value.  The value should be a
         *  Boolean, double, int, String, or null.
         * @return this.
         */
        public JSONArray put(Hashtable value)
        {

            // The table is wrapped in a new JSONObject.
            put(new JSONObject(value));
            return this;
        }

        /**
         * Append an object value. This increases the array's length by one.
         * @param value An object value.  The value should be a
         *  Boolean, double, int, string, or null.
         * @return this.
         */
        public JSONArray put(Object value)
        {
            // Appends without the testValidity check that the indexed put performs.
            myArrayList.Add(value);
            return this;
        }

        /**
         * Put or replace a boolean value in the JSONArray. If the index is greater
         * than the length of the JSONArray, then null elements will be added as
         * necessary to pad it out.
         * @param index The subscript.
         * @param value A boolean value.
         * @return this.
         * @throws JSONException If the index is negative.
         */
        public JSONArray put(int index, bool value)
        {
            // Stored as the string "True" or "False", as in put(bool).
            put(index, (value) ? bool.TrueString : bool.FalseString);
            return this;
        }

        /**
         * Put or replace a JSONArray value in the JSONArray. 
         * If the index is greater
         * than the length of the JSONArray, then null elements will be added as
         * necessary to pad it out.
         * @param index The subscript.
         * @param value A JSONArray value.
         * @return this.
         * @throws JSONException If the index is negative.
         */
        public JSONArray put(int index, List<Object> value)
        {
            put(index, new JSONArray(value));
            return this;
        }

        /**
         * Put or replace a double value. If the index is greater than the length of
         * the JSONArray, then null elements will be added as necessary to pad
         * it out.
         * @param index subscript
         * @param value A double value.
         * @return this.
         * @throws JSONException If the index is negative.
         */
        public JSONArray put(int index, double value)
        {
            put(index, (object)value);
            return this;
        }

        /**
         * Put or replace an int value. If the index is greater than the length of
         * the JSONArray, then null elements will be added as necessary to pad
         * it out.
         * @param index subscript
         * @param value An int value.
         * @return this.
         * @throws JSONException If the index is negative.
         */
        public JSONArray put(int index, int value)
        {
            // The cast selects put(int, Object) and avoids recursing into this overload.
            put(index, (object)value);
            return this;
        }

        /**
         * Put or replace a long value. If the index is greater than the length of
         * the JSONArray, then null elements will be added as necessary to pad
         * it out.
         * @param index subscript
         * @param value A long value.
         * @return this.
         * @throws JSONException If the index is negative.
         */
        public JSONArray put(int index, long value)
        {
            put(index, (object)value);
            return this;
        }

        /**
         * Put or replace an object value in the JSONArray. If the index is greater
         * than the length of the JSONArray, then null elements will be added as
         * necessary to pad it out.
         * @param index The subscript.
         * @param value The value to put into the array. The value should be a
         * Boolean, double, int, String, or null.
         * @return this.
         * @throws JSONException If the index is negative.
         */
        public JSONArray put(int index, Hashtable value)
        {
            put(index, new JSONObject(value));
            return this;
        }

        /**
         * Put or replace an object value in the JSONArray. If the index is greater
         * than the length of the JSONArray, then null elements will be added as
         * necessary to pad it out.
         * @param index The subscript. Must not be negative.
         * @param value The value to put into the array. The value should be a
         * Boolean, double, int, String, or null.
         * @return this.
         * @throws JSONException If the index is negative.
         */
        public JSONArray put(int index, Object value)
        {
            // The value is checked before the index, so an invalid value throws even when the
            // index is negative.
            JSONObject.testValidity(value);
            if (index < 0)
            {
                throw new JSONException("JSONArray[" + index + "] not found.");
            }
            if (index < Length)
            {
                myArrayList[index] = value;
            }
            else
            {
                // Gaps are filled with JSONObject.NULL. For example, index 5 on a length of 2
                // fills 2, 3 and 4 and puts the value at 5.
                while (index != Length)
                {
                    put(JSONObject.NULL);
                }
                put(value);
            }

            return this;
        }

        /**
         * Inserts a value in the JSONArray at the given index
         * If index greater than current size, the value is appended
         * and NULL is inserted in between as filler.
         * @param index Index of the current array it should be inserted at.
         * @param value An object value
         * @return This.
         */
        public JSONArray insertAt(int index, Object value)
        {
            JSONObject.testValidity(value);
            if (index < 0)
            {
                throw new JSONException("JSONArray[" + index + "] not found.");
            }

            if (index < Length)
            {
                // Elements from index onward move up by one.
                myArrayList.Insert(index,value);
            }
            else
            {
                // Beyond the end, the gap is filled with JSONObject.NULL as in put(int, Object),
                // and the value is appended.
                while (index != Length)
                {
                    put(JSONObject.NULL);
                }

                myArrayList.Add(value);
            }

            return this;
        }

        /**
         * Removes the element located at the given index in the JSONarray
         * @param index The index of the value to be removed
         * @return This
         */
        public JSONArray removeAt(int index)
        {
            if (index < 0 || index >= Length)
                throw new JSONException("JSONArray[" + index + "] not found.");

            myArrayList.RemoveAt(index);
            return this;
        }

        /**
         * Removes a paticular value from the JSONarray.
         * Note that, if there are more than one element containing same value, the first one is removed.
         * @param obj Object to be removed from the JSONarray
         * @return This
         */
        public JSONArray remove(Object obj)
        {
            // Removes only the first element found equal by Equals. If the value is absent,
            // nothing changes.
            myArrayList.Remove(obj);
            return this;
        }

        /**
         * Produce a JSONObject by combining a JSONArray of names with the values
         * of this JSONArray.
         * @param names A JSONArray containing a list of key strings. These will be
         * paired with the values.
         * @return A JSONObject, or null if there are no names or if this JSONArray
         * has no values.
         * @throws JSONException If any of the names are null.
         */
        public JSONObject toJSONObject(JSONArray names)
        {
            // Empty names or an empty array give null rather than an empty object.
            if (names == null || names.Length == 0 || Length == 0)
            {
                return null;
            }
            JSONObject jo = new JSONObject();
            // Pairs follow the names. Values beyond the last name are ignored, and names beyond
            // the last value get null. For example, names a, b, c with values 1, 2 pair c with
            // null.
            for (int i = 0; i < names.Length; i++)
            {
                jo.put(names.getString(i), opt(i));
            }
            return jo;
        }

        /**
         * Make a JSON text of this JSONArray. For compactness, no
         * unnecessary whitespace is added. If it is not possible to produce a
         * syntactically correct JSON text then null will be returned instead. This
         * could occur if the array contains an invalid number.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         *
         * @return a printable, displayable, transmittable
         *  representation of the array.
         */
        public override String ToString()
        {
            try
            {

                // Any exception during formatting makes this return null, so callers must handle
                // null.
                return '[' + join(",") + ']';
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /**
         * Make a pretty printed JSON text of this JSONArray.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         * @param indentFactor The number of spaces to add to each level of
         *  indentation.
         * @return a printable, displayable, transmittable
         *  representation of the object, beginning
         *  with <code>[</code>&nbsp;<small>(left bracket)</small> and ending
         *  with <code>]</code>&nbsp;<small>(right bracket)</small>.
         * @throws JSONException
         */
        public String ToString(int indentFactor)
        {
            return ToString(indentFactor, 0);
        }

        /**
         * Make a pretty printed JSON text of this JSONArray.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         * @param indentFactor The number of spaces to add to each level of
         *  indentation.
         * @param indent The indention of the top level.
         * @return a printable, displayable, transmittable
         *  representation of the array.
         * @throws JSONException
         */
        public string ToString(int indentFactor, int indent)
        {
            int len = Length;
            // An empty array is "[]". A single element stays on the same line as the brackets.
            if (len == 0)
            {
                return "[]";
            }
            int i;
            StringBuilder sb = new StringBuilder("[");
            if (len == 1)
            {
                sb.Append(JSONObject.valueToString(myArrayList[0],
                        indentFactor, indent));
            }
            else
            {
                // With several elements, each goes on its own line, indented by indent +
                // indentFactor spaces, and ']' goes at indent. For example, indentFactor 2 on
                // [1,2] gives "[", "  1,", "  2", "]".
                int newindent = indent + indentFactor;
                sb.Append('\n');
                for (i = 0; i < len; i += 1)
                {
                    if (i > 0)
                    {
                        sb.Append(",\n");
                    }
                    for (int j = 0; j < newindent; j += 1)
                    {
                        sb.Append(' ');
                    }
                    sb.Append(JSONObject.valueToString(myArrayList[i],
                            indentFactor, newindent));
                }
                sb.Append('\n');
                for (i = 0; i < indent; i += 1)
                {
                    sb.Append(' ');
                }
            }
            sb.Append(']');
            return sb.ToString();
        }

        /**
         * Write the contents of the JSONArray as JSON text to a writer.
         * For compactness, no whitespace is added.
         * <p>
         * Warning: This method assumes that the data structure is acyclical.
         * @return The writer.
         * @throws JSONException
         */
        public TextWriter write(TextWriter writer)
        {
            try
            {
                // Set after the first element, so a comma precedes every later one.
                bool b = false;
                int len = Length;
                writer.Write('[');
                for (int i = 0; i < len; i += 1)
                {
                    if (b)
                    {
                        writer.Write(',');
                    }
                    Object v = myArrayList[i];
                    // Nested objects and arrays write straight to the writer rather than being
                    // built as strings first.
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
                        writer.Write(JSONObject.valueToString(v));
                    }
                    b = true;
                }
                writer.Write(']');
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
