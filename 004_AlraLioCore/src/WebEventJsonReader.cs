/*
 * Rebuilds a WebEvent from one serialized JSON object. ReadEvent parses the text through the
 * injected JSonParser and checks the required keys. It then builds the optional sender and passes
 * everything to WebEvent.Create, while _ReadAdditionalInfo fills the nested info, screenshot and
 * event blocks. Parse and cast errors produce a null result, and missing numeric keys read as
 * zero. JSonParser must be set before the first call.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;
using AlraLioCore.Helpers;
using AlraLioCore.WebEvent;

namespace AlraLioCore
{
    /// <summary>
    /// Reads back one event as ChunkSerializer.SerializeEvent wrote it (the same keys).
    /// </summary>
    internal sealed class WebEventJsonReader : IWebEventJsonReader
    {
        public IJsonParser JSonParser { get; set; }

        /// <summary>
        /// Returns null for text that is not such an event.
        /// </summary>
        public WebEvent.WebEvent ReadEvent(string jsonString)
        {
            try
            {
                JSonParser.ParseString(jsonString);
                Hashtable json = JSonParser.JsonObjectsCollection;
                // The as cast gives null both when the key is missing and when it holds something
                // other than an object, so either case returns null below.
                var infoJson = json["eventAdditionalInfo"] as Hashtable;
                if (json["id"] == null || json["eventTime"] == null || infoJson == null)
                {
                    return null;
                }

                WebEventSender sender = null;
                var senderJson = json["sender"] as Hashtable;
                if (senderJson != null)
                {
                    // The sender strings are cast directly. A missing key becomes a null string,
                    // while a number under one of these keys throws InvalidCastException and the
                    // whole event reads as null.
                    sender = new WebEventSender((string)senderJson["eventName"], (string)senderJson["sourceName"],
                        (string)senderJson["windowTitle"])
                    {
                        Id = (string)senderJson["id"],
                        HandlerType = (string)senderJson["handlerType"],
                        OwnerType = (string)senderJson["ownerType"]
                    };
                }

                // uniqueEvent counts only when it is a JSON boolean true. eventTime goes through
                // _Double, so a whole-number time that the parser returns as long is widened.
                return WebEvent.WebEvent.Create((string)json["id"], (string)json["previousEventId"],
                    json["uniqueEvent"] is bool && (bool)json["uniqueEvent"], _Double(json["eventTime"]),
                    _ReadAdditionalInfo(infoJson), sender);
            }
            catch (SerializationException)
            {
                return null;
            }
            catch (InvalidCastException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private static WebEventAdditionalInfo _ReadAdditionalInfo(Hashtable json)
        {
            var info = new WebEventAdditionalInfo((string)json["eventName"])
            {
                AppUptime = _Long(json["appUptime"]),
                EventsPerUptimeTime = (uint)_Long(json["eventsPerUptimeTime"]),
                AppActiveTime = _Long(json["appActiveTime"]),
                SessionTime = _Long(json["sessionTime"]),
                NewProductVersion = (string)json["newProductVersion"],
                OldProductVersion = (string)json["oldProductVersion"],
                NewProductBuildNumber = (string)json["newProductBuildNumber"],
                OldProductBuildNumber = (string)json["oldProductBuildNumber"],
                State = (int)_Long(json["state"]),
                ClickedColumn = (int)_Long(json["clickedColumn"]),
                ClickedRow = (int)_Long(json["clickedRow"]),
                SelectedPath = (string)json["selectedPath"]
            };

            var screenshot = json["screenshot"] as Hashtable;
            if (screenshot != null)
            {
                // Cast directly rather than with as, so a cutOutCords value that is not an object
                // throws InvalidCastException and the event reads as null.
                var cords = (Hashtable)screenshot["cutOutCords"];
                // Only the file name and the four corners are read back from the JSON; the last
                // argument is passed as null.
                info.Screenshot = new WebEventsScreenShot((string)screenshot["screenshotFileName"],
                    (int)_Long(cords["minX"]), (int)_Long(cords["minY"]), (int)_Long(cords["maxX"]), (int)_Long(cords["maxY"]), null);
            }

            var eventJson = json["event"] as Hashtable;
            if (eventJson != null)
            {
                info.Event = new WebEventAdditionalEventInfo
                {
                    ModifierFlags = (int)_Long(eventJson["modifierFlags"]),
                    Type = (int)_Long(eventJson["type"]),
                    TextLength = (int)_Long(eventJson["textLength"])
                };
                // Range, location and window size are each optional and stay unset when their key
                // is missing or does not hold an object.
                var range = eventJson["range"] as Hashtable;
                if (range != null)
                {
                    info.Event.Range = new WebEventRangeControlInfo
                    {
                        Min = _Double(range["min"]),
                        Max = _Double(range["max"]),
                        Pos = _Double(range["pos"])
                    };
                }
                var location = eventJson["location"] as Hashtable;
                if (location != null)
                {
                    info.Event.Location = new WebEventMouseLocation { X = (int)_Long(location["x"]), Y = (int)_Long(location["y"]) };
                }
                var windowSize = eventJson["windowSize"] as Hashtable;
                if (windowSize != null)
                {
                    info.Event.WindowSize = new WebEventWindowSize { Height = (int)_Long(windowSize["height"]), Width = (int)_Long(windowSize["width"]) };
                }
            }

            return info;
        }

        /// <summary>
        /// The parser gives whole numbers as long and others as double; a missing key reads as 0.
        /// </summary>
        private static long _Long(object value)
        {
            // Example: 42 parsed as a long returns 42, 3.7 parsed as a double rounds to 4 through
            // Convert, and the string "12" is parsed with the invariant culture.
            return value == null ? 0 : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        private static double _Double(object value)
        {
            // A long such as 5 widens to 5.0, and null gives 0, so a missing range bound reads as
            // 0.
            return value == null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
