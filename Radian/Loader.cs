using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using Radian.Slices;

namespace Radian
{
    /// <summary>
    /// Watches the trigger: the middle mouse button held down with the pointer kept still. While it
    /// is held the loading circle fills at the pointer; when it is full the slices open there for
    /// the application in front.
    /// </summary>
    public class Loader
    {
        #region Native
        private const int VK_MBUTTON = 0x04;

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int vKey);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);
        #endregion

        #region Variables
        private const int c_Interval = 25;
        private const int c_FillTicks = 20;
        private const int c_Tolerance = 8;

        private readonly WindowMain m_Window;
        private readonly KeyboardRouter m_KeyboardRouter;
        private DispatcherTimer m_Timer;
        private System.Drawing.Point m_Start;

        /// <summary>
        /// Ticks the button has been held; past c_FillTicks the slices are open and the button
        /// must be let go before the next trigger.
        /// </summary>
        private int m_Ticks;
        #endregion

        #region Properties
        /// <summary>
        /// While false the trigger does nothing.
        /// </summary>
        public bool RaiseEvents { get; set; }

        /// <summary>
        /// The window that was in front when Radian last opened.
        /// </summary>
        public static IntPtr TargetWindow { get; private set; }
        #endregion

        #region Constructor
        public Loader(WindowMain window, KeyboardRouter keyboardRouter)
        {
            m_Window = window;
            m_KeyboardRouter = keyboardRouter;
            Initialize();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Starts watching the trigger, or starts again.
        /// </summary>
        public void Initialize()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }

            Reset();
            m_Timer = new DispatcherTimer(TimeSpan.FromMilliseconds(c_Interval), DispatcherPriority.Input,
                                          Timer_Tick, m_Window.Dispatcher);
            m_Timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            bool held = RaiseEvents && (GetAsyncKeyState(VK_MBUTTON) & 0x8000) != 0;
            System.Drawing.Point position = System.Windows.Forms.Control.MousePosition;

            if (!held)
            {
                if (m_Ticks != 0)
                {
                    Reset();
                }
                return;
            }

            if (m_Ticks == 0)
            {
                m_Start = position;
                m_Window.Left = position.X - m_Window.Width / 2;
                m_Window.Top = position.Y - m_Window.Height / 2;
                m_Window.Topmost = true;
                m_Window.LoadingCircleCanvas.Visibility = Visibility.Visible;
            }
            else if (m_Ticks <= c_FillTicks &&
                     (Math.Abs(position.X - m_Start.X) > c_Tolerance || Math.Abs(position.Y - m_Start.Y) > c_Tolerance))
            {
                // Moved away: the circle goes and nothing opens until the button is pressed again.
                m_Window.LoadingCircleCanvas.Visibility = Visibility.Hidden;
                m_Ticks = c_FillTicks + 1;
                return;
            }

            if (m_Ticks > c_FillTicks)
            {
                return;
            }

            m_Ticks++;
            SetArc((double)m_Ticks / c_FillTicks);
            if (m_Ticks == c_FillTicks)
            {
                m_Ticks++;
                Open();
            }
        }

        /// <summary>
        /// Draws the pie up to the given share of the circle, clockwise from the top.
        /// </summary>
        private void SetArc(double share)
        {
            double angle = Math.Min(share, 0.999) * 2 * Math.PI;
            m_Window.arc.Point = new Point(50 + 50 * Math.Sin(angle), 50 - 50 * Math.Cos(angle));
            m_Window.arc.IsLargeArc = angle > Math.PI;
        }

        /// <summary>
        /// Hides the circle; a window raised over the others for it goes back to its place.
        /// </summary>
        private void Reset()
        {
            if (m_Ticks != 0)
            {
                m_Window.Topmost = m_Window.DesignMode;
            }
            m_Ticks = 0;
            SetArc(0);
            m_Window.LoadingCircleCanvas.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Prepares each slice for the application in front and shows them collapsed to their
        /// arrows.
        /// </summary>
        private void Open()
        {
            TargetWindow = GetForegroundWindow();
            uint processId;
            GetWindowThreadProcessId(TargetWindow, out processId);
            Process process = Process.GetProcessById((int)processId);

            for (int i = 0; i < 4; i++)
            {
                SliceList.GetActiveLogic(i).Prepare(process);
            }

            m_KeyboardRouter.ClearState();
            m_Window.LoadingCircleCanvas.Visibility = Visibility.Hidden;
            m_Window.ShowWindow(true, false);
            m_Window.Focus();
        }
        #endregion
    }
}
