using System;
using System.Globalization;
using System.IO;

namespace AlraLioCore.Helpers
{
    /// <summary>
    /// Supports serialization of objects that are named with string. If class object will write into json format.
    /// </summary>
    public sealed class JsonSerializer : IDisposable
    {
        #region Fields

        /// <summary>
        /// Stream object for writing json data in.
        /// </summary>
        private StreamWriter _streamWriter;

        /// <summary>
        /// Serrialization obj has start.
        /// </summary>
        private bool _objectStart;

        /// <summary>
        /// Array has started.
        /// </summary>
        private bool _arrayStart;

        /// <summary>
        /// Collection contain array.
        /// </summary>
        private bool _writeArray;

        /// <summary>
        /// Number of arrays open, so an inner array's end leaves the outer one open.
        /// </summary>
        private int _arrayDepth;

        /// <summary>
        /// Avoide duplication comma
        /// </summary>
        private bool _isNamed;

        #endregion

        /// <summary>
        /// Default class construcotr.
        /// </summary>
        public JsonSerializer(StreamWriter stream)
        {
            // The writer is owned here and disposed by Dispose. AutoFlush makes every write reach
            // the underlying stream immediately.
            _streamWriter = stream;
            _streamWriter.AutoFlush = true;
        }

        #region Public members

        /// <summary>
        /// Сохраняет начало объекта.
        /// </summary>
        public void WriteStartObject()
        {
            // A new object needs the same comma as an array element or a named value.
            _WriteCommaBeforeValue();
            _objectStart = true;
            _streamWriter.Write('{');
        }

        /// <summary>
        /// Сохраняет конец объекта.
        /// </summary>
        public void WriteEndObject()
        {
            // Only clears the flag, so the next property in an enclosing object gets a leading
            // comma.
            _objectStart = false;
            _streamWriter.Write('}');
        }

        /// <summary>
        /// Сохраняет начало массива.
        /// </summary>
        public void WriteStartArray()
        {
            _WriteCommaBeforeValue();
            _arrayStart = true;
            _writeArray = true;
            _arrayDepth++;
            _streamWriter.Write('[');
        }

        /// <summary>
        /// Сохраняет конец массива.
        /// </summary>
        public void WriteEndArray()
        {
            _arrayStart = false;
            // _writeArray stays true while any array is open. In [[1],2], depth is 1 after the
            // inner ']', so 2 still gets its comma.
            _writeArray = --_arrayDepth > 0;
            _streamWriter.Write(']');
        }

        /// <summary>
        /// Сохраняет значение параметра с именем name.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        public void WritePropertyName(string name)
        {
            _InternalWritePropertyName(name);
            // Marks that a name was written, so the next object, array or null that follows the
            // colon gets no comma.
            _isNamed = true;
        }

        /// <summary>
        /// Сохраняет поле с именем name и значением value.
        /// </summary>
        /// <param name="name">Имя поля.</param>
        /// <param name="value">Значение поля.</param>
        public void WriteProperty(string name, string value)
        {
            // The value is written right after the colon, so _isNamed is not needed here.
            _InternalWritePropertyName(name);
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет поле с именем name и значением value.
        /// </summary>
        /// <param name="name">Имя поля.</param>
        /// <param name="value">Значение поля.</param>
        public void WriteProperty(string name, long value)
        {
            _InternalWritePropertyName(name);
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет поле с именем name и значением value.
        /// </summary>
        /// <param name="name">Имя поля.</param>
        /// <param name="value">Значение поля.</param>
        public void WriteProperty(string name, int value)
        {
            _InternalWritePropertyName(name);
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет поле с именем name и значением value.
        /// </summary>
        /// <param name="name">Имя поля.</param>
        /// <param name="value">Значение поля.</param>
        public void WriteProperty(string name, double value)
        {
            _InternalWritePropertyName(name);
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет поле с именем name и значением value.
        /// </summary>
        /// <param name="name">Имя поля.</param>
        /// <param name="value">Значение поля.</param>
        public void WriteProperty(string name, bool value)
        {
            _InternalWritePropertyName(name);
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет значение массива.
        /// </summary>
        /// <param name="value">Значение поля.</param>
        public void WriteArrayValue(string value)
        {
            _WriteCommaBeforeValue();
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет значение массива.
        /// </summary>
        /// <param name="value">Значение поля.</param>
        public void WriteArrayValue(long value)
        {
            _WriteCommaBeforeValue();
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет значение массива.
        /// </summary>
        /// <param name="value">Значение поля.</param>
        public void WriteArrayValue(int value)
        {
            _WriteCommaBeforeValue();
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет значение массива.
        /// </summary>
        /// <param name="value">Значение поля.</param>
        public void WriteArrayValue(double value)
        {
            _WriteCommaBeforeValue();
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет значение массива.
        /// </summary>
        /// <param name="value">Значение поля.</param>
        public void WriteArrayValue(bool value)
        {
            _WriteCommaBeforeValue();
            _InternalWriteValue(value);
        }

        /// <summary>
        /// Сохраняет значение в виде строки "null."
        /// </summary>
        public void WriteNullValue()
        {
            _WriteCommaBeforeValue();
            _streamWriter.Write("{0}", "null");
        }

        /// <summary>
        /// Сохраняет имя принятого свойства.
        /// </summary>
        /// <param name="name">Имя свойства.</param>
        public void _InternalWritePropertyName(string name)
        {
            _WriteCommaBeforeProperty();
            var sb = new System.Text.StringBuilder();
            // A null name escapes to null, which the format writes as empty, giving "":.
            sb.AppendFormat("\"{0}\"{1}", _Escape(name), ':');
            _streamWriter.Write(sb.ToString());
        }

        /// <summary>
        /// Сохраняет значение принятого свойства в формате Json.
        /// </summary>
        /// <param name="value">Значение свойства.</param>
        private void _InternalWriteValue(string value)
        {
            // A null value is written as an empty string "", not as null.
            _streamWriter.Write("\"{0}\"", _Escape(value));
        }

        /// <summary>
        /// Escapes quotes, backslashes and control characters of a JSON string.
        /// </summary>
        private static string _Escape(string value)
        {
            if (value == null)
            {
                return null;
            }

            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '"' || c == '\\')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Сохраняет значение принятого свойства в формате Json.
        /// </summary>
        /// <param name="value">Значение свойства.</param>
        private void _InternalWriteValue(long value)
        {
            _streamWriter.Write("{0}", value);
        }

        /// <summary>
        /// Сохраняет значение принятого свойства в формате Json.
        /// </summary>
        /// <param name="value">Значение свойства.</param>
        private void _InternalWriteValue(int value)
        {
            _streamWriter.Write("{0}", value);
        }

        /// <summary>
        /// Сохраняет значение принятого свойства в формате Json.
        /// </summary>
        /// <param name="value">Значение свойства.</param>
        private void _InternalWriteValue(double value)
        {
            // "R" round-trips the double exactly, and the invariant culture keeps '.' as the
            // decimal separator.
            _streamWriter.Write("{0}", value.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Сохраняет значение принятого свойства в формате Json.
        /// </summary>
        /// <param name="value">Значение свойства.</param>
        private void _InternalWriteValue(bool value)
        {
            // JSON needs lower-case true/false, while bool.ToString gives "True"/"False".
            _streamWriter.Write("{0}", value.ToString().ToLower());
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // A second call does nothing.
            if (_streamWriter != null)
            {
                _streamWriter.Dispose();
                _streamWriter = null;
            }
        }

        /// <summary>
        /// Write Comma In Json if need befor Property
        /// </summary>
        private void _WriteCommaBeforeProperty()
        {
            // The first property after '{' gets no comma; every later one does.
            if (_objectStart)
            {
                _objectStart = false;
            }
            else
            {
                _streamWriter.Write(',');
            }
        }

        /// <summary>
        /// Write Comma In Json if need befor Value
        /// </summary>
        private void _WriteCommaBeforeValue()
        {
            // Check order matters: the first item after '[' gets no comma, and neither does a
            // value that follows a name. Any other value inside an open array gets a comma, and
            // outside arrays nothing is written.
            if (_arrayStart)
            {
                _arrayStart = false;
            }
            else if (_isNamed)
            {
                _isNamed = false;
            }
            else if (_writeArray)
            {
                _streamWriter.Write(',');
            }
        }

        #endregion
    }
}
