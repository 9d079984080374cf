using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ComIDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace DragDropLib
{
    /// <summary>
    /// The data of a drag: the managed pairs, each under its key, in a WPF data object, and beside
    /// them whatever the shell sets (the drag image), which a WPF data object does not take.
    /// </summary>
    [ComVisible(true)]
    public class DataObject : ComIDataObject
    {
        #region Variables
        private const int S_OK = 0;
        private const int DV_E_FORMATETC = unchecked((int)0x80040064);

        private readonly ComIDataObject m_Data;
        private readonly List<KeyValuePair<FORMATETC, STGMEDIUM>> m_Storage = new List<KeyValuePair<FORMATETC, STGMEDIUM>>();
        #endregion

        #region Native
        [DllImport("ole32.dll")]
        private static extern IntPtr OleDuplicateData(IntPtr hSrc, short cfFormat, uint uiFlags);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);
        #endregion

        #region Constructor
        public DataObject(KeyValuePair<string, object>[] data)
        {
            System.Windows.DataObject managed = new System.Windows.DataObject();
            foreach (KeyValuePair<string, object> pair in data)
            {
                managed.SetData(pair.Key, pair.Value);
            }
            m_Data = managed;
        }
        #endregion

        #region IDataObject
        public void GetData(ref FORMATETC format, out STGMEDIUM medium)
        {
            int index = Find(format);
            if (index < 0)
            {
                m_Data.GetData(ref format, out medium);
                return;
            }
            medium = Copy(m_Storage[index].Value, format.cfFormat);
        }

        public void GetDataHere(ref FORMATETC format, ref STGMEDIUM medium)
        {
            m_Data.GetDataHere(ref format, ref medium);
        }

        public int QueryGetData(ref FORMATETC format)
        {
            return Find(format) >= 0 ? S_OK : m_Data.QueryGetData(ref format);
        }

        public int GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
        {
            return m_Data.GetCanonicalFormatEtc(ref formatIn, out formatOut);
        }

        /// <summary>
        /// Keeps the medium, replacing one of the same format; it is copied unless ours to release.
        /// </summary>
        public void SetData(ref FORMATETC format, ref STGMEDIUM medium, bool release)
        {
            int index = Find(format);
            if (index >= 0)
            {
                STGMEDIUM old = m_Storage[index].Value;
                ReleaseStgMedium(ref old);
                m_Storage.RemoveAt(index);
            }
            m_Storage.Add(new KeyValuePair<FORMATETC, STGMEDIUM>(format, release ? medium : Copy(medium, format.cfFormat)));
        }

        public IEnumFORMATETC EnumFormatEtc(DATADIR direction)
        {
            return m_Data.EnumFormatEtc(direction);
        }

        public int DAdvise(ref FORMATETC format, ADVF advf, IAdviseSink adviseSink, out int connection)
        {
            return m_Data.DAdvise(ref format, advf, adviseSink, out connection);
        }

        public void DUnadvise(int connection)
        {
            m_Data.DUnadvise(connection);
        }

        public int EnumDAdvise(out IEnumSTATDATA enumAdvise)
        {
            return m_Data.EnumDAdvise(out enumAdvise);
        }
        #endregion

        #region Helpers
        private int Find(FORMATETC format)
        {
            return m_Storage.FindIndex(pair => pair.Key.cfFormat == format.cfFormat &&
                                               pair.Key.dwAspect == format.dwAspect &&
                                               (pair.Key.tymed & format.tymed) != 0);
        }

        /// <summary>
        /// A medium the receiver may release on its own: a global block is duplicated, a stream or
        /// storage gets one more reference.
        /// </summary>
        private static STGMEDIUM Copy(STGMEDIUM medium, short cfFormat)
        {
            STGMEDIUM copy = medium;
            copy.pUnkForRelease = null;
            if (medium.tymed == TYMED.TYMED_HGLOBAL)
            {
                copy.unionmember = OleDuplicateData(medium.unionmember, cfFormat, 0);
            }
            else if (medium.tymed == TYMED.TYMED_ISTREAM || medium.tymed == TYMED.TYMED_ISTORAGE)
            {
                Marshal.AddRef(medium.unionmember);
            }
            return copy;
        }
        #endregion
    }
}
