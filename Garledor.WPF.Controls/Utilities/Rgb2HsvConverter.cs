namespace Garledor.WPF.Controls.Utilities
{
    using System;
    using System.Windows.Media;

    /// <summary>
    /// Converts between RGB and HSV. Hue runs from 0 to 360, where 360 is red again; grey has hue 0
    /// and saturation 0, so every result stays inside the ranges HSV checks.
    /// </summary>
    public static class Rgb2HsvConverter
    {
        #region Public functions

        public static HSV Rgb2Hsv(Color color)
        {
            double r = color.R / 255d;
            double g = color.G / 255d;
            double b = color.B / 255d;
            double max = Math.Max(r, Math.Max(g, b));
            double delta = max - Math.Min(r, Math.Min(g, b));

            double h = 0;
            if (delta > 0)
            {
                if (max == r)
                {
                    h = 60 * ((g - b) / delta);
                    if (h < 0)
                        h += 360;
                }
                else if (max == g)
                {
                    h = 60 * ((b - r) / delta + 2);
                }
                else
                {
                    h = 60 * ((r - g) / delta + 4);
                }
            }
            double s = max > 0 ? delta / max : 0;
            return new HSV(h, s, max);
        }

        /// <summary>
        /// The colour of the hue at full saturation and value.
        /// </summary>
        public static Color H2Rgb(double hue)
        {
            RGB rgb = Hsv2Rgb(new HSV(hue, 1, 1));
            return Color.FromRgb((byte)Math.Round(rgb.R * 255),
                                 (byte)Math.Round(rgb.G * 255),
                                 (byte)Math.Round(rgb.B * 255));
        }

        /// <summary>
        /// Each 60 degrees of hue is one sector in which one channel rises or falls. For example,
        /// 90 degrees (half way through the yellow to green sector) gives R=0.5, G=1, B=0.
        /// </summary>
        public static RGB Hsv2Rgb(HSV hsv)
        {
            double sector = (hsv.H % 360) / 60;
            int i = (int)Math.Floor(sector);
            double f = sector - i;
            double v = hsv.V;
            double p = v * (1 - hsv.S);
            double q = v * (1 - hsv.S * f);
            double t = v * (1 - hsv.S * (1 - f));

            switch (i)
            {
                case 0:
                    return new RGB(v, t, p);
                case 1:
                    return new RGB(q, v, p);
                case 2:
                    return new RGB(p, v, t);
                case 3:
                    return new RGB(p, q, v);
                case 4:
                    return new RGB(t, p, v);
                default:
                    return new RGB(v, p, q);
            }
        }

        public static double Color2H(Color color)
        {
            return Rgb2Hsv(color).H;
        }

        #endregion
    }
}
