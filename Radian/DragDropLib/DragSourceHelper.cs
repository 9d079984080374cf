using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using Radian.Utils;

namespace DragDropLib
{
    /// <summary>
    /// Starts a drag whose data carries the given pairs, with the image shown by the shell.
    /// </summary>
    public static class DragSourceHelper
    {
        public static DragDropEffects DoDragDrop(UIElement dragSource, BitmapImage dragImage, Point cursorOffset,
                                                 DragDropEffects allowedEffects, params KeyValuePair<string, object>[] data)
        {
            DataObject dataObject = new DataObject(data);

            using (System.Drawing.Bitmap bitmap = Icons.ConvertImage(dragImage))
            {
                ShDragImage shdi = new ShDragImage();
                shdi.sizeDragImage.cx = bitmap.Width;
                shdi.sizeDragImage.cy = bitmap.Height;
                shdi.ptOffset.x = (int)cursorOffset.X;
                shdi.ptOffset.y = (int)cursorOffset.Y;
                shdi.hbmpDragImage = bitmap.GetHbitmap();
                shdi.crColorKey = unchecked((int)0xFFFFFFFF);

                IDragSourceHelper sourceHelper = (IDragSourceHelper)new DragDropHelper();
                sourceHelper.InitializeFromBitmap(ref shdi, dataObject);
            }

            return DragDrop.DoDragDrop(dragSource, dataObject, allowedEffects);
        }
    }
}
