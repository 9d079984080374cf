/*
 * Implements IContextContent to supply Firefox keyboard-shortcut widgets. A caller can test a
 * Process with IsRelevant and read Content. Content builds six shortcuts on first access and
 * afterwards returns that same list. Each shortcut pairs a Hotkey with a title and an icon from
 * Icons.GetImage.
 */
using Radian.Widgets;
using Radian.Slices.Context;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Radian.Utils;

namespace Radian.Slices.Context
{
    [Serializable]
    class ContextFirefox : IContextContent
    {
        private List<WidgetKeyboardShortcut> m_Content;

        /// <summary>
        /// Compares the whole process name, ignoring case, so "Firefox" matches but "firefox-bin"
        /// does not.
        /// </summary>
        public bool IsRelevant(Process processContext)
        {
            return processContext.ProcessName.Equals("firefox", StringComparison.InvariantCultureIgnoreCase);
        }

        public List<WidgetKeyboardShortcut> Content
        {
            get
            {
                // The list is built lazily, and only while the field is still null; every later
                // read returns the same instance, so changes a caller makes to it stay visible to
                // other callers.
                if (m_Content == null)
                    PopulateContent();

                return m_Content;
            }
        }

        void PopulateContent()
        {
            // Entries keep the order of the Add calls below, starting with Ctrl+D and ending with
            // Ctrl+U.
            m_Content = new List<WidgetKeyboardShortcut>();

            // A single variable is reused, but each block assigns it a fresh instance, so every
            // list entry is a separate object.
            WidgetKeyboardShortcut w;
            
            w = new WidgetKeyboardShortcut();
            w.Key = new WidgetKeyboardShortcut.Hotkey
            {
                Ctrl = true,
                Key = Keys.D
            };
            w.Title = "Add to Favorites";
            w.Image = Icons.GetImage("Resources/Context/Firefox/bookmark_add.png");
            m_Content.Add(w);

            w = new WidgetKeyboardShortcut();
            w.Key = new WidgetKeyboardShortcut.Hotkey
            {
                Ctrl = true,
                Key = Keys.T
            };
            w.Title = "New Tab";
            w.Image = Icons.GetImage("Resources/Context/Firefox/tab_new.png");
            m_Content.Add(w);

            w = new WidgetKeyboardShortcut();
            w.Key = new WidgetKeyboardShortcut.Hotkey
            {
                Ctrl = true,
                Key = Keys.W
            };
            w.Title = "Close Tab";
            w.Image = Icons.GetImage("Resources/Context/Firefox/tab_remove.png");
            m_Content.Add(w);

            w = new WidgetKeyboardShortcut();
            w.Key = new WidgetKeyboardShortcut.Hotkey
            {
                Ctrl = true,
                Shift = true,
                Key = Keys.P
            };
            w.Title = "Privacy Mode Toggle";
            w.Image = Icons.GetImage("Resources/Context/Firefox/Privacy-32.png");
            m_Content.Add(w);

            w = new WidgetKeyboardShortcut();
            // Only Key is set here, so Ctrl and Shift keep their defaults and the shortcut is
            // plain F11.
            w.Key = new WidgetKeyboardShortcut.Hotkey
            {
                Key = Keys.F11
            };
            w.Title = "Toggle Full-Screen";
            w.Image = Icons.GetImage("Resources/Context/view-fullscreen.png");
            m_Content.Add(w);

            w = new WidgetKeyboardShortcut();
            w.Key = new WidgetKeyboardShortcut.Hotkey
            {
                Ctrl = true,
                Key = Keys.U
            };
            w.Title = "View Source";
            w.Image = Icons.GetImage("Resources/Context/firefox/source.png");
            m_Content.Add(w);
        }
    }
}
