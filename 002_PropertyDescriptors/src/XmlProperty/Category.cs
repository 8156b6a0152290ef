/*
 * Describes a named group with a nesting level and an initial collapsed state. The wrapped object
 * is also exposed through Props when it is an XmlPropertiesCollection; otherwise Props is null.
 */
using PropertyDescriptors.XmlDialog;
using System;

namespace XmlProperty
{
    public class Category
    {
        public Category(string name, int level, object obj, bool collaped)
        {
            Name = name;
            Level = level;
            InitialCollapsed = collaped;
            Object = obj;
            Props = obj as XmlPropertiesCollection;
        }

        public string Name { get; set; }
        public bool InitialCollapsed { get; protected set; }
        public int Level { get; protected set; }
        public object Object { get; protected set; }
        public XmlPropertiesCollection Props { get; protected set; }
    }
}
