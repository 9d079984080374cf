/*
 * Editor contract: PopulateWidget loads a widget, GetWidget hands one back, CloseRequested signals
 * closing.
 */
using System;

namespace Radian.Widgets
{
    public interface IWidgetEditor
    {
        void PopulateWidget(IWidget widget, bool supportEditing);
        IWidget GetWidget();

        event EventHandler<EventArgs> CloseRequested;
    }
}
