/*
 * A clickable menu entry that, when clicked, moves its Content into the shared View border and
 * keeps the element it replaces in the shared Hidden grid. It can also build a popup submenu of
 * further togglers from its Items. View, Hidden and SettingsPanel are static, so all instances
 * share one display area, and clicks change nothing until View, Hidden and Content are set. A
 * click needs a mouse down and then a mouse up on the same control. Setting IsSelected clears the
 * sibling togglers and those in the popup, then raises the bubbling Selected routed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Petralex.Controls
{
	public partial class MenuToggler : UserControl
	{
		public delegate void SimpleEventHandler(object sender);
		
		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(MenuToggler));
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MenuToggler));
		
		public static readonly RoutedEvent SelectedEvent = EventManager.RegisterRoutedEvent("Selected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuToggler));

		/// <summary>
		/// Shared by all instances: View shows the active content, and Hidden holds the content
		/// that has been swapped out.
		/// </summary>
		public static Border View = null;
		public static Grid Hidden = null;
		/// <summary>
		/// The element shown in View on click. Its column span also becomes View's span.
		/// </summary>
		public UIElement Content;

		private SimpleEventHandler _Clicked;

		public event SimpleEventHandler Clicked
		{
			add { _Clicked += value; }
			remove { _Clicked -= value; }
		}

		/// <summary>
		/// Both helpers switch content without raising Clicked. OnClick never reads the sender, so
		/// ExtClick's null has no effect.
		/// </summary>
		public void ExtClick()
		{
			OnClick(null);
		}

        public void CallClickEvent()
        {
            this.OnClick(this);
        }

		/// <summary>
		/// The span is applied even when Content is already shown, before the early return. Span 1
		/// shows SettingsPanel, span 2 hides it, and any other span leaves it as it is.
		/// </summary>
		protected virtual void OnClick(object sender)
		{
			if (View != null && Hidden != null && Content != null)
			{
                int span = Grid.GetColumnSpan(Content);

                Grid.SetColumnSpan(View, span);

                if (span == 1 && SettingsPanel != null)
                    SettingsPanel.Visibility = Visibility.Visible;
                else if (span == 2 && SettingsPanel != null)
                    SettingsPanel.Visibility = Visibility.Hidden;

                var prevContent = View.Child;

                if (prevContent == Content)
					return;
				
				// Content is removed from Hidden first because a WPF element can have only one
				// parent at a time.
				Hidden.Children.Remove(Content);
				Content.Visibility = Visibility.Visible;
				View.Child = Content;
				View.InvalidateVisual();
				
				// The displaced element is kept in Hidden so a later click can bring it back. The
				// Contains check stops it from being added twice.
				if(!Hidden.Children.Contains(prevContent) && prevContent!=null)
					Hidden.Children.Add(prevContent);
			}
		}
		
		/// <summary>
		/// Assumes the parent is a StackPanel whose children are all MenuTogglers; otherwise the
		/// cast in the foreach throws. Each cleared sibling runs its own deselect logic.
		/// </summary>
		public void OnMTSelected()
		{
			UIElement Prod = (Parent as UIElement);

			foreach (MenuToggler mt in (Prod as StackPanel).Children)
			{
				if (mt != this)
					mt.IsSelected = false;
			}
		}

		/// <summary>
		/// Reading InnerGrid rebuilds or resizes the popup on every call and returns null when
		/// Items is empty. Children[0] of the popup grid is the panel of submenu togglers.
		/// </summary>
		protected void OnMTDeselected()
		{
			if (InnerGrid != null)
			{
				StackPanel RealParent1 = ((InnerGrid.Child as Grid).Children[0] as StackPanel);

				foreach (MenuToggler mt in RealParent1.Children)
				{
					mt.IsSelected = false;
				}
			}
		}
		
		public event RoutedEventHandler Selected
		{
			add { AddHandler(SelectedEvent, value); }
			remove { RemoveHandler(SelectedEvent, value); }
		}
		
		public static System.Windows.Size MeasureTextSize(string text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
		{
			var formattedText = new FormattedText (
				text,
				System.Globalization.CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				new Typeface(fontFamily, fontStyle, fontWeight, fontStretch),
				fontSize,
				Brushes.Black);

			return new System.Windows.Size(formattedText.Width, formattedText.Height);
		}
     
		/// <summary>
		/// Adds the glyph advance widths scaled by fontSize and keeps the tallest advance height.
		/// Example: two glyphs with advances of 0.5 and 0.6 at size 12 measure 13.2 wide. Without
		/// glyph data it falls back to FormattedText.
		/// </summary>
		public static System.Windows.Size MeasureText(string text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
		{			
			var typeface = new Typeface(fontFamily,fontStyle,fontWeight,fontStretch);

			GlyphTypeface glyphTypeface;
			if(!typeface.TryGetGlyphTypeface(out glyphTypeface))
				return MeasureTextSize(text, fontFamily, fontStyle, fontWeight, fontStretch, fontSize);

			double totalWidth = 0;
			double totalHeight = 0;

			for (int n = 0; n < text.Length; n++)
			{
				// A character missing from CharacterToGlyphMap makes the indexer throw, and the
				// empty catch then keeps this fallback index.
				ushort glyphIndex = 525;
				try
				{
					glyphIndex = glyphTypeface.CharacterToGlyphMap[text[n]];
				}
				catch
				{}
				
				var width = glyphTypeface.AdvanceWidths[glyphIndex]*fontSize;
				var height = glyphTypeface.AdvanceHeights[glyphIndex]*fontSize;
				
				if(height>totalHeight)
					totalHeight = height;
				
				totalWidth += width;
			}
			
			return new System.Windows.Size(totalWidth, totalHeight);
		}
		
        /// <summary>
        /// Each read recomputes width_max from all item texts, builds or refreshes the popup, and
        /// leaves it closed. The width is the widest text plus 60, but never below width_min:
        /// widest 95 gives 155, and widest 50 gives 140.
        /// </summary>
        public Popup InnerGrid
        {
            get
            {
                if (Items.Count == 0)
                    return null;

                width_max = 0;
                foreach (var item in Items)
                {
                    var mt = new MenuToggler();
                    mt.Style = FindResource("SMTgl") as Style;
                    mt.Text = item.Text;
                    mt.FontSize = 12.0;

                    var textSize = new System.Windows.Size(0, 0);
                    try
                    {
                        textSize = MeasureText(mt.Text, mt.FontFamily, mt.FontStyle, mt.FontWeight, mt.FontStretch, mt.FontSize);
                    }
                    catch
                    {
                        // Used when glyph-based measuring throws.
                        textSize = MeasureTextSize(mt.Text, mt.FontFamily, mt.FontStyle, mt.FontWeight, mt.FontStretch, mt.FontSize);
                    }

                    if (textSize.Width > width_max)
                        width_max = textSize.Width;
                }
                width_max+=60;
                if (width_max < width_min)
                    width_max = width_min;

                {
                    if (Popup == null)
                    {
                        Popup = new Popup();
                        Grid grid = new Grid();
                        grid.MaxWidth = 400;
                        grid.Background = new SolidColorBrush(Colors.Gray);
                        
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(400) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength() });
                    
                        StackPanel sp = new StackPanel();
                        sp.Orientation = System.Windows.Controls.Orientation.Vertical;
                        sp.Background = new SolidColorBrush(Colors.AntiqueWhite);
                        sp.HorizontalAlignment = HorizontalAlignment.Left;

                        grid.Children.Add(sp);

                        Popup.MouseLeave += Popup_MouseLeave;
                            
                        Grid.SetColumn(sp, 0);
                        Grid.SetColumnSpan(sp, 2);
                        Grid.SetRow(sp, 0);
                            
                        foreach (var item in Items)
                        {
                            var mt = new MenuToggler();
                            mt.Style = FindResource("SMTgl") as Style;
                            mt.Text = item.Text;
                            mt.Width = width_max;
                            mt.FontSize = 12.0;

                            mt.Height = 50;

                            // Clicking any submenu toggler selects this toggler.
                            mt.Clicked += (s => IsSelected = true);
                            mt.HorizontalAlignment = HorizontalAlignment.Left;
                            mt.Content = item.Binder;


                            // The last item is inserted last at index 0, so the borderless toggler
                            // is the topmost one.
                            if (item == Items[Items.Count - 1])
                                mt.BorderThickness = new Thickness(0, 0, 0, 0);
                            // Inserting at 0 reverses the order, so panel child i matches
                            // Items[Count − 1 − i], as the update branch assumes.
                            sp.Children.Insert(0, mt);
                        }
                        Popup.Child = grid;

                        width_max_back = width_max;
                    }
                    else
                    {
                        // Later reads only refresh widths and texts. Togglers are never added or
                        // removed here, and Items must still hold at least as many entries as the
                        // panel has children.
                        var grid = Popup.Child as Grid;
                        var sp = grid.Children[0] as StackPanel;

                        Popup.Width = width_max;
                        grid.Width = width_max;
                        sp.Width = width_max;

                        for (int i=0; i< sp.Children.Count; i++)
                        {
                            var mt_toggle = sp.Children[i];

                            (mt_toggle as MenuToggler).Width = width_max;
                            (mt_toggle as MenuToggler).UpdateLayout();
                            (mt_toggle as MenuToggler).Text = Items[sp.Children.Count - i - 1].Text;
                        }
                        sp.UpdateLayout();
                        grid.UpdateLayout();
                        Popup.UpdateLayout();
                    }
                    Popup.IsOpen = false;
                }

                return Popup;
            }
        }

		/// <summary>
		/// The popup is removed from its parent grid unless the pointer is inside its horizontal
		/// span and at or above its top offset. Downed is cleared in every case, so a press made
		/// before leaving cannot complete a click.
		/// </summary>
		private void Popup_MouseLeave(object sender, MouseEventArgs e)
		{
			var position = e.GetPosition((sender as Popup).Parent as Control);
			var offset = VisualTreeHelper.GetOffset(sender as Visual);
			var popup = sender as Popup;

			if (!(position.X >= offset.X) || !(position.X <= offset.X + popup.ActualWidth) || !(position.Y <= offset.Y))
			{
				if (popup.Parent != null && (popup.Parent as Grid).Children.Contains(popup))
					(popup.Parent as Grid).Children.Remove(popup);
			}
			Downed = false;
		}
		
		public List<SubMenuItem> Items = new List<SubMenuItem>();

		/// <summary>
		/// Lower bound for the popup toggler width.
		/// </summary>
		private double width_min = 140;

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		bool Downed;

		/// <summary>
		/// Only records the press; the click is decided on mouse up.
		/// </summary>
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			Downed = true;
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			// A click needs an earlier mouse down on this control, and uses it up. Content is
			// switched before the Clicked handlers run.
			if (Downed) 
			{
				Downed = false;
				OnClick(this);

				if (_Clicked != null)
					_Clicked(this);
			}
		}
		
		/// <summary>
		/// This logic runs only for sets made through this property, not for direct SetValue calls
		/// or bindings. Selecting clears the siblings and calls MTSelected. Deselecting clears the
		/// popup togglers and calls MTDeselected.
		/// </summary>
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set
			{
				SetValue(IsSelectedProperty, value);
				if (IsSelected)
				{ 
					OnMTSelected(); 
					if (MTSelected != null) 
						MTSelected(this, null); 
				}
				else
				{
					OnMTDeselected();
					if (MTDeselected != null) MTDeselected(this, null);
					// Reads the field directly, so unlike OnMTDeselected it builds nothing and
					// skips the loop until a popup exists.
					if (Popup != null)
					{
						var RealParent = ((Popup.Child as Grid).Children[0] as StackPanel);

						foreach (MenuToggler mt in RealParent.Children)
						{
							if(mt!=this)
								mt.IsSelected = false;
						}
					}
				}
				// Raised for both selection and deselection.
				RaiseEvent(new RoutedEventArgs(SelectedEvent, this));
			}
		}

		public static UIElement SettingsPanel;

        public RoutedEventHandler MTSelected;
        public RoutedEventHandler MTDeselected;

        private Popup Popup;

        private double width_max;

        private double width_max_back;

        public MenuToggler()
		{
			this.InitializeComponent();
		}
		
		private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
		{			
			// Each press flips the selection.
			IsSelected = !IsSelected;
			UpdateLayout();
		}
	}
}
