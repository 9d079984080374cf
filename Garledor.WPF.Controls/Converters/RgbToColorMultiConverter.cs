/*
 * Builds a WPF Color from bound values, driven by a space-separated format in the converter
 * parameter: each token is either a literal byte for the channel at its position or a letter A, R,
 * G or B that takes the next bound value.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Garledor.WPF.Controls.Converters
{ 
    public class RgbToColorMultiConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            byte[] colorBytes = new byte[4];
            string format = (string) parameter; 
            // For example, the parameter "255 R G B" with values 10, 20, 30 gives alpha 255 from
            // the literal, then red 10, green 20 and blue 30.
            string[] names = format.Split(' ');
            int valuesIndex = 0;
            int index = 0;
            foreach (string component in names)
            {
                // Slots run A, R, G, B, so a literal lands in the channel matching its position; a
                // failed parse still writes 0 to that slot.
                if (!byte.TryParse(component, out colorBytes[index]))
                {
                    if (component == "A")
                    {
                        // The unboxing cast needs each bound value to be a boxed byte, or it
                        // throws InvalidCastException.
                        colorBytes[0] = (byte)values[valuesIndex];
                        valuesIndex++;
                    }
                    else if (component == "R")
                    {
                        colorBytes[1] = (byte)values[valuesIndex];
                        valuesIndex++;
                    }
                    else if (component == "G")
                    {
                        colorBytes[2] = (byte)values[valuesIndex];
                        valuesIndex++;
                    }
                    else if (component == "B")
                    {
                        colorBytes[3] = (byte)values[valuesIndex];
                        valuesIndex++;
                    }
                }
                // Unknown tokens leave their channel at 0 but still advance the position.
                index++;
            }
            return Color.FromArgb(colorBytes[0],
                                  colorBytes[1],
                                  colorBytes[2],
                                  colorBytes[3]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
