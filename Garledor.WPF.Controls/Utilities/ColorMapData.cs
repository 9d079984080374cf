namespace Garledor.WPF.Controls.Utilities
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Builds and reads the saturation/brightness square. White is at the top-left, the pure hue at
    /// the top-right, and rows fade to black towards the bottom.
    /// </summary>
    class ColorMapData
    {
        #region Constructors

        public ColorMapData() { }

        #endregion

        #region Public functions

        public Image GetColorMap(Color hColor, int width, int height)
        {
            PixelFormat format = PixelFormats.Rgb24;

            // Rgb24 uses 3 bytes per pixel, so a 10 px row needs a stride of 30 bytes. Since 24
            // bits is a multiple of 8, the stride is a multiple of 3, so each row starts on a
            // pixel.
            int rawStride = (width * format.BitsPerPixel + 7) / 8;
            byte[] pixels = new byte[rawStride * (height)];

            int x = -1;
            int y = -1;
            Color sColor = Color.FromRgb(0, 0, 0);
            Color hwColor = Color.FromRgb(0, 0, 0);

            for (int i = 0; i <= pixels.Length - 3; i += 3)
            { 
                // Each row fades the white end and the hue end towards black in proportion to
                // y/height.
                if (i % rawStride == 0) // Checking if we are starting a new line
                {
                    y++;
                    x = -1;
                    double yRate = (double)y / height;

                    sColor.R = (byte)(255 + yRate * (255 * -1));
                    sColor.G = (byte)(255 + yRate * (255 * -1));
                    sColor.B = (byte)(255 + yRate * (255 * -1));

                    hwColor.R = (byte)(hColor.R + yRate * (0 - hColor.R));
                    hwColor.G = (byte)(hColor.G + yRate * (0 - hColor.G));
                    hwColor.B = (byte)(hColor.B + yRate * (0 - hColor.B));
                }
                x++;
                // x/width never reaches 1, so the last column is slightly short of the full row
                // colour.
                double xRate = (double)x / width;

                pixels[i] = (byte)(sColor.R + xRate * (hwColor.R - sColor.R));
                pixels[i + 1] = (byte)(sColor.G + xRate * (hwColor.G - sColor.G));
                pixels[i + 2] = (byte)(sColor.B + xRate * (hwColor.B - sColor.B));
                    
            }

            BitmapSource img = BitmapSource.Create(width, height, 96, 96,
                                                   format, null, pixels, rawStride);
            var image = new Image();
            image.Stretch = Stretch.Fill;
            image.Source = img;

            return image;

        }

        /// <summary>
        /// Uses the same formula as one pixel of GetColorMap, so picking a point returns the colour
        /// drawn there. Zero width or height gives NaN rates.
        /// </summary>
        public Color GetColor(Color hColor, Point position, int width, int height)
        {
            Color sColor = Color.FromRgb(0, 0, 0);
            Color hwColor = Color.FromRgb(0, 0, 0);
            Color sendColor = Color.FromRgb(0, 0, 0);

            double yRate = position.Y / height;
            sColor.R = (byte)(255 + yRate * (255 * -1));
            sColor.G = (byte)(255 + yRate * (255 * -1));
            sColor.B = (byte)(255 + yRate * (255 * -1));

            hwColor.R = (byte)(hColor.R + yRate * (0 - hColor.R));
            hwColor.G = (byte)(hColor.G + yRate * (0 - hColor.G));
            hwColor.B = (byte)(hColor.B + yRate * (0 - hColor.B));

            double xRate = position.X / width;
            sendColor.R = (byte)(sColor.R + xRate * (hwColor.R - sColor.R));
            sendColor.G = (byte)(sColor.G + xRate * (hwColor.G - sColor.G));
            sendColor.B = (byte)(sColor.B + xRate * (hwColor.B - sColor.B));

            return sendColor;
        }

        /// <summary>
        /// The inverse of GetColor. X is saturation times width and Y is height minus value times
        /// height. For example, S=0.5, V=1 on a 200x100 map gives (100, 0).
        /// </summary>
        public Point GetPosition(out Color hColor, int width, int height, Color selectedColor)
        {
            Point position = new Point();

            var hsv = Rgb2HsvConverter.Rgb2Hsv(selectedColor);
            hColor = Rgb2HsvConverter.H2Rgb(hsv.H);
            position.X = hsv.S * width;
            position.Y = height - (hsv.V * height);
            return position;
        }

        #endregion
    }

}
