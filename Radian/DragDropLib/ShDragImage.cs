using System;
using System.Runtime.InteropServices;

namespace DragDropLib
{
    /// <summary>
    /// The shell's SHDRAGIMAGE: the bitmap shown under the cursor while dragging.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ShDragImage
    {
        public Win32Size sizeDragImage;
        public Win32Point ptOffset;
        public IntPtr hbmpDragImage;
        public int crColorKey;
    }
}
