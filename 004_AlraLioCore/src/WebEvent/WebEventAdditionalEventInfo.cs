/*
 * Holds input-event details attached to an event's additional info: modifier flags, a type code, a
 * text length, and optional range, mouse-location and window-size objects. Equals compares the
 * three ints directly and each nested object through its own Equals.
 */
using System;

namespace AlraLioCore.WebEvent
{
    /// <summary>
    /// Class WebEventAdditionalEventInfo
    /// </summary>
    public sealed class WebEventAdditionalEventInfo
    {
        #region Properties

        public int ModifierFlags { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// Optional, like Location and WindowSize.
        /// </summary>
        public WebEventRangeControlInfo Range { get; set; }

        public WebEventMouseLocation Location { get; set; }

        public WebEventWindowSize WindowSize { get; set; }

        public int TextLength { get; set; }

        #endregion

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (GetType() != obj.GetType())
                return false;

            var e = (WebEventAdditionalEventInfo)obj;

            // If both sides are null this block is skipped; if only one side is null, Equals
            // returns false; if both are set, the result comes from Range.Equals. Location and
            // WindowSize below follow the same rule.
            if (Range != null || e.Range != null)
            {
                if (Range == null || !Range.Equals(e.Range))
                    return false;
            }

            if (Location != null || e.Location != null)
            {
                if (Location == null || !Location.Equals(e.Location))
                    return false;
            }

            if (WindowSize != null || e.WindowSize != null)
            {
                if (WindowSize == null || !WindowSize.Equals(e.WindowSize))
                    return false;
            }

            return
                ModifierFlags == e.ModifierFlags &&
                Type == e.Type &&
                TextLength == e.TextLength;
        }
    }
}
