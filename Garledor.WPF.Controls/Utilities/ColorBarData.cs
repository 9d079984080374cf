namespace Garledor.WPF.Controls.Utilities
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// The seven stops go from red around the hue circle back to almost red, so 0 and 360 degrees
    /// look the same at both ends of the strip.
    /// </summary>
    class ColorBarData
    {
        #region Private fields

        Color[] colors = new Color[7];

        #endregion

        #region Constructors

        public ColorBarData()
        {
            colors[0] = Color.FromRgb(0xff, 0, 0);
            colors[1] = Color.FromRgb(0xff, 0xff, 0);
            colors[2] = Color.FromRgb(0, 0xff, 0);
            colors[3] = Color.FromRgb(0, 0xff, 0xff);
            colors[4] = Color.FromRgb(0, 0, 0xff);
            colors[5] = Color.FromRgb(0xff, 0, 0xff);
            colors[6] = Color.FromRgb(0xff, 0, 1);
        }

        #endregion
        
        #region Public functions

        public Brush GetHorizontalBackground()
        {
            var gradientBrush = new LinearGradientBrush();
            gradientBrush.StartPoint = new Point(0, 0.5);
            gradientBrush.EndPoint = new Point(1, 0.5);

            for (int i = 0; i < colors.Length; i++)
            {
                // Stops are spread evenly over 0..1, 60 degrees apart. For example, stop 3 (cyan)
                // sits at 0.5, which is 180 degrees.
                var gStop = new GradientStop(colors[i], (double)i / (colors.Length - 1));
                gradientBrush.GradientStops.Add(gStop);
            }
            return gradientBrush;
        }

        public Brush GetVerticalBackground()
        {
            var gradientBrush = new LinearGradientBrush();
            gradientBrush.StartPoint = new Point(0.5, 0);
            gradientBrush.EndPoint = new Point(0.5, 1);

            for (int i = 0; i < colors.Length; i++)
            {
                var gStop = new GradientStop(colors[i], (double)i / (colors.Length - 1));
                gradientBrush.GradientStops.Add(gStop);
            }
            return gradientBrush;
        }


        public Color GetColor(double degree)
        {
            // Values outside 0..360 throw, so callers must clamp first.
            if (degree > 360 || degree < 0)
                throw new ArgumentOutOfRangeException("Degree is out of range. Must be [0 - 360].");
            var hsv = new HSV(degree, 1, 1);
            RGB rgb = Rgb2HsvConverter.Hsv2Rgb(hsv);

            Color color = Color.FromRgb(0, 0, 0);
            // Channels are truncated, not rounded, so a channel value of 0.999 becomes 254.
            color.R = (byte)(rgb.R * 255);
            color.G = (byte)(rgb.G * 255);
            color.B = (byte)(rgb.B * 255);
            return color;
        }

        public double GetDegree(Color color)
        {
            return Rgb2HsvConverter.Color2H(color);
        }
        #endregion
    }
}
