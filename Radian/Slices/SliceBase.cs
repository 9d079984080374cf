using Radian.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Radian.Widgets;

namespace Radian.Slices
{
    [Serializable]
    public abstract class SliceBase : ISliceLogic, IEnumerable<IWidget>, IEnumerable, ICloneable
    {
        /// <summary>
        /// Subscribers are left out of serialization, so after deserialization the event has no
        /// handlers until they subscribe again.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<WidgetUpdatedEventArgs> OnWidgetUpdated;

        protected const int c_NumWidgets = 6;

        protected bool m_Initialized;

        /// <summary>
        /// Unset slots stay null until the indexer getter reads them.
        /// </summary>
        IWidget[] m_Widgets;

        public IWidget this[int index]
        {
            get 
            {
                // Reading an empty slot stores a WidgetEmpty in it without raising
                // OnWidgetUpdated, so only explicit assignments notify listeners.
                var w = m_Widgets[index];
                if (w == null)
                {
                    w = new WidgetEmpty();
                    m_Widgets[index] = w;
                }
                return w; 
            }
            set 
            { 
                m_Widgets[index] = value;
                if (OnWidgetUpdated != null)
                    OnWidgetUpdated(this, new WidgetUpdatedEventArgs(index));
            }
        }

        protected bool m_SupportSingleEdit;
        public bool SupportSingleEdit { get { return m_SupportSingleEdit; } }

        protected bool m_SupportOptions;
        public bool SupportOptions { get { return m_SupportOptions; } }
        
        public SliceBase()
        {
            m_Widgets = new IWidget[c_NumWidgets];
        }

        public virtual bool Prepare(Process processContext)
        {
            return true;
        }

        public abstract void Initialize();
        public abstract void DragValidate(int widgetIndex, DragEventArgs e);
        public abstract void DropHandle(int widgetIndex, DragEventArgs e);
        public abstract UIElement GetOptions();

        #region Switch

        /// <summary>
        /// Swaps two tiles within this slice, found by its position in SliceList.
        /// </summary>
        public virtual void Switch(int index1, int index2)
        {
            int currentIndex = SliceList.IndexOf(this);
            Switch(currentIndex, currentIndex, index1, index2);
        }

        /// <summary>
        /// The swap goes through the indexers of the active logic for each slice, so both
        /// assignments raise OnWidgetUpdated. The first value is read before either write so it is
        /// not lost.
        /// </summary>
        public static void Switch(int slice1, int slice2, int index1, int index2)
        {
            var widget = SliceList.GetActiveLogic(slice1)[index1];
            SliceList.GetActiveLogic(slice1)[index1] = SliceList.GetActiveLogic(slice2)[index2];
            SliceList.GetActiveLogic(slice2)[index2] = widget;
        }

        #endregion

        #region IEnumerable<IWidget>

        /// <summary>
        /// Enumerates the raw array, so slots never read through the indexer come back as null, not
        /// as WidgetEmpty.
        /// </summary>
        public IEnumerator<IWidget> GetEnumerator()
        {
            return m_Widgets.Cast<IWidget>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Widgets.GetEnumerator();
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the same m_Widgets array and event handlers
        /// as the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
