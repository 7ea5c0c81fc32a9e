/*
 * Identifies where an event came from: an event name, a source name, an optional window title and
 * a hex Id, plus handler and owner type strings that callers set afterwards. The constructor
 * requires non-empty event and source names. It derives the Id from a supplied control hash or,
 * failing that, from a hash of the source name. Equality compares all six strings ordinally, and
 * hashing uses only the Id.
 */
using System;
using AlraLioCore.Helpers;

namespace AlraLioCore.WebEvent
{
    /// <summary>
    /// Class WebEventSender
    /// </summary>
    public sealed class WebEventSender
    {
        /// <summary>
        /// Every property has a public setter, so Id or any name can change after construction and
        /// alter what Equals and GetHashCode return.
        /// </summary>
        public string Id { get; set; }
        public string EventName { get; set; }
        public string SourceName { get; set; }
        public string WindowTitle { get; set; }
        public string HandlerType { get; set; }
        public string OwnerType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebEventSender"/> class.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="sourceName">Name of the source.</param>
        /// <param name="windowTitle"></param>
        /// <param name="controlIdHash"></param>
        public WebEventSender(string eventName, string sourceName, string windowTitle = null, int? controlIdHash = null)
        {
            // The messages differ: an empty source name reports the event name to help locate the
            // caller.
            if (string.IsNullOrEmpty(eventName)) throw new ArgumentException("Event can't be unnamed");
            if (string.IsNullOrEmpty(sourceName)) throw new ArgumentException("Source name can't be null or empty, eventName: " + eventName);

            EventName = eventName;
            SourceName = sourceName;
            WindowTitle = windowTitle;
            // A supplied control hash of 255 gives "FF". Without one, the source name's 32-bit
            // hash is formatted as hex the same way, so senders with equal source names and no
            // control hash share an Id.
            Id = controlIdHash != null ? string.Format(@"{0:X}", controlIdHash) : HashHelper.GetHashCode32(sourceName).ToString("X");
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (GetType() != obj.GetType())
                return false;

            var e = (WebEventSender)obj;
            // Ordinal comparisons count two nulls as equal, so HandlerType and OwnerType left
            // unset on both sides still match.
            return
                string.Compare(Id, e.Id, StringComparison.Ordinal) == 0 &&
                string.Compare(EventName, e.EventName, StringComparison.Ordinal) == 0 &&
                string.Compare(SourceName, e.SourceName, StringComparison.Ordinal) == 0 &&
                string.Compare(WindowTitle, e.WindowTitle, StringComparison.Ordinal) == 0 &&
                string.Compare(HandlerType, e.HandlerType, StringComparison.Ordinal) == 0 &&
                string.Compare(OwnerType, e.OwnerType, StringComparison.Ordinal) == 0;
        }

        public override int GetHashCode()
        {
            // Uses only the Id, which stays consistent with Equals because equal senders must
            // share an ordinally equal Id.
            return HashHelper.GetHashCode32(Id);
        }
    }
}
