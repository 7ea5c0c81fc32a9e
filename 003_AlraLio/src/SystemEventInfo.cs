using System.Windows;

namespace AlraLio
{
    /// <summary>
    /// A control event on its way to the logger, with what its screenshot is taken from.
    /// </summary>
    internal sealed class SystemEventInfo
    {
        public FrameworkElement SourceControl { get; set; }

        public FrameworkElement ControlAncestor { get; set; }

        public Window ParentWindow { get; set; }

        /// <summary>
        /// The item inside the control (a selected item's container); captured on its own when set.
        /// </summary>
        public UIElement InnerElement { get; set; }

        public AlraLioCore.WebEvent.WebEvent WebEvent { get; set; }

        /// <summary>
        /// True when the screenshot path has what it reads: the control, its window and the event.
        /// </summary>
        public bool Validate()
        {
            return SourceControl != null && ParentWindow != null && WebEvent != null;
        }
    }
}
