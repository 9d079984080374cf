using System;
using System.Runtime.InteropServices;
using ComIDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace DragDropLib
{
    /// <summary>
    /// The shell's drag-image helper (CLSID_DragDropHelper). It implements both helper interfaces
    /// below.
    /// </summary>
    [ComImport]
    [Guid("4657278A-411B-11D2-839A-00C04FD918D0")]
    public class DragDropHelper
    {
    }

    [ComImport]
    [Guid("DE5BF786-477A-11D2-839D-00C04FD918D0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDragSourceHelper
    {
        void InitializeFromBitmap([In] ref ShDragImage dragImage,
                                  [In, MarshalAs(UnmanagedType.Interface)] ComIDataObject dataObject);
    }

    [ComImport]
    [Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTargetHelper
    {
        void DragEnter([In] IntPtr hwndTarget,
                       [In, MarshalAs(UnmanagedType.Interface)] ComIDataObject dataObject,
                       [In] ref Win32Point pt,
                       [In] int effect);

        void DragLeave();

        void DragOver([In] ref Win32Point pt, [In] int effect);

        void Drop([In, MarshalAs(UnmanagedType.Interface)] ComIDataObject dataObject,
                  [In] ref Win32Point pt,
                  [In] int effect);
    }
}
