/*
 * Event data holding one integer index, fixed by the constructor.
 */
using System;

namespace PropertyDescriptors.XmlDialog
{
    public class VisibleChangedEventArgs : EventArgs
    {
        public VisibleChangedEventArgs(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Protected setter: only subclasses can change the index after construction.
        /// </summary>
        public int Index { get; protected set; }
    }
}
