/*
 * Event handlers for window templates that find the Window owning a templated element and then
 * drag, minimise or close it, with helpers in Addit for reaching that Window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace Petralex.Dictionaries
{
    internal static class Addit
    {
        /// <summary>
        /// The walk starts at the parent, not the element itself, and runs the action on the first
        /// Window up the visual tree; if none is found, nothing runs.
        /// </summary>
        public static void ForWindowFromChild(object childDependencyObject, Action<Window> action)
        {
            DependencyObject element = childDependencyObject as DependencyObject;
            while (element != null)
            {
                element = VisualTreeHelper.GetParent(element);
                if (element is Window)
                {
                    action(element as Window);
                    return;
                }
            }
        }

        /// <summary>
        /// Reaches a Window only when the sender sits directly in that Window's template, and
        /// otherwise nothing runs. A sender that is not a FrameworkElement makes the cast throw.
        /// </summary>
        public static void ForWindowFromTemplate(object templateFrameworkElement, Action<Window> action)
        {
            Window window = ((FrameworkElement)templateFrameworkElement).TemplatedParent as Window;
            if (window != null)
            {
                action(window);
            }
        }

        public static IntPtr GetWindowHandle(Window window)
        {
            WindowInteropHelper helper = new WindowInteropHelper(window);
            return helper.Handle;
        }
    }

    public partial class PAWindow
    {
        public PAWindow()
        {
        }

        private void TitleBarMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, and the single-click check keeps a
            // double-click from starting a drag.
            if (e.ClickCount == 1 && e.LeftButton == MouseButtonState.Pressed)
            {
                Addit.ForWindowFromTemplate(sender, w => w.DragMove());
            }
        }

        private void CloseBtnClick(object Sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Takes EventArgs, so the same method serves both a button Click and an image MouseUp.
        /// </summary>
        private void MinimizeBtnClick(object sender, EventArgs e)
        {
            Addit.ForWindowFromTemplate(sender, w => w.WindowState = WindowState.Minimized);
        }
    }

    public class PADialogBox
    {
        public PADialogBox()
        {
        }

        private void TitleBarMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1 && e.LeftButton == MouseButtonState.Pressed)
            {
                Addit.ForWindowFromTemplate(sender, w => w.DragMove());
            }
        }

        private void CloseBtnClick(object Sender, RoutedEventArgs e)
        {
            Addit.ForWindowFromTemplate(Sender, w => w.Close());
        }

        private void MinimizeBtnClick(object sender, EventArgs e)
        {
            Addit.ForWindowFromTemplate(sender, w => w.WindowState = WindowState.Minimized);
        }
    }
}
