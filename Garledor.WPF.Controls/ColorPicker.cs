using System.Windows;
using System.Windows.Media;

namespace Garledor.WPF.Controls
{
    using Garledor.WPF.Controls.Utilities;

    /// <summary>
    /// Holds one NotifiedColor that is shared by reference with bound child controls, so they all
    /// edit the same object.
    /// </summary>
    public class ColorPicker : System.Windows.Controls.Control
    {
        static ColorPicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker),
                new FrameworkPropertyMetadata(typeof(ColorPicker)));

        }

        #region Public dependency properties

        public static readonly DependencyProperty InitialColorProperty =
            DependencyProperty.Register("InitialColor", typeof(Color), typeof(ColorPicker),
                                        new UIPropertyMetadata(Color.FromRgb(0,0,0),
                                        OnInitialColorChanged));

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(NotifiedColor), typeof(ColorPicker),
                                         new UIPropertyMetadata(new NotifiedColor()));

        #region Public dependency properties getters and setters

        public Color InitialColor
        {
            get
            {
                return (Color)GetValue(InitialColorProperty);
            }
            set
            {
                SetValue(InitialColorProperty, value);
            }
        }

        private static void OnInitialColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var colorPicker = o as ColorPicker;
            if (colorPicker != null)
            {
                colorPicker.OnInitialColorChanged((Color)e.OldValue, (Color)e.NewValue);
            }
        }

        /// <summary>
        /// The colour is changed on the existing SelectedColor object rather than replacing it, so
        /// bindings that hold that object see the update.
        /// </summary>
        protected virtual void OnInitialColorChanged(Color oldValue, Color newValue)
        {
            SelectedColor.Color = newValue;
        }
        
        public NotifiedColor SelectedColor
        {
            get
            {
                return (NotifiedColor)GetValue(SelectedColorProperty);
            }
            private set
            {
                SetValue(SelectedColorProperty, value);
            }
        }
        

        #endregion

        #endregion

        public ColorPicker()
        {
            // A separate instance per control. The default in the metadata would be one object
            // shared by every picker.
            SelectedColor = new NotifiedColor();
            InitialColor = Color.FromRgb(0, 0, 0);
            Loaded += OnColorPickerLoaded;
        }

        private void OnColorPickerLoaded(object sender, RoutedEventArgs e)
        {
            // Applied again on Loaded, because setting InitialColor to its default value in the
            // constructor does not raise the changed callback.
            SelectedColor.Color = InitialColor;
        }

    }
}
