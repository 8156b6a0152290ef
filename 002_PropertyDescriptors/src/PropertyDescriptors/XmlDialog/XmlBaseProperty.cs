/*
 * Adapts one XML parameter element into a PropertyDescriptor so that a property grid can show and
 * edit it as a string. The name, label, category, default, help, condition and visibility all come
 * from the element's attributes and child elements, while the edited text lives in PropertyValue.
 * The constructor stores the element first, then derives condition, visibility, exportability and
 * the description from it. Anything the element lacks is requested from the host through the
 * StringNeeded, DictionaryNeeded and AutoCompletionsNeeded events. Visibility changes are
 * announced through OnVisiblityChanged so that a containing collection can add or remove the
 * descriptor.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing.Design;
using XmlProperty;
using System.Collections.Generic;

namespace PropertyDescriptors.XmlDialog
{
    public abstract class XmlBaseProperty : PropertyDescriptor, System.IComparable
    {

        #region Members
        /// <summary>
        /// Used only by CompareTo: while it is null, every comparison returns 0, so ordering by
        /// Order takes effect only once this is set.
        /// </summary>
        public object oXmlParameterWiter;
        /// <summary>
        /// The parameter element that names, labels, categories, help, conditions and defaults are
        /// read from; most members assume it is non-null.
        /// </summary>
        protected XmlElement xmlParameter = null;
        protected string sCondition;
        protected string sVisibility;
        /// <summary>
        /// Cache for getAutoCompletionsValue; it stays null when no handler supplies a non-empty
        /// collection.
        /// </summary>
        protected AutoCompleteStringCollection cAutoCompletions;
        /// <summary>
        /// Once set, later calls return the cache without raising AutoCompletionsNeeded again, so a
        /// handler attached after the first call is never asked.
        /// </summary>
        protected bool bAutoCompletionsFetched = false;
        /// <summary>
        /// Placeholder until setDescription, run from the constructor, replaces it.
        /// </summary>
        protected string sDescription = "BaseProperty";
        #endregion
        #region Abstract Methods
        public abstract XmlNode GetNode();
        #endregion
        #region Regular expressions

        #region Local Members
        protected enum Validation { 
            Valid=0,
            Empty=1,
            NonLiteral = 2,
            OutOfBounds=3,
            Invalid=4
        }

        /// <summary>
        /// An optional sign, then one or more digits: '-12' and '+7' match, '1.0' does not.
        /// </summary>
        protected static readonly Regex rxInteger = new Regex(@"^[-+]?\d+$", RegexOptions.Compiled);
        /// <summary>
        /// Needs a dot followed by at least one digit: '3.5' and '.5' match, while '3' and '3.' do
        /// not.
        /// </summary>
        protected static readonly Regex rxNumeric = new Regex(@"^[-+]?(\d+)?[.]\d+?$", RegexOptions.Compiled);
        /// <summary>
        /// Digits first, then an optional dot, fraction and exponent: '2.', '1e5' and '2.5E-3'
        /// match, '.5' does not.
        /// </summary>
        protected static readonly Regex rxScientific = new Regex(@"^[-+]?[0-9]+[.]?[0-9]*([eE][-+]?[0-9]+)?$", RegexOptions.Compiled);
        /// <summary>
        /// A '$(...)' reference whose name is one letter or digit followed by up to 31 word
        /// characters or colons, 1 to 32 in all, e.g. '$(a:b)'.
        /// </summary>
        protected static readonly Regex rxSubstitution = new Regex(@"^\$\([a-zA-Z0-9][\w:]{0,31}\)$", RegexOptions.Compiled);
        /// <summary>
        /// A letter followed by up to 30 word characters, so names of 1 to 31 characters.
        /// </summary>
        protected static readonly Regex rxVariable = new Regex(@"^[a-zA-Z]\w{0,30}$", RegexOptions.Compiled);
        /// <summary>
        /// A fixed culture makes '.' the decimal separator whatever the machine's settings,
        /// matching the dot the patterns above expect.
        /// </summary>
        protected static readonly CultureInfo oCulture = new CultureInfo("en-US");
         #endregion
        #endregion
        /// <summary>
        /// A null attrs becomes an empty array for the base descriptor; the 'Untitled' name passed
        /// there is hidden because Name is overridden to read the element.
        /// </summary>
        public XmlBaseProperty(System.Xml.XmlElement xml_parameter,Attribute[] attrs=null)
			: base("Untitled",attrs==null?new Attribute[]{}:attrs)
            {
                // Must be stored first, because setCondition and setDescription both read it.
                // setDescription is virtual, so a subclass override runs here before that
                // subclass's own constructor body and can rely only on the element.
                xmlParameter = xml_parameter;
                setCondition();
                setDescription();
                // Editable and shown by default; IsReadOnly is the inverse of Enabled.
                Enabled = true;
                Visible = true;
             }
        public virtual void Create()
        {
            //no implementation
        }
        protected void setCondition()
        {
            // Cleared first, so a missing or whitespace-only <cond> or <vis> leaves the stored
            // text empty, and the getters fall back to StringNeeded and then to 'true'.
            Condition = string.Empty;
            Visibility = string.Empty;
            XmlElement oCondition = xmlParameter.SelectSingleNode("cond") as XmlElement;
            if (oCondition != null && !string.IsNullOrWhiteSpace(oCondition.InnerText))
            {
                Condition = oCondition.InnerText;
            }
            oCondition = xmlParameter.SelectSingleNode("vis") as XmlElement;
            if (oCondition != null && !string.IsNullOrWhiteSpace( oCondition.InnerText))
            {
                Visibility = oCondition.InnerText;
            }
            // A missing 'exportable' attribute means exportable; when the attribute is present,
            // only a case-insensitive 'true' keeps it, so 'yes' or '1' turn export off.
            CanExport = true;
            if (xmlParameter.HasAttribute("exportable"))
            {
                CanExport = xmlParameter.GetAttribute("exportable").Equals("true",StringComparison.OrdinalIgnoreCase);
            }
        }
        public virtual void setDescription()
        {
            try
            {
                // GetAttribute gives an empty string for a missing attribute, so name and type
                // print as blanks rather than failing.
                string name = xmlParameter.GetAttribute("name");
                string type = xmlParameter.GetAttribute("type");
                string help = HelpText;
                Tooltip = string.Format("Symbol\t = {0} \nType\t = {1}", name, type);
                // With helpmode 'Overwrite', the help text is the whole description. Otherwise the
                // description is built as, for example, 'Type=Real, Symbol=gain, Help=Loop gain',
                // and the Help part is left out when there is no <help> child.
                if (HelpMode == "Overwrite")
                {
                    sDescription = help;
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("Type={0}, Symbol={1}", type, name);
                    if (help != "")
                    {
                        sb.AppendFormat(", Help={0}", help);
                    }
                    sDescription = sb.ToString();
                }
                // A non-empty ErrorText replaces whatever was built, e.g. 'ERROR:  value too
                // large'.
                if (ErrorText != null && ErrorText != string.Empty)
                {
                    sDescription = string.Format("ERROR:  {0}", ErrorText);
                }
            }
            catch (Exception error)
            {
                // Rethrown as a plain Exception carrying the original's full text, stack included,
                // so callers see only the Exception type.
                throw new Exception(error.ToString());
            }
        }

        /// <summary>
        /// Reevaluate the variable and values with another evalutater object
        /// </summary>
        /// <param name="eval"></param>
        /// <returns></returns>
        public virtual bool ReEvaluate(Evaluater eval)
        {
            return false;
        }
        /// <summary>
        /// Gets the possible values of the property
        /// </summary>
        /// <returns>the auto completion values, or null if none were supplied</returns>
        public AutoCompleteStringCollection getAutoCompletionsValue()
        {
            if (!bAutoCompletionsFetched) {
                // The event args carry the parameter element so that a handler can pick values for
                // it.
                AutoCompletionsNeededEventArgs e = new AutoCompletionsNeededEventArgs(XmlParameter);
                if (AutoCompletionsNeeded != null) {
                    AutoCompletionsNeeded(this, e);
                }
                // An empty or null collection from the handler is ignored, leaving the cache as it
                // was.
                if (e.Collection != null && e.Collection.Count > 0) {
                    cAutoCompletions = e.Collection;
                }
                bAutoCompletionsFetched = true;
            }
            return cAutoCompletions;
        }
        #region Auto Events
        /// <summary>
        /// To be triggered on string needs - returns a string value
        /// </summary>
        public event EventHandler<StringNeededEventArgs> StringNeeded;
        /// <summary>
        /// to be called later to the stringNeeded Event
        /// </summary>
        /// <param name="value_type"></param>
        /// <returns></returns>
        protected string getStringValue(string value_type)
        {
            // The handler receives the property's Name and the kind of value wanted ('Condition'
            // or 'Visibility' in this class); with no handler, the result is whatever the args
            // hold initially.
            StringNeededEventArgs arg = new StringNeededEventArgs(Name, value_type);
            if(StringNeeded != null)
                StringNeeded(this, arg);
            return arg.Value;
        }
        /// <summary>
        /// To be triggered on Dictionary needs - returns a string Dictionary value
        /// </summary>
        public event EventHandler<DictionaryNeededEventArgs> DictionaryNeeded;
        /// <summary>
        /// to be called later to the DictionaryNeeded Event
        /// </summary>
        /// <param name="value_type"></param>
        /// <returns></returns>
        protected Dictionary<string, string> getDictionaryValue(string value_type)
        {
            // Same pattern as getStringValue, except that the handler fills a dictionary, which
            // getDictionary returns.
            DictionaryNeededEventArgs arg = new DictionaryNeededEventArgs(Name, value_type);
            if (DictionaryNeeded != null)
                DictionaryNeeded(this, arg);
            return arg.getDictionary();
        }
        /// <summary>
        /// To be triggered when the possible property values are needed
        /// </summary>
        public event EventHandler<AutoCompletionsNeededEventArgs> AutoCompletionsNeeded;
        /// <summary>
        /// Raised by setVisible only when Visible actually changes; it carries the position at
        /// which a listener should reinsert the descriptor.
        /// </summary>
        public event EventHandler<VisibleChangedEventArgs> OnVisiblityChanged;
        #endregion
        public override void SetValue(object component, object value)
        {
            try
            {
                // Everything is stored as text. A null value throws inside the try and is reported
                // in a message box naming the parameter, leaving PropertyValue unchanged.
                PropertyValue = value.ToString();
            }
            catch (Exception error)
            {
                var msg = string.Format("ERROR:  Parameter name = '{0}'",xmlParameter.GetAttribute("name"));
                System.Windows.Forms.MessageBox.Show(error.Message,msg,MessageBoxButtons.OK,MessageBoxIcon.Error);
            }
        }
        public override object GetValue(object component)
        {
            try
            {
                return PropertyValue;
            }
            catch (Exception error)
            {
                throw new Exception(error.ToString());
            }
        }

        public override void ResetValue(object component)
        {
            // DefaultValue is the text of the <value> child, or empty when there is none.
            PropertyValue = DefaultValue;
        }

        /// <summary>
        /// Rebinding the data according the xmlparamter element.
        /// </summary>
        public virtual void RefreshValue()
        {
        }

        public string InitialValue { get; set; }

        public override bool ShouldSerializeValue(object component)
        {
            // An ordinal string comparison: the property counts as modified whenever its text
            // differs from InitialValue, so a null InitialValue against an empty value also
            // counts.
            return InitialValue != PropertyValue;
        }
        public override bool CanResetValue(object component)
        {
            // Only the descriptor itself or a PropertyEditorControl may reset; any other
            // component, or null, gets false.
            if (component == this) return true;
            if (component is PropertyEditorControl) return true;
            return false;
        }
        #region public members
        public override string DisplayName
        {
            get
            {
                // The 'desc' attribute is the shown label when it is non-empty; otherwise the
                // symbol name is.
                if (xmlParameter.GetAttribute("desc").Length>0 && xmlParameter.GetAttribute("desc") != "") return xmlParameter.GetAttribute("desc");
                return xmlParameter.GetAttribute("name");
            }
        }
        public override string Name
        {
            get { return xmlParameter.GetAttribute("name"); }
        }
        public override bool IsReadOnly 
        {
            get
            {
                return !Enabled;
            }
        }
        public override Type PropertyType
        {
            get { return typeof(String); }
        }
        public override string Category
        {
            get
            {
                // The grid category is the 'group' attribute, or 'General' when that attribute is
                // missing or empty.
                if(xmlParameter.GetAttribute("group") != "") return xmlParameter.GetAttribute("group");
                return "General";
            }
        }
        public override string Description
        {
            get
            {
                // A non-blank ErrorText takes precedence over the stored description on every
                // read.
                if (!string.IsNullOrWhiteSpace(ErrorText))
                {
                    return ErrorText;
                }
                return sDescription;
            }

        }
        public override Type ComponentType
        {
            get
            {
                return typeof(XmlAttribute);
            }
        }
        public string DefaultValue
        {
            get
            {
                if (xmlParameter != null)
                {
                    // Only the first <value> child counts, and its text is returned as it is,
                    // without trimming.
                    XmlNode value = xmlParameter.SelectSingleNode("value");
                    if (value == null) return string.Empty;
                    return value.InnerText;
                }
                return string.Empty;
            }

        }
        public string HelpText
        {
            get
            {
                // Text of the <help> child, or empty; setDescription tests it for emptiness to
                // decide whether to add a Help part.
                XmlNode help = xmlParameter.SelectSingleNode("help");
                if (help == null) return "";
                return help.InnerText;
            }
        }
        public string HelpMode
        {
            get
            {
                if (xmlParameter == null) return "Overwrite";
                return xmlParameter.GetAttribute("helpmode");
            }
        }
        public string ErrorText { get; set; }
        public bool Enabled { get; set; }
        public string PropertyName
        {
            get
            {
                if (xmlParameter == null) return DisplayName;
                return xmlParameter.GetAttribute("name");
            }
            
        }
        public virtual string PropertyValue {
            get; 
            set;
        }
        /// <summary>
        /// Typed form of the value; the base class gives back the text unchanged.
        /// </summary>
        public virtual object ConvertedValue
        {
            get
            {
                return this.PropertyValue;
            }
        }
        public string Condition
        {
            get
            {
                // Resolution order: first the <cond> text read at construction, then the
                // StringNeeded handler asked for 'Condition' on every such read, then 'true'.
                string condition = sCondition;
                if (string.IsNullOrWhiteSpace(condition))
                {
                   condition = getStringValue("Condition");
                }
                if (string.IsNullOrWhiteSpace(condition))
                {
                    condition = "true";
                }
                return condition;
            }
            protected set
            {
                sCondition = value;
            }
        }
        public string Visibility
        {
            get
            {
                // Same fallback chain as Condition, asking the handler for 'Visibility'.
                string visibility = sVisibility;
                if (string.IsNullOrWhiteSpace(visibility))
                {
                    visibility = this.getStringValue("Visibility");
                }
                if (string.IsNullOrWhiteSpace(visibility))
                {
                    visibility = "true";
                }
                return visibility;
            }
            protected set
            {
                sVisibility = value;
            }
        }
        public bool CanExport
        {
            get;protected set;
        }
        public virtual string Tooltip { get; protected set; }
        /// <summary>
        /// sets the Visible property
        /// </summary>
        /// <param name="visible"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool setVisible(bool visible,int index)
        {
            // No change means no event and a result of false, so listeners hear only real
            // transitions.
            if (visible == Visible) return false;
            Visible = visible;
            if (OnVisiblityChanged != null)
            {
                OnVisiblityChanged(this, new VisibleChangedEventArgs(index));

            }
            return true;
        }
        /// <summary>
        /// helper function for parsing the gui inpt values
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual object parse(string value)
        {
            // Base parsing returns the text unchanged; subclasses turn input into their own value
            // type.
            return value;
        }
        public System.Xml.XmlElement XmlParameter { get { return xmlParameter; } }
        public int CompareTo(object obj)
        {
            // Sorts by Order ascending, e.g. Order 3 against 5 gives -2. Returns 0 when
            // oXmlParameterWiter is unset or obj is not an XmlBaseProperty.
            if (oXmlParameterWiter == null) return 0;
            XmlBaseProperty other = obj as XmlBaseProperty;
            if (other == null) return 0;
            return this.Order - other.Order;
        }
        [Browsable(false)]
        public int Order { get; set; }
        [Browsable(false)]
        public bool Visible { get; protected set; }
        #endregion
        #region Common Static Functions
        /// <summary>
        /// Splits a unit off a value in place: '12.5 [mm]' gives value '12.5' and unit 'mm', and
        /// '10 kg extra' gives '10' and 'kg extra'. A '[' at position 0 is not taken as a unit
        /// bracket, so '[mm] 5' falls to the space rule and yields value '[mm]' and unit '5'. With
        /// neither form, both arguments stay as they were, and the result is true in every case.
        /// </summary>
        static protected bool parseUnits(ref string value, ref string unit)
        {
            int ufirst = value.IndexOf('[');
            int ulast = ufirst > 0 ? value.IndexOf(']', ufirst) : -1;
            if(ufirst>0 && ulast>ufirst){
                unit = value.Substring(ufirst + 1, ulast - ufirst - 1).Trim();
                value = value.Substring(0, ufirst).Trim();
            }
            else if(value.Contains(" ")){
                int index = value.IndexOf(' ');
                unit = value.Substring(index, value.Length - index).Trim();
                value = value.Substring(0, index).Trim();
            }
            return true;
        }
        #endregion

    }
}
