/*
 * Event data that names a requested dictionary by name and value type. Callers add pairs through
 * Add, and the internal getDictionary returns the collected pairs within the assembly.
 */
using System;
using System.Collections.Generic;

namespace XmlProperty
{
    public class DictionaryNeededEventArgs : EventArgs
    {
        private Dictionary<String, String> oDictionary = new Dictionary<string, string>();
        public DictionaryNeededEventArgs(String name, String value_type)
        {
            Name = name;
            ValueType = value_type;
        }
        public String Name { get; protected set; }
        public String ValueType { get; protected set; }
        internal Dictionary<String, String> getDictionary()
        {
            return oDictionary;
        }

        /// <summary>
        /// A name already present keeps its first value, and later duplicates are ignored instead
        /// of throwing.
        /// </summary>
        public void Add(String name, String value)
        {
            if (!oDictionary.ContainsKey(name))
            {
                oDictionary.Add(name, value);
            }
        }
    }
}
