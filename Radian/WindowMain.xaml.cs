using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Radian.License;
using Radian.Slices;
using Radian.Utils;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Radian
{
    public partial class WindowMain : Window
    {
        private readonly String m_ConfigFile;
        private System.Windows.Forms.Timer m_TimerTooltip;
        private System.Windows.Forms.NotifyIcon m_NotifyIcon;
        private System.Windows.Forms.MenuItem m_ItemTrigger;
        private Dictionary<Slice, Thickness> m_ToolTipLocations;
        private Slice[] m_Slices;

        private bool m_DesignMode;
        private bool m_WindowShown;
        private Loader m_Loader;

        public Slice[] Slices { get { return m_Slices; } }
        public bool WindowShown { get { return m_WindowShown; } }
        public bool DesignMode { get { return m_DesignMode; } }

        public static DateTime OpenedTime = System.DateTime.Now;
        private KeyboardRouter m_KeyboardRouter;

        public WindowMain()
        {
            InitializeComponent();
            AppDomain.CurrentDomain.UnhandledException += Handle_UnhandledException;
            Dispatcher.UnhandledException += Dispatcher_UnhandledException;


            m_ConfigFile = System.IO.Path.Combine(
                System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Radian"),
                "Radian.cfg");

            m_Slices = new Slice[] { sliceBottom, sliceLeft, sliceRight, sliceTop };

            m_ToolTipLocations = new Dictionary<Slice, Thickness>();
            InitializeToolTipLocations();

            LoadSettings();
            InitializeNotifyIcon();
            InitializeTimers();
            InitializeLicense();
            LoadingCircleCanvas.Visibility = Visibility.Hidden;

            Focusable = true;
        }

        private void LoadSettings()
        {
            Settings.Instance = Settings.Instance.BinaryDeserialize<Settings>(m_ConfigFile);
            Radian.Slices.SliceList.LoadActiveSlices(Settings.Instance.Slices);

            for (int i = 0; i < m_Slices.Length; i++)
            {
                m_Slices[i].Index = i;
                if(Settings.Instance.Slices[i] != null)
                    m_Slices[i].SetLogic(Settings.Instance.Slices[i].Active);
                else
                    m_Slices[i].SetLogic(Radian.Slices.SliceList.GetDefaultSlice(i));
                m_Slices[i].Color = (Color)ColorConverter.ConvertFromString(Settings.Instance.SliceColors[i]);
            }
        }

        private void SaveSettings()
        {
            Settings.Instance.Slices = Radian.Slices.SliceList.GetActiveSlices();
            Settings.Instance.SliceColors = new List<Slice>(m_Slices).ConvertAll(slice => slice.Color.ToString()).ToArray();

            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(m_ConfigFile));
            Settings.Instance.BinarySerialize(m_ConfigFile);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mainOptions.CloseRequest += MainOptions_CloseRequest;

            foreach (Slice slice in m_Slices)
            {
                slice.OnOpened += Slice_OnOpened;
                slice.OnWidgetSelected += Slice_OnWidgetSelected;
                slice.OnWidgetDeselected += Slice_OnWidgetDeselected;
                slice.OnUnlicensedExecute += Slice_OnUnlicensedExecute;
            }

            if (Settings.Instance.FreshInstall)
            {
                Show();
                tipPanel.Visibility = Visibility.Visible;
                MainOptions.SetStartup();
            }

            m_KeyboardRouter = new KeyboardRouter(this);
            m_Loader = new Loader(this, m_KeyboardRouter);
            SetDesignMode(Settings.Instance.FreshInstall);
        }

        private void InitializeToolTipLocations()
        {
            m_ToolTipLocations.Add(sliceTop, new Thickness(0, -500, 0, 0));
            m_ToolTipLocations.Add(sliceBottom, new Thickness(0, 500, 0, 0));
            m_ToolTipLocations.Add(sliceRight, new Thickness(-400, 0, 0, 0));
            m_ToolTipLocations.Add(sliceLeft, new Thickness(400, 0, 0, 0));
        }

        private void InitializeTimers()
        {
            m_TimerTooltip = new System.Windows.Forms.Timer();
            m_TimerTooltip.Enabled = false;
            m_TimerTooltip.Interval = 250;
            m_TimerTooltip.Tick += TimerToolTip_Tick;
        }


        private void InitializeLicense()
        {
            try
            {
                bool expired = !Verifier.Instance.CachedVerify();

                if (!expired && Verifier.Instance.IsSerialSet())
                {
                    gridLicense.Visibility = Visibility.Hidden;
                    optionsLicense.Visibility = Visibility.Hidden;
                }

                textDaysLeft.Text = Verifier.Instance.GetNumDaysLeft().ToString();
                textExpired.Visibility = expired ? Visibility.Visible : Visibility.Hidden;
                panelDaysLeft.Visibility = expired ? Visibility.Hidden : Visibility.Visible;

                Verifier.Instance.SetUsed();
            }
            catch (ArgumentNullException e)
            {
                MessageBox.Show(e.Message);
                this.Close();
            }
        }

        private static void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            bool? returnValue = ExceptionBox.Show(e.Exception, false);
            if (returnValue != null)
            {
                e.Handled = returnValue.Value;
            }
        }

        static void Handle_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ExceptionBox.Show(e.ExceptionObject as Exception, e.IsTerminating);
        }

        #region System Tray

        private void SetIcon(string res)
        {
            BitmapImage image = (BitmapImage)FindResource(res);
            using (System.Drawing.Bitmap bitmap = Icons.ConvertImage(image))
            {
                // The icon keeps its own copy, so the handle and the replaced icon are freed here
                IntPtr handle = bitmap.GetHicon();
                System.Drawing.Icon old = m_NotifyIcon.Icon;
                m_NotifyIcon.Icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(handle).Clone();
                Icons.DestroyIcon(handle);
                if (old != null) old.Dispose();
            }
        }

        private void InitializeNotifyIcon()
        {
            System.Windows.Forms.ContextMenu trayMenu = new System.Windows.Forms.ContextMenu();

            MenuItem itemTrigger = new System.Windows.Forms.MenuItem("Disable Trigger");
            itemTrigger.Checked = false;
            itemTrigger.Click += ItemTrigger_Click;
            m_ItemTrigger = itemTrigger;

            MenuItem itemOpen = new System.Windows.Forms.MenuItem("Open Design Mode");
            itemOpen.Click += ItemOpen_Click;

            MenuItem itemExit = new System.Windows.Forms.MenuItem("Exit");
            itemExit.Click += ItemExit_Click;

            trayMenu.MenuItems.Add(itemOpen);
            trayMenu.MenuItems.Add(itemTrigger);
            trayMenu.MenuItems.Add("-");
            trayMenu.MenuItems.Add(itemExit);

            m_NotifyIcon = new System.Windows.Forms.NotifyIcon();
            m_NotifyIcon.ContextMenu = trayMenu;
            m_NotifyIcon.Text = "Radian";
            m_NotifyIcon.DoubleClick += NotifyIcon_DoubleClick;

            SetIcon("RadianIco");

            m_NotifyIcon.Visible = true;
        }

        private void ItemTrigger_Click(Object sender, EventArgs e)
        {
            System.Windows.Forms.MenuItem item = (System.Windows.Forms.MenuItem)sender;
            item.Checked = !item.Checked;

            m_Loader.RaiseEvents = !item.Checked;

            SetIcon(m_Loader.RaiseEvents ? "RadianIco" : "RadianIcoDisabled");
        }

        private void ItemExit_Click(Object sender, EventArgs e)
        {
            this.Close();
        }

        private void ItemOpen_Click(Object sender, EventArgs e)
        {
            SetDesignMode(true);
        }

        private void NotifyIcon_DoubleClick(Object sender, EventArgs e)
        {
            SetDesignMode(true);
        }
        #endregion

        private void Window_Deactivated(object sender, EventArgs e)
        {
            this.HideWindow();
        }

        private void Slice_OnUnlicensedExecute(object sender, EventArgs e)
        {
            popupLicense.IsOpen = true;
            SetDesignMode(true);
        }

        private void Slice_OnWidgetDeselected(object sender, EventArgs e)
        {
            DeactivateToolTip();
        }

        private void Slice_OnWidgetSelected(object sender, Slice.WidgetSelectedEventArgs e)
        {
            ShowToolTip(e.Widget.Title, e.Widget.Image, (Slice)sender);
        }

        private void Slice_OnOpened(object sender, EventArgs e)
        {
            if (!m_DesignMode)
            {
                this.HideToolTip();
                foreach (Slice slice in m_Slices)
                {
                    if (slice != sender)
                        slice.SetVisibility(Visibility.Collapsed);
                }

                m_KeyboardRouter.ClearState();
            }
        }

        private void HideToolTip()
        {
            gridTooltip.Visibility = Visibility.Hidden;
        }

        private void ShowToolTip(string text, BitmapImage image)
        {
            ShowToolTip(text, image, null);
        }

        private void DeactivateToolTip()
        {
            m_TimerTooltip.Enabled = true;
        }

        private void ShowToolTip(string text, BitmapImage image, Slice origin)
        {
            if (Settings.Instance.ShowTooltip)
            {
                m_TimerTooltip.Enabled = false;

                textBoxTooltip.Text = text;
                tooltipImage.Source = image;

                ((GradientBrush)rectToolTip.Fill).GradientStops[0].Color = origin != null ? origin.Color : Colors.Gray;

                gridTooltip.Margin = (m_DesignMode || !Settings.Instance.DynamicTooltip) ? m_ToolTipLocations[sliceBottom] : m_ToolTipLocations[origin ?? sliceBottom];
                gridTooltip.Visibility = Visibility.Visible;
            }
        }

        private void TimerToolTip_Tick(Object sender, EventArgs e)
        {
            gridTooltip.Visibility = Visibility.Hidden;
            m_TimerTooltip.Enabled = false;
        }


        public void ShowWindow(bool collapse, bool complete)
        {
            m_WindowShown = true;

            if (complete)
            {
                if (!Verifier.Instance.IsSerialSet())
                {
                    gridLicense.Visibility = Visibility.Visible;
                }
                gridTop.Visibility = Visibility.Visible;
            }

            if (collapse)
            {
                foreach (Slice slice in m_Slices) slice.SetVisibility(Visibility.Collapsed);
            }

            if (!Topmost)
            {
                Topmost = true;
                Show();
                Topmost = false;
            }
            else
            {
                Show();
            }
            BringIntoView();
            Activate();
            WindowState = WindowState.Normal;

            Shell.SetActiveWindow(((HwndSource)HwndSource.FromVisual(this)).Handle);
            Shell.SetForegroundWindow(((HwndSource)HwndSource.FromVisual(this)).Handle);
        }

        private void HideSlices()
        {
            if (!m_DesignMode)
            {
                foreach (Slice slice in m_Slices) slice.SetVisibility(Visibility.Hidden);
            }

            gridTooltip.Visibility = Visibility.Hidden;
        }

        public void HideWindow()
        {
            if (!m_DesignMode)
            {
                this.m_WindowShown = false;
                popupOptions.IsOpen = false;
                popupLicense.IsOpen = false;
                
                gridTop.Visibility = Visibility.Hidden;
                gridLicense.Visibility = Visibility.Hidden;

                m_KeyboardRouter.ClearState();
                HideSlices();


            }
        }

        public void SetDesignMode(bool designMode)
        {
            m_DesignMode = designMode;
            Topmost = designMode;

            if (designMode)
            {
                textDaysLeft.Text = Verifier.Instance.GetNumDaysLeft().ToString();

                System.Drawing.Rectangle rc = Screen.PrimaryScreen.WorkingArea;
                Left = rc.Width / 2d - this.Width / 2;
                Top = rc.Height / 2d - this.Height /2;
                ShowWindow(true, true);

                m_Loader.RaiseEvents = false;
            }
            else
            {
                HideWindow();
                tipPanel.Visibility = Visibility.Hidden;

                m_Loader.RaiseEvents = !m_ItemTrigger.Checked;

                Settings.Instance.FreshInstall = false;
                SaveSettings();
            }

            foreach (Slice slice in m_Slices)
                slice.DesignMode = designMode;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                m_NotifyIcon.Visible = false;
                Settings.Instance.FreshInstall = false;
                SaveSettings();
            }
            finally
            {
                if (m_Loader != null)
                    m_Loader.RaiseEvents = false;
            }
        }

        private void CloseButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.SetDesignMode(false);
        }

        private void CloseButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ShowToolTip("Exit Design Mode", null);
        }

        private void CloseButton_MouseLeave(object sender, MouseEventArgs e)
        {
            DeactivateToolTip();
        }

        private void OptionsButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ShowToolTip("Radian Options", null);
        }

        private void OptionsButton_MouseLeave(object sender, MouseEventArgs e)
        {
            DeactivateToolTip();
        }

        private void OptionsButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            popupOptions.PlacementTarget = optionsButton;
            popupOptions.Placement = PlacementMode.Bottom;
            popupOptions.HorizontalOffset = -mainOptions.Width + optionsButton.Width;

            if (!popupOptions.IsOpen)
            {
                //load new options just before opening
                mainOptions.LoadSettings();
            }

            popupOptions.IsOpen = !popupOptions.IsOpen;
        }

        private void PopupOptions_Closed(object sender, EventArgs e)
        {
            optionsButton.LightDown();
            mainOptions.SaveSettings();
            m_Loader.Initialize();
        }

        private void MainOptions_CloseRequest(object sender, EventArgs e)
        {
            popupOptions.IsOpen = false;
        }

        private void PopupOptions_Opened(object sender, EventArgs e)
        {
            optionsButton.LightUp();
        }

        private void MoveButton_MouseLeave(object sender, MouseEventArgs e)
        {
            HideToolTip();
        }

        private void MoveButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void MoveButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ShowToolTip("Move Radian", null);
        }

        private void OptionLicense_MouseEnter(object sender, MouseEventArgs e)
        {
            ShowToolTip("Enter License Information", null);
        }

        private void OptionLicense_MouseLeave(object sender, MouseEventArgs e)
        {
            HideToolTip();
        }

        private void OptionLicense_MouseUp(object sender, MouseButtonEventArgs e)
        {
            popupLicense.PlacementTarget = optionsLicense;
            popupLicense.Placement = PlacementMode.Bottom;
            popupLicense.IsOpen = !popupLicense.IsOpen;
        }

        private void PopupLicense_Opened(object sender, EventArgs e)
        {

            optionsLicense.LightUp();
        }

        private void PopupLicense_Closed(object sender, EventArgs e)
        {
            optionsLicense.LightDown();
            InitializeLicense();
        }

        private void LicenseOptions_CloseRequest(object sender, EventArgs e)
        {
            popupLicense.IsOpen = false;
        }

        private void popupLicense_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Shell.SetForegroundWindow(((HwndSource)HwndSource.FromVisual(popupLicense)).Handle);
        }

        private void popupOptions_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Shell.SetForegroundWindow(((HwndSource)HwndSource.FromVisual(popupOptions)).Handle);
        }
        private void Label_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start(new ProcessStartInfo("http://www.launcher-app.example/"));
        }
    }

}
