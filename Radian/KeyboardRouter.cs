using System.Windows;
using System.Windows.Input;

namespace Radian
{
    /// <summary>
    /// Keyboard use of the open slices: an arrow key picks the slice on its side and then its
    /// tiles one after another, Enter runs the picked tile and Escape hides Radian.
    /// </summary>
    public class KeyboardRouter
    {
        #region Variables
        private const int c_NumWidgets = 6;

        private readonly WindowMain m_Window;
        private Key m_Key = Key.None;
        private int m_Widget = -1;
        #endregion

        #region Constructor
        public KeyboardRouter(WindowMain window)
        {
            m_Window = window;
            m_Window.KeyDown += Window_KeyDown;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Forgets the picked slice and tile.
        /// </summary>
        public void ClearState()
        {
            m_Key = Key.None;
            m_Widget = -1;
        }

        /// <summary>
        /// The window's slices are bottom, left, right, top.
        /// </summary>
        private Slice GetSlice(Key key)
        {
            switch (key)
            {
                case Key.Down:
                    return m_Window.Slices[0];
                case Key.Left:
                    return m_Window.Slices[1];
                case Key.Right:
                    return m_Window.Slices[2];
                case Key.Up:
                    return m_Window.Slices[3];
                default:
                    return null;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (!m_Window.WindowShown || m_Window.DesignMode)
            {
                return;
            }

            Slice slice = GetSlice(e.Key);
            if (slice != null)
            {
                if (e.Key != m_Key)
                {
                    // Opens the slice as hovering its arrow does.
                    foreach (Slice other in m_Window.Slices)
                    {
                        other.SetVisibility(other == slice ? Visibility.Visible : Visibility.Collapsed);
                    }
                    m_Key = e.Key;
                    m_Widget = 0;
                }
                else
                {
                    m_Widget = (m_Widget + 1) % c_NumWidgets;
                }

                slice.SetSelected(m_Widget);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter && m_Widget >= 0)
            {
                GetSlice(m_Key).AnimExecute(m_Widget);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                m_Window.HideWindow();
                e.Handled = true;
            }
        }
        #endregion
    }
}
