using System;
using System.Collections.Generic;
using System.Windows;
using Radian.Widgets;
using Radian.Slices.Context;

namespace Radian.Slices
{
    /// <summary>
    /// Contract for a set of widgets shown as one slice. Enumeration yields the widgets and Clone
    /// lets a slice be copied as a whole; the indexer, Switch, DragValidate and DropHandle all
    /// address widgets by position in that sequence.
    /// </summary>
    public interface ISliceLogic : IEnumerable<IWidget>, ICloneable
    {
        #region Properties

        /// <summary>
        /// Gets or sets the widget at a specific index
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Widget</returns>
        IWidget this[int index] { get; set; }
        
        /// <summary>
        /// Gets a flag indicating whether this slice logic supports editing of one widget at a time
        /// </summary>
        bool SupportSingleEdit { get; }

        /// <summary>
        /// Gets a flag indicating whether this slice logic supports custom options
        /// </summary>
        bool SupportOptions { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes the slice logic
        /// </summary>
        void Initialize();

        /// <summary>
        /// Switches two widget positions
        /// </summary>
        /// <param name="index1">Index of first widget</param>
        /// <param name="index2">Index of second widget</param>
        void Switch(int index1, int index2);

        /// <summary>
        /// Initiates this slice logic given the current application context
        /// </summary>
        /// <param name="processContext">Current process on focus</param>
        /// <returns>Whether the scheme succesfully initialized</returns>
        bool Prepare(System.Diagnostics.Process processContext);

        
        /// <summary>
        /// Validates a drag action on a widget
        /// </summary>
        /// <param name="widgetIndex">Widget index</param>
        /// <param name="e">Drag event args</param>
        void DragValidate(int widgetIndex, DragEventArgs e);

        /// <summary>
        /// Handles a drop action on a widget
        /// </summary>
        /// <param name="widgetIndex">Widget index</param>
        /// <param name="e">Drag event args</param>
        void DropHandle(int widgetIndex, DragEventArgs e);
        
        /// <summary>
        /// Gets a pointer to the UI element representing the options of this slice logic
        /// </summary>
        /// <returns>Pointer to control</returns>
        UIElement GetOptions();

        /// <summary>
        /// Fires when a widget is updated
        /// </summary>
        event EventHandler<WidgetUpdatedEventArgs> OnWidgetUpdated;

        #endregion Methods
    }
}
