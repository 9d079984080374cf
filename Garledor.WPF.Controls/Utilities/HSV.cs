/*
 * Holds a hue, saturation and value triple whose properties reject anything outside hue 0 to 360
 * and saturation and value 0 to 1, both ends inclusive, by throwing ArgumentOutOfRangeException.
 */
namespace Garledor.WPF.Controls.Utilities
{
    /// <summary>
    /// A struct holding HSV color data
    /// </summary>
    public struct HSV
    {
        #region Private fields

        private double h;
        private double s;
        private double v;

        #endregion

        #region Public constructors

        public HSV(double hue, double saturation, double value)
        {
            // The fields are zeroed first because a struct constructor must assign every field
            // before it may call the property setters, which then validate the arguments.
            h = 0;
            s = 0;
            v = 0;

            H = hue;
            S = saturation;
            V = value;
        }
        #endregion 

        #region Public properties getters and setters

        public double H
        {
            get { return h; }
            set
            {
                // NaN fails both comparisons, so it is rejected as well.
                if (value >= 0 && value <= 360)
                    h = value;
                else throw new System.ArgumentOutOfRangeException("H is not in the span [0, 360].");
            }
        }

        public double S
        {
            get { return s; }
            set
            {
                if (value >= 0 && value <= 1)
                    s = value;
                else throw new System.ArgumentOutOfRangeException("S is not in the span [0, 1].");
            }
        }

        public double V
        {
            get { return v; }
            set
            {
                if (value >= 0 && value <= 1)
                    v = value;
                else throw new System.ArgumentOutOfRangeException("V is not in the span [0, 1].");
            }
        }

        #endregion
    }
}
