/*
 * Edits a complex number, held in an XML parameter's value as "re, im" with an optional " [unit]"
 * suffix. The constructor reads optional min and max bounds, replaces an empty literal with the
 * default, records the initial value and picks a background colour from content_type. SetValue
 * splits off the unit and runs validate. It then stores the text with its unit put back, or shows
 * the message for the failed check. validate relies on tryParse. ConvertedValue sends values that
 * parse to the evaluator for unit conversion.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace PropertyDescriptors.XmlDialog {
    public class XmlComplexProperty : XmlParamBaseProperty {
		
		#region Definitions
		/// <summary>
		/// Both bounds apply to the real and the imaginary part alike. A missing or unparsable
		/// attribute leaves double.MinValue or double.MaxValue, so no number is out of bounds on
		/// that side.
		/// </summary>
		double dMax, dMin;
        /// <summary>
        /// Filled with the trimmed "unit" attribute by setDescription; validate compares entered
        /// units with it and ConvertedValue converts to it. It is null until setDescription has
        /// run.
        /// </summary>
        string sUnit;
		#endregion

		#region Helpers
		/// <summary>
		/// Accepts "re, im" with or without surrounding parentheses; for example "(1.5, .25)" gives
		/// re 1.5 and im 0.25 once the leading dot gets a zero. The text must split on commas into
		/// exactly two parts, so "1,000, 2" fails. Each part must match the integer, numeric or
		/// scientific pattern before double.TryParse is tried. Both outputs start as NaN.
		/// </summary>
		private static bool tryParse(string input, out double re, out double im) {
            re=double.NaN;
            im=double.NaN;
            if (String.IsNullOrWhiteSpace(input)) return false;
            input=input.Trim();
            if (input.StartsWith("(")&&input.EndsWith(")")) input=input.Substring(1, input.Length-2);
            string[] sa=input.Split(',');
            if (sa.Length!=2) return false;
            string sRe=sa[0].Trim();
            string sIm=sa[1].Trim();
            if (sRe.StartsWith(".")) sRe="0"+sRe;
            if (sIm.StartsWith(".")) sIm="0"+sIm;
            if (!rxInteger.IsMatch(sRe)&&!rxNumeric.IsMatch(sRe)&&!rxScientific.IsMatch(sRe)) return false;
            if (!rxInteger.IsMatch(sIm)&&!rxNumeric.IsMatch(sIm)&&!rxScientific.IsMatch(sIm)) return false;
            // Thousands separators are turned off so that a grouping comma is never read as part
            // of a number; parsing uses oCulture.
            NumberStyles styles=NumberStyles.Any&~NumberStyles.AllowThousands;
            if (!double.TryParse(sRe, styles, oCulture, out re)) return false;
            if (!double.TryParse(sIm, styles, oCulture, out im)) return false;
            return true;
        }
		#endregion

		#region Constructor
		public XmlComplexProperty(XmlElement xml_value, XmlElement xml_parameter) : base(xml_value, xml_parameter) {
            dMin=double.MinValue;
            dMax=double.MaxValue;
            string sMin=xmlParameter.GetAttribute("min");
            double dTempMin;
            // An unparsable min or max is ignored without a message, keeping the wide default.
            if (!string.IsNullOrWhiteSpace(sMin)) if (double.TryParse(sMin, NumberStyles.Any, oCulture, out dTempMin)) dMin=dTempMin;
            string sMax=xmlParameter.GetAttribute("max");
            double dTempMax;
            if (!string.IsNullOrWhiteSpace(sMax)) if (double.TryParse(sMax, NumberStyles.Any, oCulture, out dTempMax)) dMax=dTempMax;
            //Allow the value to contain substitution expression
            bAllowSubstitutions=true;
            //Check !valid null
            if (PropertyValue==string.Empty&&Content.Equals("Literal")) {
                // An empty literal has no meaning, so the default is written instead and the
                // description becomes a warning. InitialValue, set just below, is therefore the
                // default.
                ResetValue(this);
                sDescription="Warning: Empty value replaced with default value!";
            }
            //Set the InitialValue
            InitialValue=PropertyValue;
            // The colour marks content_type in the grid; any content type other than these three
            // leaves the colour as it was.
            if (Content.Equals("Literal")) {
                BackgroundColor=Color.WhiteSmoke;
            } else if (Content.Equals("Constant")) {
                BackgroundColor=Color.Beige;
            } else if (Content.Equals("Variable")) {
                BackgroundColor=Color.Wheat;
            }
		}
		#endregion

		#region Common
		public override void SetValue(object component, object value) {
            string sValueUnit=string.Empty;
            string sValueText=Convert.ToString(value);
            parseUnits(ref sValueText, ref sValueUnit);
            // The split takes the space after the comma of "re, im" for the start of a unit; the
            // unit is then split off the imaginary part alone.
            if (sValueText.EndsWith(",")) {
                string sIm=sValueUnit;
                sValueUnit=string.Empty;
                parseUnits(ref sIm, ref sValueUnit);
                sValueText+=" "+sIm;
            }
            // By this point sValueText holds the number text and sValueUnit holds the unit, or an
            // empty string when none was given.
            XmlBaseProperty.Validation valid=validate(sValueText, sValueUnit);
            if (valid==Validation.Valid) {
                // The unit is put back in the stored form "re, im [unit]".
                if (!string.IsNullOrEmpty(sValueUnit)) sValueText=string.Format("{0} [{1}]", sValueText, sValueUnit);
                PropertyValue=sValueText;
            } else {
                // A value that fails is reported and dropped, so PropertyValue keeps its old text.
                // The raw input and both bounds fill {0}, {1} and {2} of the format.
                string sMessage=string.Format(getErrorFormat(valid), value, dMin.ToString(), dMax.ToString());
                if (!string.IsNullOrEmpty(sMessage)) MessageBox.Show(sMessage, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        public override void ResetValue(object component) {
            if (xmlParameter!=null) {
                string sValue=DefaultValue;
                // Without a usable default, both parts take the minimum, e.g. min 0 gives "0, 0".
                // The minimum is written in the culture and round-trip form that tryParse reads.
                if (sValue==string.Empty||!sValue.Contains(",")) sValue=dMin.ToString("R", oCulture)+", "+dMin.ToString("R", oCulture);
                // Output parameters are not reset. The parameter's unit is appended only when the
                // default text carries no bracket already.
                if (sValue.Length>0&&xmlParameter.GetAttribute("intent")!="Output") {
                    string sUnit=xmlParameter.GetAttribute("unit");
                    if (!sValue.Contains("[")&&sUnit!=string.Empty) sValue=string.Format("{0} [{1}]", sValue, sUnit);
                    PropertyValue=sValue;
                }
            }
        }
        /// <summary>
        /// Caches the unit for validate and ConvertedValue and builds the tooltip and the
        /// description. HelpMode "Overwrite" makes the help text the whole description; otherwise
        /// the help follows the attribute summary.
        /// </summary>
        public override void setDescription() {
            string sType=xmlParameter.GetAttribute("type");
            string sMin=xmlParameter.GetAttribute("min");
            string sMax=xmlParameter.GetAttribute("max");
            string sName=xmlParameter.GetAttribute("name");
            string sContent=xmlParameter.GetAttribute("content_type");
            string sIntent=xmlParameter.GetAttribute("intent");
            string sDim=xmlParameter.GetAttribute("dim");
            string sUnit=xmlParameter.GetAttribute("unit");
            string sHelp=HelpText;
            this.sUnit=sUnit.Trim();
            Tooltip=string.Format("Symbol\t = {0} \nType\t = {1} \nContent\t = {2} \nIntent\t = {3} \nDim\t = {4} \nUnit\t = {5}", PropertyName, sType, sContent, sIntent, sDim, sUnit);
            if (HelpMode=="Overwrite") {
                sDescription=sHelp;
            } else {
                StringBuilder sb=new StringBuilder();
                sb.AppendFormat("Type=Complex, Symbol={0}, min={1}, max={2}, unit={3}, Content={4}, Intent={5}, Dim={6}", sName, sMin, sMax, sUnit, sContent, sIntent, sDim);
                if (sHelp!="") sb.AppendFormat(", Help={0}", sHelp);
                sDescription=sb.ToString();
            }
        }
        #endregion
        #region validation
        Validation validate(string value, string unit) {
            // Empty input passes only for Output parameters. Substitution expressions pass
            // unchecked, and a variable name passes unless the parameter is Literal.
            if (string.IsNullOrEmpty(value)) if (Intent=="Output") return Validation.Valid; else return Validation.Empty;
            if (rxSubstitution.IsMatch(value)) return Validation.Valid;
            if (rxVariable.IsMatch(value)) {
                if (Content !="Literal") return Validation.Valid;
                else return Validation.NonLiteral;
            }
            bool isResult;
            double re;
            double im;
            isResult=tryParse(value, out re, out im);
            if (isResult) {
                // Bounds are checked only when the entered unit equals the parameter's unit or
                // either one is blank. Example with min 0 and unit "m": "-1, 2" is OutOfBounds,
                // while "-1, 2 [mm]" is Valid because a value in another unit is not compared.
                if ((unit==sUnit||string.IsNullOrWhiteSpace(unit)||string.IsNullOrWhiteSpace(sUnit))) {
                    if (re<dMin||re>dMax) return Validation.OutOfBounds;
                    if (im<dMin||im>dMax) return Validation.OutOfBounds;
                }
                return Validation.Valid;
            }
            return Validation.Invalid;
        }
        /// <summary>
        /// Valid, or any other unlisted case, gives an empty string, which SetValue treats as
        /// nothing to show.
        /// </summary>
        string getErrorFormat(Validation valid) {
            string errorFormat=string.Empty;
            switch (valid) {
                case Validation.Empty:
                    errorFormat="Content of parameter cannot be set to empty.";
                    break;
                case Validation.NonLiteral:
                    errorFormat="Variable '{0}' not allowed in this parameter.";
                    break;
                case Validation.OutOfBounds:
                    errorFormat="Value must be between bounds of {1} and {2}.";
                    break;
                case Validation.Invalid:
                    errorFormat="Input value '{0}' is not a recognized form.";
                    break;
            }
            return errorFormat;
        }
        #endregion

        #region Properties
        public override object ConvertedValue {
            get {
                // The stored "[unit]" is left out of the test; ConvertComplex reads it.
                bool isResult=tryParse(PropertyValue.Split('[')[0], out double re, out double im);
                if (isResult) return global::XmlProperty.Evaluater.ConvertComplex(PropertyValue, sUnit);
                return PropertyValue;
            }
        }
        /// <summary>
        /// Read from the parameter element on each access, so a change to content_type shows at
        /// once.
        /// </summary>
        public string Content { 
            get { 
                return xmlParameter.GetAttribute("content_type"); 
            } 
        }
        public string Intent { 
            get { 
                return xmlParameter.GetAttribute("intent"); 
            } 
        }
        #endregion

    }
}
