/*
 * Edits an XML element's text through the CDATA section that is its first child. The constructor
 * reuses a leading CDATA node or inserts a new one holding "true", so the element has one from
 * then on. PropertyValue reads and writes that node's text. SetValue trims the input and passes it
 * through XmlConvert.VerifyXmlChars before storing it.
 */
using System;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    public class XmlInnerTextProperty : XmlBaseProperty {
        #region Definitions
        XmlElement xmlProperty;
        XmlCDataSection cDataSection;
        #endregion
        #region Constructor
        /// <summary>
        /// The parameter element goes to the base and the value element is kept here; GetNode
        /// returns the value element.
        /// </summary>
        public XmlInnerTextProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_parameter, null) {
            xmlProperty=xml_value;
            if (xmlProperty.FirstChild is XmlCDataSection) {
                cDataSection=(XmlCDataSection)xmlProperty.FirstChild;
            } else {
                cDataSection=(XmlCDataSection)xmlProperty.OwnerDocument.CreateCDataSection("true");
                xmlProperty.PrependChild(cDataSection);
            }
            InitialValue=PropertyValue;
        }
        #endregion
        #region Common
        public override void SetValue(object component, object value) {
            string sValueText=Convert.ToString(value).Trim();
            // VerifyXmlChars throws XmlException on characters not allowed in XML instead of
            // removing them, so such text never reaches the CDATA node.
            string sCleanedText=XmlConvert.VerifyXmlChars(sValueText);
            if (sCleanedText==null) sCleanedText=string.Empty; //For Null input
            PropertyValue=sCleanedText;
        }
        public override System.Xml.XmlNode GetNode() {
            return xmlProperty;
        }
        public override object GetValue(object component) {
            string sValueText=PropertyValue;
            return sValueText;
        }

        /// <summary>
        /// The default is written as is, without the trimming and character check that SetValue
        /// applies.
        /// </summary>
        public override void ResetValue(object component) {
            PropertyValue=DefaultValue;
        }
        #endregion
        #region Properties
        public override string PropertyValue {
            get {
                if (cDataSection==null) return string.Empty;
                else return cDataSection.InnerText;
            }
            set {
                if (cDataSection!=null) cDataSection.InnerText=value;
            }
        }
        #endregion
    }
}
