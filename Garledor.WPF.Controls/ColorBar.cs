namespace Garledor.WPF.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Garledor.WPF.Controls.Utilities;

    /// <summary>
    /// Hue strip. The template must supply a Panel named PART_ColorPanel; dragging on it sets
    /// HColor to a fully saturated, full-brightness hue.
    /// </summary>
    [TemplatePart(Name = "PART_ColorPanel", Type=typeof(Panel))]
    public class ColorBar : Control
    {
        #region Private fields

        Panel colorPanel;
        ColorBarData colorHelper = new ColorBarData();

        #endregion

        #region Public dependecy properties

        /// <summary>
        /// Offset of the current hue along the panel in device-independent pixels, along X when
        /// horizontal and Y when vertical. Only the control sets it.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = 
            DependencyProperty.Register("Position", typeof(double), typeof(ColorBar),
                                        new UIPropertyMetadata(0d));

        /// <summary>
        /// Hue of HColor in degrees, 0 to 360. Only the control sets it.
        /// </summary>
        public static readonly DependencyProperty DegreeProperty = 
            DependencyProperty.Register("Degree", typeof(double), typeof(ColorBar),
                                        new UIPropertyMetadata(0d));

        public static readonly DependencyProperty HColorProperty =
                    DependencyProperty.Register("HColor", typeof(Color),
                    typeof(ColorBar), new UIPropertyMetadata(Color.FromRgb(255, 0, 0),
                                        OnHColorChanged));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof (Orientation), typeof (ColorBar),
                                        new UIPropertyMetadata(Orientation.Vertical,
                                                               OnOrientationChanged));

        #region Public dependency properties getters and setters

        public double Position
        {
            get
            {
                return (double)GetValue(PositionProperty);
            }
            private set
            {
                SetValue(PositionProperty, value);
            }
        }

        public double Degree
        {
            get
            {
                return (double)GetValue(DegreeProperty);
            }
            private set
            {
                SetValue(DegreeProperty, value);
            }
        }

        public Color HColor
        {
            get
            {
                return (Color)GetValue(HColorProperty);
            }
            set
            {
                SetValue(HColorProperty, value);
            }
        }

        private static void OnHColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var colorBar = o as ColorBar;
            if (colorBar != null)
            {
                colorBar.OnHColorChanged((Color)e.OldValue, (Color)e.NewValue);
            }
        }

        /// <summary>
        /// Degree must be set before Position, because Position is derived from it. Before the
        /// panel is laid out, Position is set once the panel has its size.
        /// </summary>
        protected virtual void OnHColorChanged(Color oldValue, Color newValue)
        {
            SetDegree(newValue);
            SetPosition(Degree);
        }

        public Orientation Orientation
        {
            get
            {
                return (Orientation) GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        private static void OnOrientationChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var colorBar = o as ColorBar;
            if (colorBar != null)
            {
                colorBar.OnOrientationChanged((Orientation)e.OldValue, (Orientation)e.NewValue);
            }
        }

        protected virtual void OnOrientationChanged(Orientation oldValue, Orientation newValue)
        {
            // Orientation decides which gradient direction the panel uses, so the brush is rebuilt
            // whenever it changes.
            SetBackground();
        }

        #endregion

        #endregion

        #region Constructors

        public ColorBar()
        {
            
        }

        static ColorBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorBar),
                new FrameworkPropertyMetadata(typeof(ColorBar)));
        }

        #endregion

        #region Private event handlers

        public override void OnApplyTemplate()
        {
            // A template without this part makes the control throw here instead of failing later
            // in the mouse handlers.
            colorPanel = GetTemplateChild("PART_ColorPanel") as Panel;
            if (colorPanel == null)
            {
                throw new System.NullReferenceException("Could not find templated part: PART_ColorPanel");
            }

            colorPanel.MouseLeftButtonUp += OnColorPanelMouseLeftButtonUp;
            colorPanel.MouseLeftButtonDown += OnColorPanelMouseLeftButtonDown;
            colorPanel.MouseMove += OnColorPanelMouseMove;
            colorPanel.SizeChanged += OnColorPanelSizeChanged;

            SetBackground();

            base.OnApplyTemplate();
        }

        private void OnColorPanelMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps move and up events arriving while the drag leaves the
            // panel, so the hue can still run to either end.
            colorPanel.CaptureMouse();
        }

        private void OnColorPanelMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point position = e.GetPosition(colorPanel);
                UpdateColorBar(position);
            }
        }

        private void OnColorPanelMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(colorPanel);
            UpdateColorBar(position);

            // Releases the capture taken on button down. The final position is applied first so
            // the last point of the drag is kept.
            Mouse.Capture(null);
        }

        private void OnColorPanelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A hue set before layout, or a new panel size, moves the marker to the hue's offset.
            SetPosition(Degree);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// The panel fraction is clamped to 0..1 before scaling, so GetColor always gets 0..360.
        /// For example, the middle of the panel gives 180 degrees.
        /// </summary>
        private void UpdateColorBar(Point newPosition)
        {
            double relativePosition = GetRelativePosition(newPosition);
            HColor = colorHelper.GetColor(relativePosition*360);
        }

        private void SetDegree(Color color)
        {
            Degree = colorHelper.GetDegree(color);
        }

        private void SetDegree(double relativePosition)
        {
            Degree = relativePosition*360;
        }

        private void SetPosition(Point currentPosition)
        {
            if (Orientation == Orientation.Horizontal)
            {
                Position = currentPosition.X;
            }
            else
            {
                Position = currentPosition.Y;
            }
        }

        /// <summary>
        /// Maps a hue back to a panel offset. For example, 90 degrees on a 200 px tall vertical
        /// panel gives 50.
        /// </summary>
        private void SetPosition(double degree)
        {
            if (colorPanel != null)
            {
                if (Orientation == Orientation.Horizontal)
                {
                    Position = (degree/360)*colorPanel.ActualWidth;
                }
                else
                {
                    Position = (degree/360)*colorPanel.ActualHeight;
                }
            }
        }

        /// <summary>
        /// Returns 0 while no template is applied. A panel with zero size gives NaN or infinity,
        /// and LimitPosition does not catch NaN.
        /// </summary>
        private double GetRelativePosition(Point absolutePosition)
        {
            double relativePosition = 0d;
            if (colorPanel != null)
            {
                if (Orientation == Orientation.Horizontal)
                {
                    relativePosition = absolutePosition.X/colorPanel.ActualWidth;
                }
                else
                {
                    relativePosition = absolutePosition.Y/colorPanel.ActualHeight;
                }
            }
            relativePosition = LimitPosition(relativePosition);
            return relativePosition;
        }

        /// <summary>
        /// NaN fails both comparisons and passes through unchanged.
        /// </summary>
        private double LimitPosition(double value)
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }
            return value;
        }

        private void SetBackground()
        {
            if (colorPanel != null)
            {
                if (Orientation == Orientation.Horizontal)
                {
                    colorPanel.Background = colorHelper.GetHorizontalBackground();
                }
                else
                {
                    colorPanel.Background = colorHelper.GetVerticalBackground();
                }
            }
        }

        #endregion
    }
}
