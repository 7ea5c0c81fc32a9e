/*
 * Attaches an AnalyticsIdData object to any DependencyObject through one registered attached
 * property. The static getter and setter are how other code reads and stores an element's
 * identity. An element that was never set yields null.
 */
using System.Windows;

namespace AlraLio
{
    /// <summary>
    /// Класс, определяющий связанные свойства, используемые в слежении событий на UI
    /// </summary>
    public class AnalyticsControlId
    {
        #region Public methods

        public static AnalyticsIdData GetAlraLioControlId(DependencyObject d)
        {
            return (AnalyticsIdData)d.GetValue(AlraLioControlIdProperty);
        }

        public static void SetAlraLioControlId(DependencyObject d, AnalyticsIdData value)
        {
            d.SetValue(AlraLioControlIdProperty, value);
        }


        public static readonly DependencyProperty AlraLioControlIdProperty =
            DependencyProperty.RegisterAttached
            (
                "AlraLioControlId",
                typeof(AnalyticsIdData),
                typeof(UIElement)
            );

        #endregion
    }
}
