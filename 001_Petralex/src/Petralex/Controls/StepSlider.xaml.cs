/*
 * Builds a horizontal slider at load time from the Steps collection. A Grid named Slider gets one
 * narrow column per step, holding a coloured spot, and a wide track column between each pair of
 * neighbouring steps. A round white thumb sits in the column of the current step. The thumb moves
 * one step at a time by dragging or by the mouse wheel, or jumps to a spot that gets a mouse-up,
 * and each move sets CurrentStep to the thumb's column divided by two.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Petralex.Controls
{
    /// <summary>
    /// Ползунок с фиксированными цветными шагами.
    /// </summary>
    public partial class StepSlider : UserControl
    {
        /// <summary>
        /// Handlers get no arguments, so they read CurrentStep to learn the new step.
        /// </summary>
        public delegate void OnSetCurrentStepMethod();

        public static readonly DependencyProperty StepsProperty = DependencyProperty.Register("Steps", typeof(StepCollection), typeof(StepSlider));
        public static readonly DependencyProperty CurrentStepProperty = DependencyProperty.Register("CurrentStep", typeof(int), typeof(StepSlider));

        /// <summary>
        /// Pixel width of each track column, computed once in StepSlider_Loaded; Slider_MouseMove
        /// also uses it as its drag threshold.
        /// </summary>
        private double slideWidth;
        /// <summary>
        /// True from a mouse-down on the thumb until a mouse-up on the grid or the control, or
        /// until the mouse leaves the control.
        /// </summary>
        private bool Mooving;
        private Point CurrentPoint;

        public event OnSetCurrentStepMethod OnSetCurrentStep;

        public int CurrentStep
        {
            get
            {
                return (int)GetValue(CurrentStepProperty);
            }
            // OnSetCurrentStep fires after every assignment through this property, even when the
            // value is unchanged, while a value set directly with SetValue or by a binding raises
            // nothing. The thumb column is read from CurrentStep only once, at load, so a later
            // outside assignment does not move the thumb.
            set
            {
                SetValue(CurrentStepProperty, value);
                if (OnSetCurrentStep != null)
                {
                    OnSetCurrentStep();
                }
            }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StepCollection Steps
        {
            get
            {
                return (StepCollection)GetValue(StepsProperty);
            }
            set
            {
                SetValue(StepsProperty, value);
            }
        }

        public StepSlider()
        {
            InitializeComponent();
            // Each instance gets its own collection. Steps added after Loaded are not drawn, since
            // the layout is built only once.
            Steps = new StepCollection();
            Loaded += new RoutedEventHandler(StepSlider_Loaded);
        }

        private void StepSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds only while the grid has no columns, so a repeated Loaded event neither
            // rebuilds the layout nor subscribes the mouse handlers again.
            if (Slider.ColumnDefinitions.Count == 0)
            {
                Slider.ColumnDefinitions.Clear();
                Slider.Children.Clear();
                // Each track gets the part of ActualWidth left after 20 px per step, shared among
                // the N−1 gaps, minus 20. Example: width 400 and 5 steps give (400 − 100) / 4 − 20
                // = 55 px.
                slideWidth = (ActualWidth - 20 * Steps.Count) / (Steps.Count - 1) - 20d;

                // There are 2N−1 columns: even columns are 25 px step columns and odd ones are
                // tracks. For 5 steps that is columns 0–8, or 5 × 25 + 4 × 55 = 345 px.
                for (int column = 0; column < 1 + 2 * (Steps.Count - 1); column++)
                {
                    Slider.ColumnDefinitions.Add(new ColumnDefinition() { Width = column % 2 == 0 ? new GridLength(25d) : new GridLength(slideWidth) });
                }

                // The track between step i and step i+1 goes in the odd column 2i+1.
                for (int i = 0; i < Steps.Count - 1; i++)
                {
                    Border back = GenerateBack(Steps[i], Steps[i + 1]);
                    Slider.Children.Add(back);
                    Grid.SetColumn(back, 2 * i + 1);
                }

                // Step i's spot goes in column 2i. The end spots drop their outer side border, and
                // the first, last and middle spots get different shadow directions.
                for (int i = 0; i < Steps.Count; i++)
                {
                    Border spot;
                    if (i == 0)
                    {
                        spot = GenerateSpot(Steps[i], new Thickness(1d, 1d, 0d, 1d), 135);
                        Slider.Children.Add(spot);
                        Grid.SetColumn(spot, 0);
                    }
                    else if (i == Steps.Count - 1)
                    {
                        spot = GenerateSpot(Steps[i], new Thickness(0d, 1d, 1d, 1d), 45);
                        Slider.Children.Add(spot);
                        Grid.SetColumn(spot, i * 2);
                    }
                    else
                    {
                        spot = GenerateSpot(Steps[i], new Thickness(0d, 1d, 0d, 1d), 90);
                        Slider.Children.Add(spot);
                        Grid.SetColumn(spot, i * 2);
                    }
                }

                // Named "Thumb" because every handler finds it by that name through FindByName. It
                // is added after the spots, so it is drawn over the spot in its column.
                Border thumb = new Border()
                {
                    BorderBrush = new SolidColorBrush(Color.FromRgb(170, 170, 170)),
                    BorderThickness = new Thickness(1d, 1d, 1d, 1d),
                    Width = 22d,
                    Height = 22d,
                    Name = "Thumb",
                    CornerRadius = new CornerRadius(22d),
                    Background = new SolidColorBrush(Colors.White),
                    Effect = new DropShadowEffect() { BlurRadius = 2d, ShadowDepth = 1d, Direction = -75d, Color = Colors.LightGray }
                };
                thumb.MouseDown += new MouseButtonEventHandler(slide_MouseDown);
                Slider.Children.Add(thumb);
                Grid.SetColumn(thumb, CurrentStep == 0 ? 0 : CurrentStep * 2);

                // Move and up are watched on the whole grid, not the thumb, so a drag continues
                // while the pointer is off the thumb.
                Slider.MouseMove += new MouseEventHandler(Slider_MouseMove);
                Slider.MouseUp += new MouseButtonEventHandler(Slider_MouseUp);
                MouseUp += new MouseButtonEventHandler(Slider_MouseUp);
                MouseLeave += new MouseEventHandler(StepSlider_MouseLeave);
                MouseWheel += new MouseWheelEventHandler(StepSlider_MouseWheel);
            }
        }

        private void StepSlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Border thumb = FindByName("Thumb") as Border;
            // A positive Delta moves one step left, otherwise one step right, and the column is
            // clamped to 0 and the last column. Example: 5 steps, thumb in column 8, scroll down →
            // 10 clamps to 8, so CurrentStep stays 4.
            if (e.Delta > 0)
            {
                int prev = Grid.GetColumn(thumb) - 2;
                if (prev < 0)
                {
                    prev = 0;
                }
                else if (prev > Slider.ColumnDefinitions.Count - 1)
                {
                    prev = Slider.ColumnDefinitions.Count - 1;
                }
                Grid.SetColumn(thumb, prev);
                CurrentStep = prev == 0 ? 0 : prev / 2;
                InvalidateVisual();
                return;
            }

            int next = Grid.GetColumn(thumb) + 2;
            if (next < 0)
            {
                next = 0;
            }
            else if (next > Slider.ColumnDefinitions.Count - 1)
            {
                next = Slider.ColumnDefinitions.Count - 1;
            }
            Grid.SetColumn(thumb, next);
            CurrentStep = next == 0 ? 0 : next / 2;
            InvalidateVisual();
        }

        private void StepSlider_MouseLeave(object sender, MouseEventArgs e)
        {
            Mooving = false;
        }

        private void Slider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Mooving = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
        }

        /// <summary>
        /// Scans only the direct children of the Slider grid and returns the first one with a
        /// matching Name, or null.
        /// </summary>
        public FrameworkElement FindByName(string Name)
        {
            foreach (FrameworkElement element in Slider.Children)
            {
                if (element.Name == Name)
                {
                    return element;
                }
            }
            return null;
        }

        private void Slider_MouseMove(object sender, MouseEventArgs e)
        {
            Border thumb = FindByName("Thumb") as Border;
            if (Mooving)
            {
                Point position = e.GetPosition(this);
                // The thumb moves one step right once the pointer is more than a track width plus
                // 5 px right of CurrentPoint. CurrentPoint is then reset, so each further step
                // needs a full threshold again. Example: a 55 px track gives a 60 px threshold, so
                // a 130 px drag moves two steps.
                if (position.X - CurrentPoint.X > slideWidth + 5d)
                {
                    int next = Grid.GetColumn(thumb) + 2;
                    if (next < 0)
                    {
                        next = 0;
                    }
                    else if (next > Slider.ColumnDefinitions.Count - 1)
                    {
                        next = Slider.ColumnDefinitions.Count - 1;
                    }
                    Grid.SetColumn(thumb, next);
                    CurrentStep = next == 0 ? 0 : next / 2;
                    CurrentPoint = position;
                    InvalidateVisual();
                    return;
                }
                // The same rule applies to the left; at most one step is taken per move event.
                if (CurrentPoint.X - position.X > slideWidth + 5d)
                {
                    int prev = Grid.GetColumn(thumb) - 2;
                    if (prev < 0)
                    {
                        prev = 0;
                    }
                    else if (prev > Slider.ColumnDefinitions.Count - 1)
                    {
                        prev = Slider.ColumnDefinitions.Count - 1;
                    }
                    Grid.SetColumn(thumb, prev);
                    CurrentStep = prev == 0 ? 0 : prev / 2;
                    CurrentPoint = position;
                    InvalidateVisual();
                }
            }
        }

        private void slide_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Mooving = true;
            CurrentPoint = e.GetPosition(this);
        }

        /// <summary>
        /// The track is a 9 px strip with white edges holding a 4 px bar that blends from one
        /// step's colour to the next step's colour.
        /// </summary>
        private Border GenerateBack(Step Start, Step End)
        {
            LinearGradientBrush gradient = new LinearGradientBrush();
            gradient.GradientStops.Add(new GradientStop() { Color = Start.StepColor, Offset = 0d });
            gradient.GradientStops.Add(new GradientStop() { Color = End.StepColor, Offset = 1d });

            Border outer = new Border() { BorderThickness = new Thickness(0d, 1d, 0d, 1d), BorderBrush = new SolidColorBrush(Colors.White), Height = 9d };
            Border inner = new Border() { Background = gradient, Height = 4d };
            DropShadowEffect shadow = new DropShadowEffect() { Direction = 90d, ShadowDepth = 1d, BlurRadius = 2d, Color = Color.FromRgb(120, 120, 120) };
            inner.Effect = shadow;
            outer.Child = inner;
            // The −5 px side margins stretch the track 5 px into each neighbouring step column,
            // beneath the spots, which are added later.
            outer.Margin = new Thickness(-5d, 0d, -5d, 0d);
            return outer;
        }

        private Border GenerateSpot(Step s, Thickness brd, int direction)
        {
            DropShadowEffect shadow = new DropShadowEffect() { Direction = direction, ShadowDepth = 2d, BlurRadius = 1d, Color = Color.FromRgb(170, 170, 170) };
            Border outer = new Border()
            {
                Background = new SolidColorBrush(Colors.Transparent),
                BorderThickness = brd,
                BorderBrush = new SolidColorBrush(Color.FromRgb(200, 200, 200)),
                Width = 20d,
                Height = 20d,
                CornerRadius = new CornerRadius(20d)
            };
            Border inner = new Border() { Background = new SolidColorBrush(s.StepColor), Width = 15d, Height = 15d, CornerRadius = new CornerRadius(15d) };
            inner.Effect = shadow;
            outer.Child = inner;
            // A mouse-up on a spot jumps the thumb straight to it, and the same mouse-up bubbles
            // to the grid and ends any drag.
            outer.MouseUp += new MouseButtonEventHandler(Outer_MouseUp);
            return outer;
        }

        private void Outer_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Border thumb = FindByName("Thumb") as Border;
            Border spot = sender as Border;
            int column = Grid.GetColumn(spot);
            Grid.SetColumn(thumb, column);
            CurrentStep = column == 0 ? 0 : column / 2;
        }
    }
}
