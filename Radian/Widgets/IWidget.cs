using System.Windows.Media.Imaging;

namespace Radian.Widgets
{
    /// <summary>
    /// A single tile shown in a slice.
    /// </summary>
    public interface IWidget
    {
        #region Properties

        /// <summary>
        /// Gets or sets the title of this widget
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the tooltip of this widget
        /// </summary>
        string Tooltip { get; set; }

        /// <summary>
        /// Gets or sets the image of this widget
        /// </summary>
        BitmapImage Image { get; set; }

        /// <summary>
        /// Gets or sets the path to the .png or .ico file used as this widget image
        /// </summary>
        string ImageFileName { get; set; }

        /// <summary>
        /// Gets or sets the executable command of this widget
        /// </summary>
        string ExecString { get; set; }
        
        #endregion Properties

        #region Methods

        /// <summary>
        /// Runs widget logic
        /// </summary>
        /// <returns>Whether the operation was successful</returns>
        bool Execute();

        #endregion Methods
    }
}
