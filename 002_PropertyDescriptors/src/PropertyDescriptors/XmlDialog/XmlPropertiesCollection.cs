/*
 * Holds a dialog's XML-backed property descriptors and presents them to a property grid through
 * ICustomTypeDescriptor. The typed addProperty and addPartialProperty overloads pick a descriptor
 * class from the parameter element's 'type' attribute, subscribe to its visibility event and add
 * it to both lists. vProperties keeps every descriptor added that way. collection is what the grid
 * sees, and it loses or regains descriptors as their visibility changes. GetProperties returns
 * collection whatever attributes are asked for, and GetPropertyOwner reports this object as the
 * descriptors' owner.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using XmlProperty;

namespace PropertyDescriptors.XmlDialog
{
    ///the collection of the properties
    public class XmlPropertiesCollection : Component, ICustomTypeDescriptor
    {

        public double SplitterPosition;
        public string FocusProperty = string.Empty;
        /// <summary>
        /// Every descriptor created by the typed add methods, hidden ones included; it backs the
        /// int indexer and Count.
        /// </summary>
        private List<XmlBaseProperty> vProperties = new List<XmlBaseProperty>();
        /// <summary>
        /// The descriptors currently offered to the grid. Hidden ones are removed, and descriptors
        /// added through addProperty(PropertyDescriptor) live only here.
        /// </summary>
        private PropertyDescriptorCollection collection;
        public XmlPropertiesCollection()
        {
            // Starts empty; a PropertyDescriptorCollection built from an array is writable, so
            // later Add, Insert and Remove calls work.
            collection = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
        }
        public PropertyDescriptor this[int index]
        {
            get
            {
                // Indexes every descriptor added by the typed methods, so positions do not shift
                // when one is hidden, unlike positions in the grid's collection.
                return vProperties[index];
            }
        }
        public PropertyDescriptor this[string name]
        {
            get 
            {
                // Looks among the shown descriptors first, then falls back to all typed ones by
                // Name, so a hidden property can still be found; returns null if neither list has
                // it.
                PropertyDescriptor prop = collection[name];
                if (prop != null) return prop;
                return vProperties.Find(p => p.Name==name);
            }
        }
        public void addProperty(PropertyDescriptor prop)
        {
            // Added only to the grid's collection and not to vProperties, so it is not counted by
            // Count, not reachable by the int indexer and not wired for visibility changes.
            collection.Add(prop);
        }
        public bool isModified()
        {
            // Only shown descriptors are checked, so a hidden one with changes does not count. The
            // collection itself is passed as the component.
            foreach (PropertyDescriptor prop in this.GetProperties())
            {
                if (prop.ShouldSerializeValue(this))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Add a property from a XmlElement to the collection. The correct kind
        /// of property is detemined by the type atrribute in xml_parameter.
        /// </summary>
        /// <param name="xml_value"></param>
        /// <param name="xml_parameter"></param>
        public XmlBaseProperty addProperty(XmlElement xml_value, XmlElement xml_parameter)
        {

            try
            {
                XmlBaseProperty property = null;
                // A null value or parameter element yields null without adding anything.
                if (xml_parameter != null && xml_value != null)
                {
                    // A type not listed below leaves property null, so nothing is added and null
                    // is returned.
                    switch (xml_parameter.GetAttribute("type"))
                    {
                        case "Text":
                            property = new XmlTextProperty(xml_value, xml_parameter);
                            break;

                        case "Complex":
                            property = new XmlComplexProperty(xml_value, xml_parameter);
                            break;

                        case "Integer":
                            property = new XmlIntegerProperty(xml_value, xml_parameter);
                            break;
                        case "Logical":
                            property = new XmlLogicalProperty(xml_value, xml_parameter);
                            break;

                        case "Real":
                            property = new XmlRealProperty(xml_value, xml_parameter);
                            break;
                        case "Choice":
                            property = new XmlChoiceProperty(xml_value, xml_parameter);
                            break;
                        case "Table":
                            property = new XmlTableProperty(xml_value, xml_parameter);
                            break;
                        case "Boolean":
                            property = new XmlBooleanProperty(xml_value, xml_parameter);
                            break;
                        case "Filename":
                            property = new XmlFilenameProperty(xml_value, xml_parameter);
                            break;
                        case "RelativePath":
                            property = new XmlRelativePathProperty(xml_value, xml_parameter);
                            break;
                        case "Foldername":
                            property = new XmlFoldernameProperty(xml_value, xml_parameter);
                            break;
                        case "Color":
                            property = new XmlGdiColorProperty(xml_value, xml_parameter);
                            break;
                        case "ColorList":
                            property = new XmlColourListProperty(xml_value, xml_parameter);
                            break;
                        case "Password":
                            property = new XmlPasswordProperty(xml_value, xml_parameter);
                            break;
                        case "MultiFile":
                            property = new XmlMultiFileProperty(xml_value, xml_parameter);
                            break;
                        case "LargeText":
                            property = new XmlLargeTextProperty(xml_value, xml_parameter);
                            break;
                        case "LineStyle":
                            property = new XmlLineStyleProperty(xml_value, xml_parameter);
                            break;
                        case "Font":
                            property = new XmlFontProperty(xml_value, xml_parameter);
                            break;
                        // A 'Bit' here is built without a common element, and the parameter
                        // element is the one its bit index is read from.
                        case "Bit":
                            property = new XmlBitProperty(xml_value, xml_parameter);
                            break;
                        case "FillStyle":
                            property = new XmlFillStyleProperty(xml_value, xml_parameter);
                            break;
                        case "TextComboEx":
                            property = new XmlTextComboExProperty(xml_value, xml_parameter);
                            break;
                        case "RealComboEx":
                            property = new XmlRealComboExProperty(xml_value, xml_parameter);
                            break;
                        case "IntegerComboEx":
                            property = new XmlIntegerComboExProperty(xml_value, xml_parameter);
                            break;
                        case "LogicalComboEx":
                            property = new XmlLogicalComboExProperty(xml_value, xml_parameter);
                            break;
                        case "InnerText":
                            property = new XmlInnerTextProperty(xml_value, xml_parameter);
                            break;
                        case "InnerMText":
                            property = new XmlInnerMTextProperty(xml_value, xml_parameter);
                            break;
                        case "AttrDrawingPoint":
                            property = new XmlDrawingPointProperty(xml_value, xml_parameter);
                            break;
                        case "AttrDrawingSize":
                            property = new XmlDrawingSizeProperty(xml_value, xml_parameter);
                            break;
                    }
                }
                if (property != null) {
                    // Subscribed before adding, so later setVisible calls move the descriptor in
                    // and out of collection. It is added as shown, matching the Visible = true set
                    // by the base constructor.
                    property.OnVisiblityChanged += Property_OnVisiblityChanged;
                    collection.Add(property);
                    vProperties.Add(property);
                }
                return property;
            }
            catch (Exception error)
            {
                // Any failure, including a descriptor constructor throwing, is rethrown as a plain
                // Exception carrying the original's full text.
                throw new Exception(error.ToString());
            }
        }
        /// <summary>
        /// Add a property from a XmlAttribute to the collection. The correct kind
        /// of property is detemined by the type atrribute in xml_parameter.
        /// </summary>
        /// <param name="xml_value"></param>
        /// <param name="xml_parameter"></param>
        public XmlBaseProperty addProperty(XmlAttribute xml_value, XmlElement xml_parameter)
        {
            try
            {
                XmlBaseProperty property = null;
                if (xml_parameter != null && xml_value != null)
                {
                    // Only the attribute-backed kinds listed here produce a descriptor; element
                    // kinds such as 'Text' give null on this path.
                    switch (xml_parameter.GetAttribute("type"))
                    {
                        case "attrText":
                            property = new XmlAttrTextProperty(xml_value, xml_parameter);
                            break;
                        case "attrInteger":
                            property = new XmlAttrIntegerProperty(xml_value, xml_parameter);
                            break;
                        case "attrReal":
                            property = new XmlAttrRealProperty(xml_value, xml_parameter);
                            break;
                        case "attrChar":
                            break;
                        case "attrDimension":
                            break;
                        case "attrPoint":
                            break;
                        case "attrChoice":
                            property = new XmlAttrDroplistProperty(xml_value, xml_parameter);
                            break;
                        // 'attrChoiceString' builds the same droplist descriptor as 'attrChoice'.
                        case "attrChoiceString":
                            property = new XmlAttrDroplistProperty(xml_value, xml_parameter);
                            break;
                        case "attrChoiceUpdating":
                            property = new XmlAttrUpdateingDroplistProperty(xml_value, xml_parameter);
                            break;
                        case "attrBoolean":
                            property = new XmlAttrBooleanProperty(xml_value, xml_parameter);
                            break;

                        case "attrFileName":
                            property = new XmlAttrFilenameProperty(xml_value, xml_parameter);
                            break;
                    }
                }
                if (property != null) {
                    property.OnVisiblityChanged += Property_OnVisiblityChanged;
                    collection.Add(property);
                    vProperties.Add(property);
                }
                return property;
            }
            catch (Exception error)
            {
                throw new Exception(error.ToString());
            }

        }



      
      
        /// <summary>
        /// Counts all typed descriptors, shown or hidden.
        /// </summary>
        public int Count { get{
            return vProperties.Count;
        } }
        /// <summary>
        /// Add a partial property from a XmlElement to the collection. The correct kind
        /// of property is detemined by the type atrribute in xml_parameter.
        /// </summary>
        /// <param name="xml_value"></param>
        /// <param name="xml_parameter"></param>
        public XmlBaseProperty addPartialProperty(XmlElement xml_value, XmlElement xml_parameter, XmlElement common)
        {

            try
            {
                XmlBaseProperty property = null;
                if (xml_parameter != null && xml_value != null)
                {
                    switch (xml_parameter.GetAttribute("type"))
                    {
                        // Partial kinds also receive the common element; for 'Bit', the combined
                        // integer is written there too.
                        case "PartialBoolean":
                            property = new XmlPartialBooleanProperty(xml_value, xml_parameter, common);
                            break;
                        case "PartialInteger":
                            property = new XmlPartialIntegerProperty(xml_value, xml_parameter, common);
                            break;
                        case "Bit":
                            property = new XmlBitProperty(xml_value, xml_parameter, common);
                            break;
                    }
                }
                if (property != null) {
                    property.OnVisiblityChanged += Property_OnVisiblityChanged;
                    collection.Add(property);
                    vProperties.Add(property);
                }
                return property;
            }
            catch (Exception error)
            {
                throw new Exception(error.ToString());
            }
        }

        private void Property_OnVisiblityChanged(object sender, VisibleChangedEventArgs e)
        {
            XmlBaseProperty prop = sender as XmlBaseProperty;
            // Events from anything other than an XmlBaseProperty are ignored.
            if (prop == null) return;
            // A descriptor that becomes visible is reinserted at its reported index when that
            // index lies inside the current list. For example, index 2 of 5 inserts before the
            // third entry, while an index of 5 or more, or a negative one, appends it at the end.
            if (prop.Visible && !collection.Contains(prop))
            {
                if (e.Index >= 0 && e.Index < collection.Count)
                {
                    collection.Insert(e.Index, prop);
                }
                else
                {
                    collection.Add(prop);
                }
                return;
            }
            // Hiding removes the descriptor from the grid only; vProperties still holds it.
            if (!prop.Visible && collection.Contains(prop))
            {
                collection.Remove(prop);
            }


        }

        #region ICustomTypeDescriptor Members

        public string GetClassName()
        {
            // Passing true makes TypeDescriptor use the class's own metadata instead of calling
            // back into this ICustomTypeDescriptor, which would recurse.
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            // The first shown descriptor is the default, or null when none is shown.
            if (collection.Count <= 0) return null;
            return collection[0];
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, and the same live collection is returned, so later
            // visibility changes show up in it.
            return collection;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return collection;
        }


        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Each descriptor is reported as owned by this collection, so this object is the
            // component passed to its GetValue, SetValue and reset methods.
            return this;
        }
        public string Condition { get; set; }
        #endregion
    }


}
