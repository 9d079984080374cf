/*
 * Serializable slice whose constructor adds the Quick Launch path to its inherited location list,
 * and whose text form is "Quick Launch".
 */
using System;
using System.Xml.Serialization;

namespace Radian.Slices
{
    [Serializable()]
    public class SliceQuickLaunch : SlicePermFolder
    {
        #region Constructor
        public SliceQuickLaunch()
        {
            m_Locations.Add(Utils.Paths.Instance.QuickLaunch);
        }
        #endregion

        public override string ToString()
        {
            return "Quick Launch";
        }
    }
}
