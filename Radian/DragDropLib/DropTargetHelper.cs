using System.Windows;
using System.Windows.Interop;
using ComIDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace DragDropLib
{
    /// <summary>
    /// Lets the shell draw the drag image over a window while something is dragged over it.
    /// Points are relative to that window.
    /// </summary>
    public static class DropTargetHelper
    {
        private static readonly IDropTargetHelper s_Instance = (IDropTargetHelper)new DragDropHelper();

        public static void DragEnter(Window window, IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
            Win32Point pt = ToWin32(cursorOffset);
            s_Instance.DragEnter(new WindowInteropHelper(window).Handle, (ComIDataObject)data, ref pt, (int)effect);
        }

        public static void DragOver(Point cursorOffset, DragDropEffects effect)
        {
            Win32Point pt = ToWin32(cursorOffset);
            s_Instance.DragOver(ref pt, (int)effect);
        }

        public static void Drop(IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
            Win32Point pt = ToWin32(cursorOffset);
            s_Instance.Drop((ComIDataObject)data, ref pt, (int)effect);
        }

        private static Win32Point ToWin32(Point point)
        {
            Win32Point pt = new Win32Point();
            pt.x = (int)point.X;
            pt.y = (int)point.Y;
            return pt;
        }
    }
}
