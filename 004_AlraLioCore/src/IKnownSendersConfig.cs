/*
 * Declares the configuration whose EventsIds set makes WebEvent drop the sender of any listed
 * event Id.
 */
using System.Collections.Generic;
using AlraLioCore.Helpers;

namespace AlraLioCore
{
    /// <summary>
    /// Interface IKnownSendersConfig
    /// </summary>
    public interface IKnownSendersConfig
    {
        IHttpWebHelper HttpWebHelper { get; set; }

        HashSet<string> EventsIds { get; }

        void InitializeEventsIds();
    }
}
