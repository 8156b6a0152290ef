using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    /// <summary>
    /// Class for implementing the choice parameter type
    /// </summary>
    public class XmlBaseChoiceProperty : XmlParamBaseProperty {
        /// <summary>
        /// Every choice read from the parameter XML, in document order; getDropByValue searches
        /// this list and returns the first match when values repeat.
        /// </summary>
        private List<Choice> oChoices;
        private Choice oSelected;
        /// <summary>
        /// Subset of oChoices whose condition held at the last ReEvaluate; stays null until
        /// ReEvaluate first runs, so callers fall back to oChoices.
        /// </summary>
        private List<Choice> oActiveChoices;

        public XmlBaseChoiceProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) {

        }

        public override void Create() {
            base.Create();
            
            // populate the dropdown list here so the choices are available to the converter
            populateDropList();
        }

        public override bool isDroplist() {
            return true;
        }

        /// <summary>
        /// Returns true only when the selection changed, which tells the caller that PropertyValue
        /// was rewritten.
        /// </summary>
        public override bool ReEvaluate(XmlProperty.Evaluater eval) {
            oActiveChoices = oChoices.Where(c => c.isEnabled(eval)).ToList();
            //Keep current choice
            if (oSelected != null) {
                if (oSelected.isEnabled(eval)) {
                    return false;
                }
            }
            //Choose new choice
            Choice selected = oActiveChoices.FirstOrDefault();
            // With no enabled choices, FirstOrDefault gives null; if nothing was selected before
            // either, nothing changed.
            if (selected == oSelected)
                return false;
            oSelected = selected;
            // An empty active list leaves the property with no selection and an empty value, which
            // makes IsReadOnly return true.
            PropertyValue = oSelected != null ? oSelected.Value : string.Empty;
            return true;            
        }

        /// <summary>
        /// restores the selected choice from the default value
        /// </summary>
        public override void RefreshValue() {
            // Only the selection is restored here; PropertyValue is left untouched, unlike
            // ResetValue.
            oSelected = getDropByValue(DefaultValue);
        }

        public override void SetValue(object component, object value) {
            // Values of any other type, such as raw strings, are ignored silently.
            if (value is Choice) {
                oSelected = value as Choice;
                PropertyValue = oSelected.Value;
            }
        }

        public override object GetValue(object component) {
            if (oSelected != null) {
                return oSelected;
            }
            // Placeholder shown in the grid when no choice is selected; it is not a Choice, so
            // SetValue will not accept it back.
            return "(empty)";
        }

        public override void ResetValue(object component) {
            // fall back to the default value
            oSelected = getDropByValue(DefaultValue);
            // Before the first ReEvaluate the full list is used, so a default that exists but is
            // disabled can still be chosen then.
            var selectList = oActiveChoices ?? oChoices;
            // A default missing from the list, or disabled, falls back to the first available
            // choice, or null when the list is empty.
            if (selectList != null && !selectList.Contains(oSelected)) {
                oSelected = selectList.FirstOrDefault();
            }
            PropertyValue = oSelected != null ? oSelected.Value : string.Empty;
        }

        public override Type PropertyType {
            get { return typeof(Choice); }
        }

        public override TypeConverter Converter {
            get {
                if (oChoices == null) {
                    return base.Converter;
                }
                // A new converter is built on each read so that it always sees the current active
                // list.
                return new DroplistChoiceConverter(oActiveChoices ?? oChoices, this);
            }
        }

        public override string Description {
            get {
               // The selected return value is appended only when no help text is given.
               if (HelpText == string.Empty && oSelected != null) {
                    return string.Format("{0}, Return Value={1}", sDescription, oSelected.Value);
                }
                return sDescription;
            }
        }

        public override string Tooltip {
            get {
                string type = xmlParameter.GetAttribute("type");
                string symbol = xmlParameter.GetAttribute("name");
                string tooltip = String.Format("Symbol\t = {0} \nType\t = {1} ", symbol, type);
                if (oSelected != null) {
                    tooltip += String.Format("\nValue\t = {0}", oSelected.Value);
                }

                return tooltip;
            }

            // Ignored so that the tooltip is always built from the XML and the current selection.
            protected set { }
        }

        /// <summary>
        /// control is read-only because no choices are currently available
        /// </summary>
        public override bool IsReadOnly {
            get {
                if (oSelected == null) {
                    return true;
                }
                return base.IsReadOnly;
            }
        }

        /// <summary>
        /// converts input string to proper type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object parse(string value) {
            // Returns null when no choice has exactly this value; the comparison is ordinal and
            // case-sensitive, with no trimming.
            return getDropByValue(value);
        }

        /// <summary>
        /// create the droplist choices
        /// </summary>
        public void populateDropList() {

            // Rebuilt from scratch on each call, so calling it again discards earlier choices.
            oChoices = new List<Choice>();
            XmlNodeList choices_list = xmlParameter.SelectNodes("choice");
            // Child choice elements take precedence; the "Choices" dictionary is read only when
            // there are none.
            int nchoices = choices_list.Count;

            /**
             * Case 1:
             * The choices are supplied as a list of choice elements in the XML,
             * each holding "value=description" text and an optional cond attribute.
             */
            if (nchoices > 0) {

                for (int i = 0; i < nchoices; i++) {
                    XmlElement choice_elem = choices_list[i] as XmlElement;

                    if (null != choice_elem) {
                        string description = string.Empty;
                        string value = string.Empty;
                        string cond = string.Empty;

                        string choice = choice_elem.InnerText;
                        if (choice != null) {
                            // x=y style choice with optional description
                            int index_of_equal = choice.IndexOf('=');
                            // Without '=', the whole text is the value and the description stays
                            // empty. Example: "2 = Fast" gives value "2" and description "Fast".
                            if (index_of_equal < 0) {
                                value = choice.Trim();
                            }
                            else {
                                // Only the first '=' splits, so "a=b=c" gives value "a" and
                                // description "b=c".
                                value = choice.Substring(0, index_of_equal).Trim();
                                description = choice.Substring(index_of_equal + 1).Trim();
                            }
                        }

                        // read the cond attribute with evaluation condition list
                        cond = choice_elem.GetAttribute("cond");

                        // add a new choice to the list
                        oChoices.Add(new Choice { Description = description, Value = value, Cond = cond });
                    }
                }
            }/* end if nchoices > 0 */
            /** Case 2:
             * The choices are provided as parsed strings:
             * dictionary value -> description, with an optional dictionary value -> condition
             */
            else {

                Dictionary<string, string> dictionary = getDictionaryValue("Choices");
                Dictionary<string, string> dictCond = getDictionaryValue("Cond");

                if (dictionary != null && dictionary.Count > 0) {
                    // iterate each key-value pair and add a new choice to the list
                    foreach (KeyValuePair<string, string> pair in dictionary) {
                        string value = pair.Key.Trim();
                        string description = pair.Value.Trim();
                        string cond = string.Empty;
                        // Conditions are looked up by the trimmed value, so keys in the "Cond"
                        // dictionary must match after trimming.
                        if (dictCond != null && dictCond.ContainsKey(value))
                            cond = dictCond[value];
                        oChoices.Add(new Choice { Description = description, Value = value, Cond = cond });
                    }
                }
            }

            // determine current selected value
            if (oChoices.Count > 0) {

                // find the selected item
                oSelected = getDropByValue(PropertyValue);

                // if not found, try to reset the value before giving up
                if (oSelected == null) {

                    // this will set the value to the default value
                    ResetValue(this);

                    // flag the replaced value in the description
                    sDescription = "Warning: Invalid value replaced with default value!";

                }

            }
            else {
                // oSelected stays null in this case, so the property is shown as read-only with
                // "(empty)".
                sDescription = "Error: Zero droplist items found!";
            }
        }

        /// <summary>
        /// get a single choice that matches a tag value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private Choice getDropByValue(string value) {
            return oChoices.Where(c => c.Value == value).FirstOrDefault();
        }

        protected Choice getFirstEnabled(XmlProperty.Evaluater eval) {
            return oChoices.Where(c => c.isEnabled(eval)).FirstOrDefault();
        }

        /// <summary>
        /// gets the current droplist of choices
        /// </summary>
        public IEnumerable<Choice> Choices {
            get { return oChoices; }
        }

        /// <summary>
        ///  Selected choices that satisfy the enabling condition
        /// </summary>
        public IEnumerable<Choice> ActiveChoices {
            get { return oActiveChoices; }
        }    
    }

    /// <summary>
    /// class representing a choice parameter type
    /// </summary>
    public class XmlChoiceProperty : XmlBaseChoiceProperty {
        public override object ConvertedValue {
            get {
                int value;
                // Numeric choice values are returned as int; anything else is handed to the base
                // conversion.
                if (Int32.TryParse(PropertyValue, out value)) {
                    return value;
                }
                else return base.ConvertedValue;
            }
        }

        public XmlChoiceProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) { }
    }

    /// <summary>
    /// class representing a textcombo_ex parameter type
    /// </summary>
    public class XmlTextComboExProperty : XmlBaseChoiceProperty {

        public XmlTextComboExProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) { }

    }

    public class XmlRealComboExProperty : XmlBaseChoiceProperty
    {
        public XmlRealComboExProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) { }

        public override object ConvertedValue
        {
            get
            {
                double value;
                if (Double.TryParse(PropertyValue, out value))
                {
                    return value;
                }
                else return base.ConvertedValue;
            }
        }
    }

    public class XmlIntegerComboExProperty : XmlBaseChoiceProperty
    {
        public XmlIntegerComboExProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) { }

        public override object ConvertedValue
        {
            get
            {
                int value;
                if (Int32.TryParse(PropertyValue, out value))
                {
                    return value;
                }
                else return base.ConvertedValue;
            }
        }
    }

    public class XmlLogicalComboExProperty : XmlBaseChoiceProperty
    {
        public XmlLogicalComboExProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) { }
    }
}
