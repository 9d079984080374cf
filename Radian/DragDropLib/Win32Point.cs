namespace DragDropLib
{
    /// <summary>
    /// Two int fields with x before y, the native POINT.
    /// </summary>
    public struct Win32Point
    {
        public int x;
        public int y;
    }
}
