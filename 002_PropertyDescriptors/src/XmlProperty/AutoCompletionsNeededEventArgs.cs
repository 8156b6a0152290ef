/*
 * Event data that carries an XML element, with a settable autocomplete string collection for the
 * handler to fill.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace XmlProperty
{
    public class AutoCompletionsNeededEventArgs : EventArgs
    {
        public AutoCompletionsNeededEventArgs(System.Xml.XmlElement param)
        {
            Parameter = param;
        }
        public XmlElement Parameter { get; protected set; }
        /// <summary>
        /// Null until a handler assigns it.
        /// </summary>
        public AutoCompleteStringCollection Collection { get; set; }
    }
}
