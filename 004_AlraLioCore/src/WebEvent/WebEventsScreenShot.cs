using System;
using AlraLioCore.Helpers;

namespace AlraLioCore.WebEvent
{
    /// <summary>
    /// Class WebEventsScreenShot
    /// </summary>
    public sealed class WebEventsScreenShot
    {
        /// <summary>
        /// Gets the name of the screenshot file.
        /// </summary>
        /// <value>The name of the screenshot file.</value>
        public string ScreenshotFileName { get; private set; }

        /// <summary>
        /// Gets the cut out cords.
        /// </summary>
        /// <value>The cut out cords.</value>
        public CutOutCords CutOutCords { get; private set; }

        /// <summary>
        /// Raw image bytes; Equals and GetHashCode ignore them.
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebEventsScreenShot"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="minX">The min X.</param>
        /// <param name="minY">The min Y.</param>
        /// <param name="maxX">The max X.</param>
        /// <param name="maxY">The max Y.</param>
        /// <param name="data"></param>
        public WebEventsScreenShot(string name, int minX, int minY, int maxX, int maxY, byte[] data)
        {
            ScreenshotFileName = name;
            // Coordinates are stored as passed, with no min/max ordering check.
            CutOutCords = new CutOutCords(minX, minY, maxX, maxY);
            Data = data;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (GetType() != obj.GetType())
                return false;

            var e = (WebEventsScreenShot)obj;

            // CutOutCords is set in the only constructor, so it is non-null here.
            return
                string.Compare(ScreenshotFileName, e.ScreenshotFileName, StringComparison.Ordinal) == 0 &&
                CutOutCords.MaxX == e.CutOutCords.MaxX &&
                CutOutCords.MinX == e.CutOutCords.MinX &&
                CutOutCords.MaxY == e.CutOutCords.MaxY &&
                CutOutCords.MinY == e.CutOutCords.MinY;
        }

        public override int GetHashCode()
        {
            // XOR of the coordinates means swapped values give the same hash; this is allowed, as
            // Equals still tells them apart.
            return HashHelper.GetHashCode32(ScreenshotFileName) ^ CutOutCords.MinX ^ CutOutCords.MaxX ^ CutOutCords.MinY ^ CutOutCords.MaxY;
        }
    }
}
