namespace Garledor.WPF.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Garledor.WPF.Controls.Utilities;

    /// <summary>
    /// Saturation/brightness map for the current HColor. The template must supply a Border named
    /// PART_ImageBorder; its size decides the bitmap size and the Position coordinates.
    /// </summary>
    [TemplatePart(Name = "PART_ImageBorder", Type=typeof(Border))]
    public class ColorMap : Control 
    {
        #region Private fields

        Border imageBorder;
        ColorMapData colorMapHelper = new ColorMapData();

        /// <summary>
        /// Set while a drag is in progress, so colour changes caused by the drag do not move the
        /// marker back through a round trip via HSV.
        /// </summary>
        private enum InteractionState 
        {
            Idle,
            MouseMove
        }
        InteractionState interactionState;

        /// <summary>
        /// Re-entrancy guard. Each handler returns early unless this is None, so a change made
        /// inside a handler does not start another update cycle. Every path that sets it must reset
        /// it to None.
        /// </summary>
        private enum ChangeSource
        {
            None,
            SelectedColor,
            Color,
            Position,
            HColor
        }
        ChangeSource changeSource;

        #endregion

        #region Public dependency properties

        public static readonly DependencyProperty HColorProperty =
            DependencyProperty.Register("HColor", typeof(Color),
            typeof(ColorMap), new UIPropertyMetadata(Color.FromRgb(255, 0, 0),
                                OnHColorChanged));

        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(Point), typeof(ColorMap),
                                        new UIPropertyMetadata(new Point(0, 0), OnPositionChanged));
        
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(NotifiedColor), typeof(ColorMap),
                                        new UIPropertyMetadata(
                                        new NotifiedColor(255, 255, 255),
                                        OnSelectedColorChanged));

        #region Public dependency properties getters and setters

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
            var colorMap = o as ColorMap;
            if (colorMap != null)
            {
                colorMap.OnHColorChanged((Color)e.OldValue, (Color)e.NewValue);
            }
        }

        /// <summary>
        /// A new hue redraws the bitmap and recolours the selection at the unchanged Position, so
        /// only the hue of the selected colour changes.
        /// </summary>
        protected virtual void OnHColorChanged(Color oldValue, Color newValue)
        {
            if (changeSource != ChangeSource.None)
                return;

            changeSource = ChangeSource.HColor;
            UpdateColorMap();
            UpdateColorFromPosition();
            changeSource = ChangeSource.None;
        }

        public Point Position
        {
            get
            {
                return (Point) GetValue(PositionProperty);
            }
            set
            {
                SetValue(PositionProperty, value);
            }
        }

        private static void OnPositionChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var colorMap = o as ColorMap;
            if (colorMap != null)
            {
                colorMap.OnPositionChanged((Point)e.OldValue, (Point)e.NewValue);
            }
        }

        /// <summary>
        /// An outside Position is clamped to the border before the colour is computed. The stored
        /// property keeps the value it was given.
        /// </summary>
        protected virtual void OnPositionChanged(Point oldValue, Point newValue)
        {
            if (changeSource != ChangeSource.None)
                return;

            changeSource = ChangeSource.Position;

            newValue = LimitPosition(newValue);
            UpdateColorFromPosition(newValue);

            changeSource = ChangeSource.None;
        }

        public NotifiedColor SelectedColor
        {
            get
            {
                return (NotifiedColor) GetValue(SelectedColorProperty);
            }
            set
            {
                SetValue(SelectedColorProperty, value);
            }

        }

        private static void OnSelectedColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var colorMap = o as ColorMap;
            if (colorMap != null)
            {
                colorMap.OnSelectedColorChanged((NotifiedColor)e.OldValue, (NotifiedColor)e.NewValue);
            }
        }

        /// <summary>
        /// Moves the colour-change subscription from the old object to the new one, so edits made
        /// to the colour in place also move the marker. newValue is read without a null check once
        /// the template is applied.
        /// </summary>
        protected virtual void OnSelectedColorChanged(NotifiedColor oldValue, NotifiedColor newValue)
        {
            if (changeSource != ChangeSource.None) return;
            changeSource = ChangeSource.SelectedColor;
            
            if (oldValue != null) oldValue.PropertyChanged -= OnColorPropertyChanged;
            if (newValue != null) newValue.PropertyChanged += OnColorPropertyChanged;
            
            if (imageBorder != null)
            {
                Color hColor = HColor;
                // GetPosition returns the hue of the colour through hColor. Setting HColor inside
                // the guard does not trigger a second redraw, so UpdateColorMap is called
                // explicitly.
                Position = colorMapHelper.GetPosition(out hColor, 
                                                      (int) imageBorder.ActualWidth,
                                                      (int) imageBorder.ActualHeight, 
                                                      newValue.Color);
                HColor = hColor;
                UpdateColorMap();
            }
            changeSource = ChangeSource.None;
        }

        private void OnColorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Color")
            {
                if (changeSource != ChangeSource.None) return;
                changeSource = ChangeSource.Color;

                // During a drag the colour comes from the position, so the position is not
                // recomputed from it. Otherwise rounding through HSV could make the marker jitter.
                if ((interactionState != InteractionState.MouseMove) && (imageBorder != null))
                {
                    Color hColor = HColor;
                    Position = colorMapHelper.GetPosition(out hColor,
                                                          (int) imageBorder.ActualWidth,
                                                          (int) imageBorder.ActualHeight,
                                                          SelectedColor.Color);
                    HColor = hColor;
                    UpdateColorMap();
                }
                changeSource = ChangeSource.None;
            }
        }

        #endregion

        #endregion

        #region Constructors

        public ColorMap()
        {
            // A separate instance per control, which also runs the changed callback and so
            // subscribes to it. The default in the metadata would be one object shared by every map.
            // SetCurrentValue leaves a value from a template or a binding in force over it.
            SetCurrentValue(SelectedColorProperty, new NotifiedColor(255, 255, 255));
            SizeChanged += OnSizeChanged;
        }

        static ColorMap()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorMap),
                new FrameworkPropertyMetadata(typeof(ColorMap)));
        }

        #endregion

        #region Private event handlers

        public override void OnApplyTemplate()
        {
            imageBorder = GetTemplateChild("PART_ImageBorder") as Border;
            if (imageBorder == null)
            {
                throw new System.NullReferenceException("Could not find templated part: PART_ImageBorder");
            }

            imageBorder.MouseLeftButtonUp += OnMouseLeftButtonUp;
            imageBorder.MouseLeftButtonDown += OnMouseLeftButtonDown;
            imageBorder.MouseMove += OnMouseMove;

            // Assigning the value to itself makes WPF see no change and does not run the callback,
            // so this does not place the marker.
            SelectedColor = SelectedColor;

            base.OnApplyTemplate();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            interactionState = InteractionState.MouseMove;
            imageBorder.CaptureMouse();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point newPosition = e.GetPosition(imageBorder);
                // The position is stored without running OnPositionChanged. The colour is then
                // computed once from the clamped value.
                SilentPositionUpdate(newPosition);
                UpdateColorFromPosition();
            }
            
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point newPosition = e.GetPosition(imageBorder);
            SilentPositionUpdate(newPosition);
            UpdateColorFromPosition();

            Mouse.Capture(null);
            interactionState = InteractionState.Idle;
        }
        
        #endregion

        #region Private functions

        private void UpdateColorFromPosition()
        {
            UpdateColorFromPosition(Position);
        }

        /// <summary>
        /// The alpha of the existing selection is kept, because the map only produces RGB. Before
        /// the template is applied there is no map to read, and the colour is left unchanged.
        /// </summary>
        private void UpdateColorFromPosition(Point position)
        {
            if (imageBorder == null)
                return;

            Color selectedColor = colorMapHelper.GetColor(HColor, position,
                 (int)imageBorder.ActualWidth, (int)imageBorder.ActualHeight);
            selectedColor.A = SelectedColor.A;
            SelectedColor.Color = selectedColor;
        }

        private void SilentPositionUpdate(Point newPosition)
        {
            newPosition = LimitPosition(newPosition);

            changeSource = ChangeSource.Position;
            Position = newPosition;
            changeSource = ChangeSource.None;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Setting Color to its own value is meant to trigger recalculation of the marker for
            // the new border size. Whether this happens depends on how NotifiedColor raises
            // PropertyChanged.
            SelectedColor.Color = SelectedColor.Color;
        }

        private void UpdateColorMap()
        {
            if (imageBorder != null)
            {
                imageBorder.Child = colorMapHelper.GetColorMap(HColor, (int) imageBorder.ActualWidth,
                                                               (int)imageBorder.ActualHeight);
            }
        }

        /// <summary>
        /// Clamps to 0..ActualWidth and 0..ActualHeight. Before the template is applied every
        /// position becomes the origin.
        /// </summary>
        private Point LimitPosition(Point position)
        {
            Point returnPosition = position;
            if (imageBorder != null)
            {
                position.X = Math.Min(position.X, imageBorder.ActualWidth);
                position.X = Math.Max(position.X, 0);
                position.Y = Math.Min(position.Y, imageBorder.ActualHeight);
                position.Y = Math.Max(position.Y, 0);
                returnPosition = position;
            }
            else
            {
                returnPosition.X = 0;
                returnPosition.Y = 0;
            }
            return returnPosition;
        }

        #endregion
    }
}
