using Radian.Slices.Context;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Radian.Slices
{
    [Serializable]
    public class SliceContext : SliceBase
    {
        public override void Initialize()
        {
            m_SupportOptions = true;
            m_SupportSingleEdit = true;

            // The list is order-sensitive. Prepare uses the first entry whose IsRelevant returns
            // true.
            m_ContextContents = new List<IContextContent>();

            m_ContextContents.Add(new ContextFirefox());
        }

        public override void DragValidate(int widgetIndex, DragEventArgs e)
        {
        }

        public override void DropHandle(int widgetIndex, DragEventArgs e)
        {
        }

        public override string ToString()
        {
            return "Context";
        }

        /// <summary>
        /// A read-only list of the shortcuts, each title with its keys.
        /// </summary>
        public override UIElement GetOptions()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            foreach (var context in m_ContextContents)
            {
                foreach (var shortcut in context.Content)
                {
                    panel.Children.Add(new TextBlock
                    {
                        Text = shortcut.Title + ": " + shortcut.Key,
                        Foreground = Brushes.White
                    });
                }
            }
            return panel;
        }

        #region Prepare

        private List<IContextContent> m_ContextContents;

        /// <summary>
        /// Returns false when no context matches the process, and the tiles are left as they were.
        /// </summary>
        public override bool Prepare(Process processContext)
        {
            base.Prepare(processContext);

            IContextContent matchedContext = null;
            try
            {
                // First throws InvalidOperationException when nothing matches or the list is
                // empty. That case is caught here and turned into a false result.
                matchedContext = m_ContextContents.First(context => context.IsRelevant(processContext));
            }
            catch (InvalidOperationException)
            {
                return false;
            }

            int index = 0;
            foreach (var item in matchedContext.Content)
            {
                // Assigning through the indexer raises OnWidgetUpdated for each filled tile.
                this[index] = item;
                ++index;
                if (index >= SliceBase.c_NumWidgets)
                    break;
            }

            return true;
        }

        #endregion
    }
}
