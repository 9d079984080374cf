/*
 * Holds a size as two int fields, cx followed by cy.
 */
namespace DragDropLib
{
    public struct Win32Size
    {
        public int cx;
        public int cy;
    }
}
