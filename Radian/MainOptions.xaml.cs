using System;
using System.Windows.Input;
using Microsoft.Win32;
using Radian.Utils;

namespace Radian
{
    /// <summary>
    /// The options popup: what Settings holds, and whether Radian starts with Windows.
    /// </summary>
    public partial class MainOptions
    {
        #region Variables
        private const string c_RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string c_RunValue = "Radian";
        #endregion

        #region Events
        public event EventHandler<EventArgs> CloseRequest;
        #endregion

        #region Constructor
        public MainOptions()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        public void LoadSettings()
        {
            checkTooltip.IsChecked = Settings.Instance.ShowTooltip;
            checkDynamicTooltip.IsChecked = Settings.Instance.DynamicTooltip;
            checkArrowNav.IsChecked = Settings.Instance.ArrowNav;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(c_RunKey))
            {
                checkStartup.IsChecked = key != null && key.GetValue(c_RunValue) != null;
            }
        }

        public void SaveSettings()
        {
            Settings.Instance.ShowTooltip = checkTooltip.IsChecked == true;
            Settings.Instance.DynamicTooltip = checkDynamicTooltip.IsChecked == true;
            Settings.Instance.ArrowNav = checkArrowNav.IsChecked == true;
            if (checkStartup.IsChecked == true)
            {
                SetStartup();
            }
            else
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(c_RunKey))
                {
                    key.DeleteValue(c_RunValue, false);
                }
            }
        }

        /// <summary>
        /// Registers Radian to start with Windows.
        /// </summary>
        public static void SetStartup()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(c_RunKey))
            {
                key.SetValue(c_RunValue, "\"" + System.Windows.Forms.Application.ExecutablePath + "\"");
            }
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
