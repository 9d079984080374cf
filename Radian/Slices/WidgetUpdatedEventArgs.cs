/*
 * Event data holding one integer index, set once in the constructor and readable only through a
 * property.
 */
using System;

namespace Radian.Slices
{
    public class WidgetUpdatedEventArgs : EventArgs
    {
        #region Private Variables
        private int m_Index;
        #endregion

        #region Properties
        public int Index { get { return m_Index; } }
        #endregion

        #region Constructor
        /// <summary>
        /// No range check is made, so any int, including a negative one, is stored as given.
        /// </summary>
        public WidgetUpdatedEventArgs(int index)
        {
            m_Index = index;
        }
        #endregion
    }
}
