/*
 * Turns JSON text into a Hashtable for objects, List<object> for arrays, and strings, bools,
 * longs, doubles and nulls for other values, by recursive descent over a char array. ParseString
 * strips whitespace outside quoted strings and then calls _ParseObject, which reads members and
 * hands each value to _ParseArray, _ParseObject, _ParseString or _ParseValue according to its
 * first char. All of these share one index passed by ref, moved with _NextToken and read with
 * _LookAhead. They report through a shared success flag, and a false result unwinds to
 * ParseString, which throws; the last parsed table stays in JsonObjectsCollection.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;

namespace AlraLioCore.Helpers
{
    /// <summary>
    /// This class decodes JSON strings.
    /// Spec. details, see http://www.json.org/
    ///
    /// JSON uses Arrays and Objects. These correspond here to the datatypes List&lt;object&gt; and Hashtable.
    /// Whole numbers are parsed to longs, other numbers to doubles.
    /// </summary>
    public sealed class JsonParser : IJsonParser
    {
        #region Fields

        /// <summary>
        /// Collection of JSON-objects.
        /// </summary>
        private Hashtable _jsonHashtable;

        #endregion

        #region Properties

        /// <summary>
        /// Collection is result JSON-object's string parsing. 
        /// </summary>
        public Hashtable JsonObjectsCollection
        {
            get
            {
                // Null until ParseString is first called, and null again after a failed parse,
                // because the result is stored before success is checked.
                return _jsonHashtable;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parses the json string.
        /// </summary>
        /// <param name="json">Поле содержащие JSON строку для парсинга.</param>
        public void ParseString(string json)
        {
            _jsonHashtable = new Hashtable();
            char[] charArray = ToCharArray(json);
            int index = 0;
            bool success = false;
            // Index starts at 0 and _ParseObject steps over the first char without checking it, so
            // the text is expected to begin with '{'.
            _jsonHashtable = _ParseObject(charArray, ref index, ref success);
            if (!success)
            {
                // The position counts chars of the whitespace-stripped text, not of the original
                // string, so it can be smaller than the offset in the input.
                throw new SerializationException("at position " + (index).ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Converts a string json value to char array.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private char[] ToCharArray(string json)
        {
            // Group 1 matches a whole quoted string with its escapes and is kept; runs of
            // whitespace outside strings match with an empty group and are removed. Example: { "a
            // b" : 1 } becomes {"a b":1}.
            json = Regex.Replace(json, @"(""(?:[^""\\]|\\.)*"")|\s+", "$1");
            return json.ToCharArray();
        }

        /// <summary>
        /// Parses the object.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <param name="index">The index.</param>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <returns></returns>
        private Hashtable _ParseObject(char[] json, ref int index, ref bool success)
        {
            var table = new Hashtable();
            // Moves past the char at index, which is the opening brace.
            _NextToken(json, ref index);
            while (true)
            {
                // Reset on each round so that any early return reports failure unless '}' was
                // reached.
                success = false;
                char nextToken = _LookAhead(json, index);
                if (nextToken == '\0')
                {
                    return null;
                }

                // Commas between members are skipped without a check, and the loop reads the next
                // member.
                if (nextToken == ',')
                {
                    _NextToken(json, ref index);
                    continue;
                }
                if (nextToken == '}')
                {
                    _NextToken(json, ref index);
                    success = true;
                    return table;
                }

                // Member names must be quoted; at an unquoted char _ParseString returns null and
                // success stays false from the reset above.
                string name = _ParseString(json, ref index, ref success);
                if (!success)
                {
                    return null;
                }

                nextToken = _LookAhead(json, index);
                if (nextToken != ':')
                {
                    success = false;
                    return null;
                }
                // Steps over ':' so that nextToken is the first char of the value, which picks the
                // parser to use.
                nextToken = _NextToken(json, ref index);
                object value;
                if ('[' == nextToken)
                {
                    value = _ParseArray(json, ref index, ref success);
                }
                else if ('{' == nextToken)
                {
                    value = _ParseObject(json, ref index, ref success);
                }
                else if ('"' == nextToken)
                {
                    value = _ParseString(json, ref index, ref success);
                }
                else
                {
                    value = _ParseValue(json, ref index, ref success);
                }
                if (!success)
                {
                    return null;
                }
                // A repeated name overwrites the earlier value in the table.
                table[name] = value;
            }
        }

        /// <summary>
        /// Parses the string.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <param name="index">The index.</param>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <returns></returns>
        private string _ParseString(char[] json, ref int index, ref bool success)
        {
            // Not a string: returns null and leaves success as the caller left it, which both
            // callers have already set to false.
            if (json[index] != '\"')
            {
                return null;
            }
            success = false;
            _NextToken(json, ref index);
            var stringBuilder = new StringBuilder();
            while (true)
            {
                char nextToken = _LookAhead(json, index);
                // Running out of input before the closing quote leaves success false, so the
                // string fails.
                if (nextToken == '\0')
                {
                    break;
                }
                if (nextToken == '\"')
                {
                    _NextToken(json, ref index);
                    success = true;
                    break;
                }
                if (nextToken == '\\')
                {
                    nextToken = _NextToken(json, ref index);
                    int code;
                    if (nextToken == 'u' && index + 4 < json.Length
                        && int.TryParse(new string(json, index + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                    {
                        nextToken = (char)code;
                        index += 4;
                    }
                    else if ("bfnrt".IndexOf(nextToken) >= 0)
                    {
                        // Maps by position: b to backspace, f to form feed, n to newline, r to
                        // carriage return, t to tab.
                        nextToken = "\b\f\n\r\t"["bfnrt".IndexOf(nextToken)];
                    }
                }
                stringBuilder.Append(nextToken);
                _NextToken(json, ref index);
            }
            if (!success)
            {
                return null;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Parses the array.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <param name="index">The index.</param>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <returns></returns>
        private ICollection _ParseArray(char[] json, ref int index, ref bool success)
        {
            var array = new System.Collections.Generic.List<object>();
            _NextToken(json, ref index);
            // True at the start and after each comma, cleared after each value, so two values with
            // no comma between them fail, as in [[1][2]].
            bool expectValue = true;
            while (true)
            {
                success = false;
                char nextToken = _LookAhead(json, index);
                if (nextToken == '\0')
                {
                    return null;
                }
                if (nextToken == ',')
                {
                    expectValue = true;
                    _NextToken(json, ref index);
                    continue;
                }
                if (nextToken == ']')
                {
                    _NextToken(json, ref index);
                    success = true;
                    return array;
                }
                if (!expectValue)
                {
                    success = false;
                    return null;
                }
                expectValue = false;
                object value;
                if ('[' == nextToken)
                {
                    value = _ParseArray(json, ref index, ref success);
                }
                else if ('{' == nextToken)
                {
                    value = _ParseObject(json, ref index, ref success);
                }
                else if ('\"' == nextToken)
                {
                    value = _ParseString(json, ref index, ref success);
                }
                else
                {
                    value = _ParseValue(json, ref index, ref success);
                }
                if (!success)
                {
                    return null;
                }
                array.Add(value);
            }
        }

        /// <summary>
        /// Parses the value.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <param name="index">The index.</param>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <returns>
        /// object value
        /// </returns>
        private object _ParseValue(char[] json, ref int index, ref bool success)
        {
            // Collects the chars of a bare literal up to the next ',', ']' or '}'; a literal that
            // runs to the end of the input fails.
            var word = new StringBuilder();
            success = false;

            char nextToken;
            while (true)
            {
                nextToken = _LookAhead(json, index);
                if (nextToken == '\0')
                {
                    break;
                }
                if (nextToken == ',' || nextToken == ']' || nextToken == '}')
                {
                    success = true;
                    break;
                }
                word.Append(nextToken);
                _NextToken(json, ref index);
            }
            if (!success)
            {
                return null;
            }
            bool boolValue;
            // Boolean.TryParse ignores case, so True and FALSE are accepted as well as true and
            // false.
            if (Boolean.TryParse(word.ToString(), out boolValue))
            {
                return boolValue;
            }
            double number;
            if (Double.TryParse(word.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                // Whole numbers become long and others double. Example: 2.5 - 2 = 0.5, so 2.5
                // stays a double; 1e3 parses to 1000.0 and becomes the long 1000.
                if (number - (long)number != 0)
                {
                    return Convert.ToDouble(number, CultureInfo.InvariantCulture.NumberFormat);
                }
                return Convert.ToInt64(number);
            }
            // The literal null succeeds with a null value; any other word, such as an unquoted
            // name, fails.
            if (0 == String.Compare(word.ToString(), "null", StringComparison.Ordinal))
            {
                return null;
            }

            success = false;
            return null;
        }

        /// <summary>
        /// Looks the ahead.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private char _LookAhead(char[] json, int index)
        {
            // '\0' past the end is the end-of-input signal that every loop checks.
            if (index >= json.Length)
            {
                return '\0';
            }
            return json[index];
        }

        /// <summary>
        /// Nexts the token.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private char _NextToken(char[] json, ref int index)
        {
            // Pre-increments, so index moves first and the char at the new position is returned.
            return _LookAhead(json, ++index);
        }

        #endregion
    }
}
