/*
 * Carries the XML behind a property menu event, holding the menu element, the parameter element
 * and a property node exactly as given, nulls included.
 */
using System;
using System.Xml;

namespace XmlProperty
{
    public class PropertyMenuEventArgs : EventArgs
    {
        public XmlElement Menu { get; protected set; }
        public XmlElement Parameter { get; protected set; }
        public XmlNode Property { get; protected set; }

        public PropertyMenuEventArgs(XmlElement xml_menu, XmlElement xml_parameter, XmlNode xml_param)
        {
            Menu = xml_menu;
            Parameter = xml_parameter;
            Property = xml_param;
        }
    }
    
}
