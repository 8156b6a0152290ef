/*
 * Hosts one PropertyEditorControl, docked to fill a dialog-style window with no icon and no
 * maximize or minimize box, and feeds it XML. Callers either pass the form and data elements to a
 * constructor, or build an empty form and call create. On both paths, any secondary nodes are
 * registered with addProperty before showProperties renders the form against the data. When no
 * data element is given, the two-argument constructor and create generate one from the form
 * element with createParamlist. hideComboBox then lets the property grid take over the selector's
 * space.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.ComponentModel;

namespace XmlProperty
{
    public class PropertyEditorForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private PropertyEditorControl propertyEditor;

        /// <summary>
        /// With this constructor, showProperties has not run yet, so the editor stays empty until
        /// create is called.
        /// </summary>
        public PropertyEditorForm()
        {
            InitializeComponent();
        }

        public PropertyEditorForm(
            XmlElement xml_form,
            XmlElement xml_data)
        {
            InitializeComponent();

            if (xml_data == null)
            {
                // A missing data element is built from the form description, so showProperties
                // always gets a data element to display.
                xml_data = propertyEditor.createParamlist(xml_form);
            }
            propertyEditor.showProperties(xml_form, xml_data);
        }

        public PropertyEditorForm(
            XmlElement xml_form,
            XmlElement xml_data,
            XmlElement[] xml_secondary, XmlElement xml_cdata)
        {
            InitializeComponent();

            // Secondary nodes are added before showProperties, so they are already registered when
            // the grid is populated.
            if (xml_secondary != null)
            {
                foreach (XmlNode xn in xml_secondary)
                {
                    propertyEditor.addProperty(xn);
                }
            }
            // The CDATA text of xml_cdata is what the InnerText types edit.
            if (xml_cdata?.FirstChild is XmlCDataSection)
                propertyEditor.addProperty(xml_cdata.FirstChild);

            propertyEditor.showProperties(xml_form, xml_data);
        }

        public void create(
            XmlElement xml_form,
            XmlElement xml_data,
            XmlElement[] xml_secondary = null)
        {
            if (xml_data == null)
            {
                xml_data = propertyEditor.createParamlist(xml_form);
            }

            if (xml_secondary != null)
            {
                foreach (XmlNode xn in xml_secondary)
                {
                    propertyEditor.addProperty(xn);
                }
            }

            propertyEditor.showProperties(xml_form, xml_data);
        }

        public void hideComboBox() { 
            propertyEditor.comboBox.Visible = false;
            // Moving the grid to the top and adding the combo box height keeps the grid's bottom
            // edge in place, so it fills the freed strip.
            this.propertyEditor.propertyGrid.Top = 0;
            this.propertyEditor.propertyGrid.Height = this.propertyEditor.propertyGrid.Height + this.propertyEditor.comboBox.Height;
        }

        public void centerToScreen() {
            this.CenterToScreen();
        }

        public PropertyEditorControl PropertyControl
        {
            get
            {
                return propertyEditor;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every constructor calls this first, so propertyEditor exists before any member uses it.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyEditor = new XmlProperty.PropertyEditorControl();
            this.SuspendLayout();
            // 
            // propertyEditor
            // 
            this.propertyEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyEditor.IsModified = false;
            this.propertyEditor.Location = new System.Drawing.Point(0, 0);
            this.propertyEditor.MinimumSize = new System.Drawing.Size(275, 280);
            this.propertyEditor.Name = "propertyEditor";
            this.propertyEditor.Size = new System.Drawing.Size(293, 359);
            this.propertyEditor.SplitterPosition = 0.7;
            this.propertyEditor.TabIndex = 0;
            // 
            // PropertyEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(293, 359);
            this.Controls.Add(propertyEditor);
            MaximizeBox = false;
            MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(275, 300);
            this.Name = "PropertyEditorForm";
            this.ResumeLayout(false);
            ShowIcon = false;
        }
    }
}
