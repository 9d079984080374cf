namespace Garledor.WPF.Controls.Utilities
{
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// A colour that tells its listeners when it is set. Every set raises PropertyChanged, even
    /// one to the same value, so ColorMap can place its marker again for a new size.
    /// </summary>
    public class NotifiedColor : INotifyPropertyChanged
    {
        #region Private fields

        private Color color;

        #endregion

        #region Public events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public constructors

        public NotifiedColor()
        {
            color = Color.FromRgb(0, 0, 0);
        }

        public NotifiedColor(byte r, byte g, byte b)
        {
            color = Color.FromRgb(r, g, b);
        }

        #endregion

        #region Public properties getters and setters

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Color"));
                }
            }
        }

        public byte A
        {
            get { return color.A; }
        }

        #endregion
    }
}
