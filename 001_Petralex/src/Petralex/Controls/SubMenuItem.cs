/*
 * Bundles a sub-menu entry's text, its select and deselect handlers, the owning toggler, a view
 * border and a bound element in public fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Petralex.Controls
{
    public class SubMenuItem
    {
        public String Text;
        public RoutedEventHandler Selected;
        public RoutedEventHandler DeSelected;
        public MenuToggler Owner;
        public Border View;
        public System.Windows.UIElement Binder;

        public SubMenuItem(String txt, RoutedEventHandler sel, RoutedEventHandler desel, MenuToggler own, Border view, UIElement elem)
        {
            Text = txt;
            Selected = sel;
            DeSelected = desel;
            Owner = own;
            View = view;
            Binder = elem;
        }

        /// <summary>
        /// Shorter form that sets only the text and the bound element, leaving the handlers, owner
        /// and view null.
        /// </summary>
        public SubMenuItem(String txt, UIElement Content)
        {
            Text = txt;
            Binder = Content;
        }
    }
}
