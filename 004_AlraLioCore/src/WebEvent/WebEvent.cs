/*
 * Represents one recorded analytics event with a time, a string Id, an optional previous-event
 * link, a uniqueness flag, an optional sender and a required additional-info object. The public
 * Create(info, sender) path stamps the current time and derives the Id from an event-name hash
 * plus the sender Id. It drops the sender when the static KnownSendersConfig lists that Id, and
 * marks the first event per Id as unique through a shared static set. The other Create overload
 * stores every value as given. Equality compares all fields, and hashing uses only the Id.
 */
using System;
using System.Collections.Generic;
using AlraLioCore.Helpers;

namespace AlraLioCore.WebEvent
{
    /// <summary>
    /// Class WebEvent
    /// </summary>
    public sealed class WebEvent
    {
        #region Properties

        /// <summary>
        /// Set at construction and changed afterwards only by ShiftEventTime and SetEventTime.
        /// </summary>
        public double EventTime { get; private set; }

        /// <summary>
        /// Adds the offset to EventTime unchanged, and a negative offset moves the event earlier;
        /// for example, 1000.0 shifted by -250 becomes 750.0.
        /// </summary>
        public void ShiftEventTime(long offsetMilliseconds)
        {
            EventTime += offsetMilliseconds;
        }

        /// <summary>
        /// Computed by _CalculateId on the Create(info, sender) path, or supplied verbatim by the
        /// explicit-value Create overload.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Create(info, sender) leaves this unset; only the explicit-value overload or a later
        /// assignment fills it.
        /// </summary>
        public string PreviousEventId { get; set; }

        /// <summary>
        /// True for the first event built with a given Id through Create(info, sender). The
        /// explicit-value overload takes the flag from the caller, and SetEventUniqueness can
        /// overwrite it.
        /// </summary>
        private bool _uniqueEvent;
        public bool UniqueEvent => _uniqueEvent;

        /// <summary>
        /// Sender is not set if the event Id is in KnownSendersConfig.EventsIds
        /// </summary>
        public static IKnownSendersConfig KnownSendersConfig { get; set; }

        /// <summary>
        /// May be null: the first constructor leaves it unset for known ids, and the second
        /// constructor accepts a null sender.
        /// </summary>
        public WebEventSender Sender { get; set; }

        /// <summary>
        /// Never null after construction, because both constructors reject a null info.
        /// </summary>
        private readonly WebEventAdditionalInfo _eventAdditionalInfo;
        public WebEventAdditionalInfo AdditionalInfo => _eventAdditionalInfo;

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="WebEvent"/> class.
        /// </summary>
        /// <param name="eventTime">The event time.</param>
        /// <param name="info">The information.</param>
        /// <param name="sender">The sender.</param>
        /// <exception cref="System.ArgumentNullException">
        /// sender
        /// or
        /// info
        /// </exception>
        private WebEvent(double eventTime, WebEventAdditionalInfo info, WebEventSender sender)
        {
            // The sender is required even when it is dropped later, because the Id is always built
            // from its Id and, when the info has no name, from its EventName.
            if (sender == null) throw new ArgumentNullException("sender");
            if (info == null) throw new ArgumentNullException("info");

            EventTime = eventTime;
            // This must be assigned before the Id is computed, since _CalculateId reads EventName
            // through this field.
            _eventAdditionalInfo = info;
            Id = _CalculateId(sender);

            // With no config installed every sender is kept. Otherwise a sender whose event Id
            // appears in EventsIds is left null, so the event carries only its Id.
            if (KnownSendersConfig == null || !KnownSendersConfig.EventsIds.Contains(Id))
                Sender = sender;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebEvent"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="previousId"></param>
        /// <param name="unique"></param>
        /// <param name="eventTime">The event time.</param>
        /// <param name="info">The information.</param>
        /// <param name="sender">The sender.</param>
        /// <exception cref="System.ArgumentNullException">
        /// info
        /// </exception>
        private WebEvent(string id, string previousId, bool unique, double eventTime, WebEventAdditionalInfo info, WebEventSender sender)
        {
            // Only info is checked here. Id, previous id, uniqueness and a possibly null sender
            // are stored as given, with no hashing, no KnownSendersConfig lookup and no uniqueIds
            // update.
            if (info == null) throw new ArgumentNullException("info");

            EventTime = eventTime;
            _eventAdditionalInfo = info;
            Sender = sender;
            Id = id;
            PreviousEventId = previousId;
            _uniqueEvent = unique;
        }

        /// <summary>
        /// Replaces the time outright, whereas ShiftEventTime adds to it.
        /// </summary>
        internal void SetEventTime(double time)
        {
            EventTime = time;
        }

        /// <summary>
        /// Static and shared by every Create(info, sender) call. Ids are only ever added to this
        /// set, never removed.
        /// </summary>
        private static readonly HashSet<string> uniqueIds=new HashSet<string>();
        internal void SetEventUniqueness(bool unique)
        {
            _uniqueEvent = unique;
        }
        /// <summary>
        /// Creates an event
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="sender">The sender.</param>
        public static WebEvent Create(WebEventAdditionalInfo info, WebEventSender sender)
        {
            var e = new WebEvent(ConstantValuesProvider.CurrentTime, info, sender);
            // For example, with two events whose Id is "2A7B", the first finds the set without
            // that Id, is flagged unique and adds it; the second finds it and keeps UniqueEvent
            // false.
            if(!uniqueIds.Contains(e.Id))
            {
                e._uniqueEvent = true;
                uniqueIds.Add(e.Id);
            }
            return e;
        }
        /// <summary>
        /// Bypasses uniqueIds, so uniqueness is exactly the flag passed in.
        /// </summary>
        public static WebEvent Create(string id, string previousId, bool unique, double eventTime, WebEventAdditionalInfo info, WebEventSender sender)
        {
            return new WebEvent(id, previousId, unique, eventTime, info, sender);
        }

        private string _CalculateId(WebEventSender eventSender)
        {
            // Hashes AdditionalInfo.EventName when it is non-empty, otherwise the sender's
            // EventName. The hash is written as uppercase hex without padding and the sender Id is
            // appended, so a hash of 0x2A and a sender Id of "7B" give "2A7B".
            return (!string.IsNullOrEmpty(_eventAdditionalInfo.EventName) ? HashHelper.GetHashCode32(_eventAdditionalInfo.EventName) : HashHelper.GetHashCode32(eventSender.EventName)).ToString("X") + eventSender.Id;
        }

        #region Operator Overload

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (GetType() != obj.GetType())
                return false;

            var e = (WebEvent)obj;

            // Senders are compared only when at least one side has one, so two events whose
            // senders were both dropped still match here.
            if (Sender != null || e.Sender != null)
            {
                if (Sender == null || !Sender.Equals(e.Sender))
                    return false;
            }

            // For constructed events this always defers to WebEventAdditionalInfo.Equals, because
            // AdditionalInfo is never null.
            if (AdditionalInfo != null || e.AdditionalInfo != null)
            {
                if (AdditionalInfo == null || !AdditionalInfo.Equals(e.AdditionalInfo))
                    return false;
            }

            // EventTime uses exact double equality. The ordinal string comparisons count two nulls
            // as equal and null versus empty as different.
            return
                EventTime == e.EventTime &&
                string.Compare(Id, e.Id, StringComparison.Ordinal) == 0 &&
                string.Compare(PreviousEventId, e.PreviousEventId, StringComparison.Ordinal) == 0 &&
                UniqueEvent == e.UniqueEvent;
        }

        /// <summary>
        /// Uses only the Id, which stays consistent with Equals because equal events must have
        /// ordinally equal Ids.
        /// </summary>
        public override int GetHashCode()
        {
            return HashHelper.GetHashCode32(Id);
        }

        #endregion
    }
}
