/*
 * Declares a reader that turns one JSON string into a WebEvent using an IJsonParser.
 */
using AlraLioCore.Helpers;

namespace AlraLioCore
{
    internal interface IWebEventJsonReader
    {
        IJsonParser JSonParser { get; set; }

        WebEvent.WebEvent ReadEvent(string jsonString);
    }
}
