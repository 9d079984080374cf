using System.Collections.Generic;
using System.Diagnostics;
using Radian.Slices.Context;

namespace Radian.Slices.Context
{
    /// <summary>
    /// A source of keyboard shortcut lists that depends on the focused application.
    /// </summary>
    public interface IContextContent
    {
        /// <summary>
        /// Checks whether the specified process is relevant to this context source
        /// </summary>
        /// <param name="processContext">Process</param>
        /// <returns>Is a relevant process?</returns>
        bool IsRelevant(Process processContext);

        /// <summary>
        /// Gets the context content list for the most current process
        /// </summary>
        List<Widgets.WidgetKeyboardShortcut> Content { get; }

    }
}
