/*
 * Event data that asks for a string by name and value type, with a writable Value for the answer.
 */
using System;

namespace XmlProperty
{
    public class StringNeededEventArgs : EventArgs
    {
        public StringNeededEventArgs(String name, String value_type)
        {
            Name = name;
            ValueType = value_type;
            // Starts empty, so an unanswered request reads as an empty string, not null.
            Value = String.Empty;
        }
        public String Name { get; protected set; }
        public String ValueType { get; protected set; }
        public String Value { get; set; }
    }
}
