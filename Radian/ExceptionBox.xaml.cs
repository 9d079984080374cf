using System;
using System.Windows;

namespace Radian
{
    /// <summary>
    /// Shows an unhandled exception. Unless it is terminating, the user goes on or quits Radian.
    /// </summary>
    public partial class ExceptionBox
    {
        #region Constructor
        private ExceptionBox(Exception exception, bool isTerminating)
        {
            InitializeComponent();
            textMessage.Text = exception != null ? exception.Message : "Unknown error";
            textDetails.Text = exception != null ? exception.ToString() : string.Empty;
            if (isTerminating)
            {
                buttonContinue.Visibility = Visibility.Collapsed;
                buttonQuit.Content = "Close";
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gives whether the exception is handled: true once the user chose to go on, or to quit
        /// (Radian then shuts down); null for a terminating exception.
        /// </summary>
        public static bool? Show(Exception exception, bool isTerminating)
        {
            bool? goOn = new ExceptionBox(exception, isTerminating).ShowDialog();
            if (isTerminating)
            {
                return null;
            }

            if (goOn != true)
            {
                Application.Current.Shutdown();
            }
            return true;
        }

        private void ButtonContinue_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #endregion
    }
}
