using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Radian
{
    /// <summary>
    /// A square button of the design mode bar; it is lit while its popup is open.
    /// </summary>
    public class OptionsButton : Border
    {
        #region Variables
        private static readonly Brush s_Dark = new SolidColorBrush(Color.FromArgb(0xCC, 0, 0, 0));
        private static readonly Brush s_Lit = new SolidColorBrush(Color.FromArgb(0xCC, 0x50, 0x50, 0x50));
        #endregion

        #region Constructor
        public OptionsButton()
        {
            Width = 32;
            Height = 32;
            Margin = new Thickness(2);
            CornerRadius = new CornerRadius(4);
            Cursor = System.Windows.Input.Cursors.Hand;
            TextElement.SetForeground(this, Brushes.White);
            TextElement.SetFontSize(this, 16);
            LightDown();
        }
        #endregion

        #region Methods
        public void LightUp()
        {
            Background = s_Lit;
        }

        public void LightDown()
        {
            Background = s_Dark;
        }
        #endregion
    }
}
