using System.Windows;

namespace Radian
{
    /// <summary>
    /// The start: shows WindowMain, which stays open behind the tray icon until Exit.
    /// </summary>
    public partial class App : Application
    {
    }
}
