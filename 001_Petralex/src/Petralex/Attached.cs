/*
 * Defines attached properties that let any WPF element carry a slider caption, an icon image, and
 * the icon's width and height. Each property is registered once on this class. Each is paired with
 * static Get and Set accessors that XAML and code use to read and write the value on a given
 * element.
 */
using System.Windows;
using System.Windows.Media;

namespace Petralex
{
    public class Attached
    {
        /// <summary>
        /// Defaults to an empty string. An element that never set a caption therefore reads back ""
        /// rather than null.
        /// </summary>
        public static readonly DependencyProperty SliderTextProperty =
            DependencyProperty.RegisterAttached("SliderText",
            typeof(string),
            typeof(Attached),
            new PropertyMetadata("")
            );

        public static string GetSliderText(DependencyObject obj)
        {
            return (string)obj.GetValue(SliderTextProperty);
        }

        public static void SetSliderText(DependencyObject obj, string text)
        {
            obj.SetValue(SliderTextProperty, text);
        }

        /// <summary>
        /// Registered with no default value, so an element without an icon reads back null.
        /// </summary>
        public static readonly DependencyProperty SliderIconProperty =
                            DependencyProperty.RegisterAttached("SliderIcon", typeof(ImageSource), typeof(Attached), new PropertyMetadata());

        public static ImageSource GetSliderIcon(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(SliderIconProperty);
        }

        public static void SetSliderIcon(DependencyObject obj, ImageSource text)
        {
            obj.SetValue(SliderIconProperty, text);
        }

        /// <summary>
        /// NaN is the default and marks an unset width. WPF's Width and Height treat NaN as
        /// automatic sizing.
        /// </summary>
        public static readonly DependencyProperty SliderIconWidthProperty =
                    DependencyProperty.RegisterAttached("SliderIconWidth", typeof(double), typeof(Attached), new PropertyMetadata(double.NaN));

        public static double GetSliderIconWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(SliderIconWidthProperty);
        }

        public static void SetSliderIconWidth(DependencyObject obj, double width)
        {
            obj.SetValue(SliderIconWidthProperty, width);
        }

        /// <summary>
        /// Uses the same NaN default as the width.
        /// </summary>
        public static readonly DependencyProperty SliderIconHeightProperty =
                    DependencyProperty.RegisterAttached("SliderIconHeight", typeof(double), typeof(Attached), new PropertyMetadata(double.NaN));

        public static double GetSliderIconHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(SliderIconHeightProperty);
        }

        public static void SetSliderIconHeight(DependencyObject obj, double height)
        {
            obj.SetValue(SliderIconHeightProperty, height);
        }
    }
}
