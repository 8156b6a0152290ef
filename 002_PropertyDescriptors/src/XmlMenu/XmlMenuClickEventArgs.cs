/*
 * Carries the XmlElement of the clicked menu item to XmlMenu click handlers.
 */
using System;
using System.Xml;

namespace XmlMenu
{
    public class XmlMenuClickEventArgs : EventArgs
    {
        public XmlMenuClickEventArgs(XmlElement xml)
        {
            Xml = xml;
        }

        public XmlElement Xml
        {
            get;
            protected set;
        }
    }
}
