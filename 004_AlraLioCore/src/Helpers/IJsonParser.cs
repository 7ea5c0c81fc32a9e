/*
 * Declares an internal JSON parser that parses a string and then exposes the parsed objects as a
 * Hashtable.
 */
using System.Collections;

namespace AlraLioCore.Helpers
{
    /// <summary>
    /// Interface IJsonParser
    /// </summary>
    internal interface IJsonParser
    {
        #region Properties

        Hashtable JsonObjectsCollection { get; }

        #endregion

        #region Methods

        void ParseString(string json);

        #endregion
    }
}
