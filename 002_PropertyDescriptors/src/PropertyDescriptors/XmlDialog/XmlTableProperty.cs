using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    /// <summary>
    /// class representing table type parameter
    /// clicking the "..." button opens up the table editor form
    /// </summary>
    public class XmlTableProperty : XmlParamBaseProperty {
        private String sDisplayValue;
        private UIPopupTable oTableEditor;

        #region CTOR

        public XmlTableProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) {

            try {
                string sHelp = HelpText;

                if (HelpMode == "Overwrite") {
                    sDescription = sHelp;
                }
                else {
                    string sTableType = xmlParameter.GetAttribute("table_type");
                    string Symbol = xmlParameter.GetAttribute("name");

                    StringBuilder sbDesc = new StringBuilder();
                    sbDesc.AppendFormat("TableType={0}, Symbol={1}", sTableType, Symbol);
                    if (sHelp != "") {
                        sbDesc.AppendFormat(", Help={0}", sHelp);
                    }

                    sDescription = sbDesc.ToString();
                }

                // caption for the button
                sDisplayValue = xmlProperty.GetAttribute("value");

                // do a level-set of the properties.xml to the parameters.xml
                //	to account for the scenario where parameters have been updated (additional rows as an example)
                XmlNodeList propertyRows = xmlProperty.SelectNodes("row");
                XmlNodeList paramRows = xmlParameter.SelectNodes("row");
                // Counts are taken before the rows are aligned; the property then holds the
                // parameter's row count, which the caption built below shows.
                int propRowCount = propertyRows.Count;
                int paramRowCount = paramRows.Count;
                int paramColCount = xmlParameter.SelectNodes("column").Count;

                if (propRowCount != paramRows.Count) {
                    // if the property has more rows then the parameter, lop off the extra rows
                    if (propRowCount > paramRowCount) {
                        // remove the extra rows
                        for (int i = paramRowCount; i < propRowCount; i++) {
                            // remove the xmlProperty ROW
                            xmlProperty.RemoveChild(propertyRows[i]);
                        }
                    }
                    else {
                        // add missing parameter rows
                        for (int i = propRowCount; i < paramRows.Count; i++) {
                            // ImportNode is needed because the parameter rows may belong to
                            // another document.
                            xmlProperty.AppendChild(xmlProperty.OwnerDocument.ImportNode(paramRows[i], true));
                        }
                    }// end doc is greater that property
                }// end row count checking

                // set caption on acquisition
                if (sDisplayValue == "0" || sDisplayValue == string.Empty) {

                    StringBuilder sbDim = new StringBuilder();
                    if (paramColCount == 1) {
                        sbDim.AppendFormat("dim ({0})", paramRowCount);
                    }
                    else {
                        sbDim.AppendFormat("dim ({0},{1})", paramRowCount, paramColCount);
                    }

                    sDisplayValue = sbDim.ToString();
                }

            }
            catch (Exception e) {
                throw new Exception(e.ToString());
            }

        }

        #endregion

        #region Overridden Functions

        /// <summary>
        ///  overridden function for enabling the Reset value on a per-property basis
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool CanResetValue(object component) {
            return true;
        }

        /// <summary>
        /// overridden function for enabling the editor to appear on a per-property basis
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        [Editor(typeof(UIPopupTable), typeof(UITypeEditor))]
        public override object GetValue(object component) {
            return sDisplayValue;
        }

        /// <summary>
        /// Intentionally empty: the table is edited through the popup form, which writes straight
        /// to the XML.
        /// </summary>
        public override void SetValue(object component, object value) {

        }

        public override Type PropertyType {
            get {
                // Once the editor exists the grid sees the editor's type, so it keeps showing the
                // "..." button.
                return oTableEditor == null ? typeof(string) : oTableEditor.GetType();
            }
        }

        public override void ResetValue(object component) {
            // The rows are then replaced entirely by copies of the parameter rows.
            PropertyValue = DefaultValue;
            // level the file rows; start by deleting the cells from property caption
            XmlNodeList rows = xmlProperty.SelectNodes("row");
            int rowCount = rows.Count;
            for (int i = 0; i < rowCount; i++) {
                // remove the xmlProperty ROW
                xmlProperty.RemoveChild(rows[i]);
            }

            // get the rows, clone them (since this populates from parameter)  and do insert for each
            XmlDocument parentDoc = xmlProperty.OwnerDocument;

            rows = xmlParameter.SelectNodes("row");
            rowCount = rows.Count;
            for (int j = 0; j < rowCount; j++) {
                // get the xmlParameter source
                XmlNode temp = rows[j].Clone();
                xmlProperty.AppendChild(parentDoc.ImportNode(temp, true));
            }
        }

        public override object GetEditor(Type editorBaseType) {
            if (xmlProperty != null) {
                if (editorBaseType == typeof(UITypeEditor)) {
                    if (oTableEditor == null) {
                        oTableEditor = new UIPopupTable(this);
                    }
                    return oTableEditor;
                }
                return base.GetEditor(editorBaseType);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// UITypeEditor for display button
        /// </summary>
        internal class UIPopupTable : System.Drawing.Design.UITypeEditor {
            private XmlParamBaseProperty oProperty;

            public UIPopupTable(XmlParamBaseProperty property) {
                oProperty = property;
            }

            /** 
             * This is the launch point for the table editor form
             */
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
                if ((context != null) && (provider != null) && (context.Instance != null)) {
                    using (XmlProperty.TableEditorForm newForm = new XmlProperty.TableEditorForm(oProperty.XmlParameter, oProperty.XmlProperty)) {
                        if (newForm.ShowDialog() == DialogResult.OK) {
                            // After OK the caption changes to this marker; the table data itself
                            // was written by the form.
                            return "-------";
                        }
                    }
                }
                return value;
            }

            /// <summary>
            /// This value describes the button style.
            /// </summary>
            /// <param name="context"></param>
            /// <returns></returns>
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
                // Disabled properties show no button.
                return (oProperty.Enabled) ? UITypeEditorEditStyle.Modal : UITypeEditorEditStyle.None;
            }
        }
    }
}
