using System;
using System.Windows;
using System.Windows.Input;
using Radian.License;

namespace Radian
{
    /// <summary>
    /// The licence popup: hands a serial to the Verifier and says whether the licence server
    /// accepted it.
    /// </summary>
    public partial class LicenseOptions
    {
        #region Events
        public event EventHandler<EventArgs> CloseRequest;
        #endregion

        #region Constructor
        public LicenseOptions()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        private void ButtonActivate_Click(object sender, RoutedEventArgs e)
        {
            textResult.Text = Verifier.Instance.SetSerial(textSerial.Text.Trim())
                ? "Thank you: the license is accepted."
                : "The license server did not accept this serial.";
        }

        private void CloseButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (CloseRequest != null)
            {
                CloseRequest(this, new EventArgs());
            }
        }
        #endregion
    }
}
