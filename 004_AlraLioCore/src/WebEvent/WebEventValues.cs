/*
 * Small value types attached to a web event: a screenshot cut-out rectangle and three records
 * (range, mouse location, window size) that compare by their fields. Each record overrides Equals
 * and GetHashCode together, so equal instances produce equal hash codes.
 */
namespace AlraLioCore.WebEvent
{
    /// <summary>
    /// The part of a screenshot that shows the event's control.
    /// </summary>
    public sealed class CutOutCords
    {
        public int MinX { get; private set; }
        public int MinY { get; private set; }
        public int MaxX { get; private set; }
        public int MaxY { get; private set; }

        /// <summary>
        /// The corners are stored as given; nothing checks that MinX is at most MaxX.
        /// </summary>
        public CutOutCords(int minX, int minY, int maxX, int maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }
    }

    /// <summary>
    /// Range and position of a range control; compared by value.
    /// </summary>
    public sealed class WebEventRangeControlInfo
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public double Pos { get; set; }

        public override bool Equals(object obj)
        {
            var e = obj as WebEventRangeControlInfo;
            // Returns false for null or for any other type, because the as cast yields null.
            return e != null && Min == e.Min && Max == e.Max && Pos == e.Pos;
        }

        public override int GetHashCode()
        {
            // XOR of the field hashes gives equal objects equal codes; objects whose values are
            // swapped between fields may also share a code, and Equals then tells them apart.
            return Min.GetHashCode() ^ Max.GetHashCode() ^ Pos.GetHashCode();
        }
    }

    public sealed class WebEventMouseLocation
    {
        public int X { get; set; }
        public int Y { get; set; }

        public override bool Equals(object obj)
        {
            var e = obj as WebEventMouseLocation;
            return e != null && X == e.X && Y == e.Y;
        }

        public override int GetHashCode()
        {
            // Example: X 3, Y 5 gives 3 ^ 5 = 6, and X 5, Y 3 gives 6 as well.
            return X ^ Y;
        }
    }

    public sealed class WebEventWindowSize
    {
        public int Height { get; set; }
        public int Width { get; set; }

        public override bool Equals(object obj)
        {
            var e = obj as WebEventWindowSize;
            return e != null && Height == e.Height && Width == e.Width;
        }

        public override int GetHashCode()
        {
            return Height ^ Width;
        }
    }
}
