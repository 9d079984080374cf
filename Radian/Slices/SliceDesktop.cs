/*
 * Serializable slice that seeds its inherited location list with the desktop path when
 * constructed, and displays itself as "Desktop".
 */
using System;
using System.Xml.Serialization;

namespace Radian.Slices
{
    [Serializable()]
    public class SliceDesktop : SlicePermFolder
    {
        #region Constructor
        public SliceDesktop()
        {
            m_Locations.Add(Utils.Paths.Instance.Desktop);
        }
        #endregion

        public override string ToString()
        {
            return "Desktop";
        }
    }
}
