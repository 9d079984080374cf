using System;
using Garledor.WPF.Controls.Utilities;
using Xunit;

namespace Radian.Tests
{
    public class ColorTests
    {
        [Fact]
        public void HsvRangesIncludeBothEndsAndRejectValuesOutside()
        {
            var hsv = new HSV(360, 1, 1);
            hsv.H = 0;
            hsv.S = 0;
            hsv.V = 0;
            Assert.Equal(0, hsv.H);

            Assert.Throws<ArgumentOutOfRangeException>(() => new HSV(-0.1, 0, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new HSV(360.1, 0, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new HSV(0, -0.1, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new HSV(0, 1.1, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new HSV(0, 0, -0.1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new HSV(0, 0, 1.1));
        }

        [Theory]
        [InlineData(0, 1, 0, 0)]
        [InlineData(60, 1, 1, 0)]
        [InlineData(90, 0.5, 1, 0)]
        [InlineData(120, 0, 1, 0)]
        [InlineData(180, 0, 1, 1)]
        [InlineData(240, 0, 0, 1)]
        [InlineData(300, 1, 0, 1)]
        [InlineData(359, 1, 0, 1 / 60d)]
        [InlineData(360, 1, 0, 0)]
        public void Hsv2RgbGivesTheHueAtFullSaturation(double hue, double r, double g, double b)
        {
            RGB rgb = Rgb2HsvConverter.Hsv2Rgb(new HSV(hue, 1, 1));

            Assert.Equal(r, rgb.R, 6);
            Assert.Equal(g, rgb.G, 6);
            Assert.Equal(b, rgb.B, 6);
        }

        [Fact]
        public void Hsv2RgbScalesBySaturationAndValue()
        {
            RGB grey = Rgb2HsvConverter.Hsv2Rgb(new HSV(200, 0, 0.5));
            RGB pale = Rgb2HsvConverter.Hsv2Rgb(new HSV(0, 0.5, 1));

            Assert.Equal(new[] { 0.5, 0.5, 0.5 }, new[] { grey.R, grey.G, grey.B });
            Assert.Equal(new[] { 1, 0.5, 0.5 }, new[] { pale.R, pale.G, pale.B });
        }
    }
}
