/*
 * Event data that holds one string parameter, set at construction.
 */
using System;

namespace XmlProperty
{
    public class FocusChangeEventArgs : EventArgs
    {
        public FocusChangeEventArgs(String param)
        {
            Parameter = param;
        }
        public String Parameter { get; protected set; }
    }
}
