/*
 * Event data that names an XML node. The All flag is false when the caller omits it.
 */
using System;
using System.Xml;

namespace XmlProperty
{
    public class UpdateObjectArgs : EventArgs
    {
        public UpdateObjectArgs(XmlNode node, bool all = false)
        {
            Node = node;
            All = all;
        }
        public XmlNode Node { get; protected set; }
        public bool All { get; protected set; }
    }
}
