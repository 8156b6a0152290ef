/*
 * A drop-list property that re-applies its own value when another named parameter's value changes
 * in the same XML document. The constructor hooks the document's NodeChanged event, reads the name
 * to watch from "update" and reads an optional condition from a "cond" child's CDATA. updateNodes
 * calls SetValue with GetValue's result when the changed node belongs to a "value" attribute of
 * the element named by "update" and the condition evaluates true.
 */
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    public class XmlAttrUpdateingDroplistProperty : XmlAttrDroplistProperty {
        /// <summary>
        /// Kept as a field so the delegate attached to NodeChanged stays reachable through this
        /// object.
        /// </summary>
        private XmlNodeChangedEventHandler handler;
        private string sUpdateOn, conditional;
        private XmlElement form, evaluate;

		#region Constructor
		public XmlAttrUpdateingDroplistProperty(XmlAttribute xml_property, XmlElement xml_evaluate) : base(xml_property, xml_evaluate) {
            sUpdateOn=xml_evaluate.GetAttribute("update");
            handler=new XmlNodeChangedEventHandler(updateNodes);
            xml_evaluate.OwnerDocument.NodeChanged+=handler;
            XmlNode node=xml_evaluate.SelectSingleNode("cond");
            // Without a CDATA first child, the condition stays null and updateNodes ignores every
            // change.
            if (node != null && node.FirstChild is XmlCDataSection) {
                conditional=((XmlCDataSection)node.FirstChild).Data;
            } else {
                conditional=null;
            }
            form=xml_evaluate.OwnerDocument.DocumentElement;
            if (xml_evaluate!=null) {
                evaluate=(XmlElement)xml_evaluate.ParentNode;
            } else {
                evaluate=null;
            }
		}
		#endregion
		#region Common
		private void updateNodes(object sender, XmlNodeChangedEventArgs e) {
            if (conditional==null) return;
            if (e.Node.ParentNode is XmlAttribute && e.Node.ParentNode.Name=="value" && ((XmlAttribute)e.Node.ParentNode).OwnerElement.GetAttribute("name")==sUpdateOn && global::XmlProperty.Evaluater.toBool(conditional, form, evaluate)) {
                SetValue(null, GetValue(null));
            }
        }
        #endregion
    }
}
