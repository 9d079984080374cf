using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Text;
using System.Text.RegularExpressions;

namespace Garledor.WPF.Controls.Converters
{
    [ValueConversion(typeof(System.Windows.Media.Color), typeof(string))]
    public class ColorToHexConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Color.ToString gives the #AARRGGBB form, which ConvertBack accepts.
            return ((System.Windows.Media.Color)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string hex = (string)value;

            // Removing all characters which are not part of an hex string.
            Regex re = new Regex("[abcdefABCDEF\\d]+", RegexOptions.Compiled);
            StringBuilder builder = new StringBuilder();
            char[] chars = hex.ToCharArray();

            foreach (char c in chars)
            {
                if (re.IsMatch(c.ToString()))
                    builder.Append(c);
            }

            hex = builder.ToString();

            // Parsing.
            string r = string.Empty;
            string g = string.Empty;
            string b = string.Empty;

            // Six digits are read as RRGGBB with opaque alpha, and eight as AARRGGBB. Any other
            // length leaves r, g and b empty, so parsing fails.
            string a = "FF";             // The default value of "AA" when the input string doesn't contains it (ex.: "RRGGBB").


            if (hex.Length == 6)
            {
                r = hex.Substring(0, 2);
                g = hex.Substring(2, 2);
                b = hex.Substring(4, 2);
            }
            else if (hex.Length == 8)
            {
                a = hex.Substring(0, 2);
                r = hex.Substring(2, 2);
                g = hex.Substring(4, 2);
                b = hex.Substring(6, 2);
            }

            // This is the result when parsing fails: no value, which the binding reports as invalid
            // input instead of overwriting the colour.
            object color = System.Windows.DependencyProperty.UnsetValue;

            try
            {
                int valueA = int.Parse(a, System.Globalization.NumberStyles.HexNumber);
                int valueR = int.Parse(r, System.Globalization.NumberStyles.HexNumber);
                int valueG = int.Parse(g, System.Globalization.NumberStyles.HexNumber);
                int valueB = int.Parse(b, System.Globalization.NumberStyles.HexNumber);
                color = Color.FromArgb((byte)valueA, (byte)valueR, (byte)valueG, (byte)valueB);
            }
            catch { }

            return color;

        }
    }
}
