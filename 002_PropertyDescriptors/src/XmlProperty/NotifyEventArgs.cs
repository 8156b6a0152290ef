/*
 * Event data that holds one text string, fixed at construction.
 */
using System;

namespace XmlProperty
{
    public class NotifyEventArgs : EventArgs
    {
        public NotifyEventArgs(String str)
        {
            Text = str;
        }
        public String Text { get; protected set; }
    }
}
