namespace Garledor.WPF.Controls.Utilities
{
    /// <summary>
    /// A struct holding RGB color data, each channel from 0 to 1
    /// </summary>
    public struct RGB
    {
        #region Public constructors

        public RGB(double red, double green, double blue) : this()
        {
            R = red;
            G = green;
            B = blue;
        }

        #endregion

        #region Public properties getters and setters

        public double R { get; set; }

        public double G { get; set; }

        public double B { get; set; }

        #endregion
    }
}
