/*
 * Validates values typed into integer, real, text and logical fields. Each method returns true
 * when the value is acceptable; otherwise it shows a warning box titled with the field's display
 * name and returns false. Each check first accepts the literal "No Change". Numeric checks then
 * try number shapes, then a $(name) substitution, then a bare variable name, which a content type
 * of "Literal" rejects. Real values may carry a trailing unit, which parseUnits splits off before
 * matching.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace XmlTable {
	public class RegexValidator {
		/// <summary>
		/// A fixed en-US culture makes the period the decimal separator whatever the machine
		/// locale, so "1.5" always parses.
		/// </summary>
		private CultureInfo oCulture = new CultureInfo("en-US");
		private Regex rx_textual = new Regex(@"^[^<>]*$");
		private Regex rx_unit_textual = new Regex(@"^[a-zA-Z0-9%.*/^]*$");
		private Regex rx_integer = new Regex(@"^[-+]?\d+$");
		/// <summary>
		/// Requires a decimal point followed by at least one digit, e.g. ".5" or "-3.25". "3."
		/// fails here but matches rx_scientific.
		/// </summary>
		private Regex rx_numeric = new Regex(@"^[-+]?(\d+)?[.]\d+?$");
		/// <summary>
		/// Mantissa must start with a digit; the exponent is optional, e.g. "1.5e-3", "2." or "42".
		/// </summary>
		private Regex rx_scientific = new Regex(@"^[-+]?[0-9]+[.]?[0-9]*([eE][-+]?[0-9]+)?$");
		/// <summary>
		/// Matches "$(" plus a letter and up to 31 word characters, then ")", e.g. "$(depth)".
		/// </summary>
		private Regex rx_substitution = new Regex(@"^\$\([a-zA-Z]\w{0,31}\)$");
		/// <summary>
		/// A bare identifier of 1 to 31 characters that starts with a letter.
		/// </summary>
		private Regex rx_variable = new Regex(@"^[a-zA-Z]\w{0,30}$");

		public RegexValidator() { }

		/// <summary>
		/// Splits at the first '[' if there is one, else at the first space. Example: "2.5 [m]"
		/// splits at '[', giving value "2.5" and unit "[m]"; "10 kg" gives "10" and "kg". With
		/// neither character both are left unchanged. Always returns true.
		/// </summary>
		private bool parseUnits(ref string value, ref string unit) {
			if (value.Contains("[")) {
				int index_start = value.IndexOf('[');
				unit = value.Substring(index_start, value.Length - index_start).Trim();
				value = value.Substring(0, index_start).Trim();
			} else if (value.Contains(" ")) {
				int index_start = value.IndexOf(' ');
				unit = value.Substring(index_start, value.Length - index_start).Trim();
				value = value.Substring(0, index_start).Trim();
			}
			return true;
		}

		public bool isValidInteger(object component, object value, String display_name, String content_type) {
			if (value == null) {
				System.Windows.Forms.MessageBox.Show("Content of real parameter cannot be set to empty.", display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			if (value.ToString() == "No Change")
				return true;
			String unit = string.Empty;
			String valueInput = value.ToString().Trim();
			//do not parse for units

			if (unit != string.Empty) {
				System.Windows.Forms.MessageBox.Show($"Value '{valueInput}' cannot be combined with unit expression '{unit}' for integer fields.", display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			// The regex limits input to an optional sign and digits, so TryParse fails only on
			// range. "99999999999" exceeds int and ends at the not-recognized message.
			int result_value = 0;
			if (rx_integer.IsMatch(valueInput)) {
				if (int.TryParse(valueInput, System.Globalization.NumberStyles.AllowLeadingWhite |
					 System.Globalization.NumberStyles.AllowTrailingWhite |
					 System.Globalization.NumberStyles.AllowLeadingSign |
					 System.Globalization.NumberStyles.AllowTrailingSign |
					 System.Globalization.NumberStyles.AllowParentheses |
					 System.Globalization.NumberStyles.AllowDecimalPoint |
					 System.Globalization.NumberStyles.AllowExponent |
					 System.Globalization.NumberStyles.AllowCurrencySymbol, oCulture, out result_value) == true) {
					return true;
				}
			}

			if (rx_substitution.IsMatch(valueInput) && rx_substitution.IsMatch(valueInput))
				return true;

			StringBuilder sb = new StringBuilder();
			// Names are accepted as variable references unless the field is a literal.
			if (rx_variable.IsMatch(valueInput)) {
				if (content_type == "Literal") {
					sb.AppendFormat("Variable '{0}' is not allowed in this integer parameter.", valueInput, unit);
					System.Windows.Forms.MessageBox.Show(sb.ToString(), display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				} else
					return true;
			} else {
				sb.AppendFormat("Input value '{0}' is not a recognized integer form.", valueInput);
				MessageBox.Show(sb.ToString(), display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
		}

		public bool isValidReal(object component, object value, String display_name, String content_type) {
			if (value == null) {
				System.Windows.Forms.MessageBox.Show("Content of real parameter cannot be set to empty.", display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			if (value.ToString() == "No Change")
				return true;
			String unit = string.Empty;
			String valueInput = value.ToString().Trim();
			// The unit is removed first, so "2.5 [m]" is matched as the number "2.5". Numbers may
			// keep a unit; substitutions and variables may not.
			parseUnits(ref valueInput, ref unit);
			string number = valueInput;

			// Plain integers are also valid reals. Any of the three shapes goes on to the en-US
			// double parse.
			if (rx_integer.IsMatch(valueInput) || rx_numeric.IsMatch(valueInput) || rx_scientific.IsMatch(valueInput)) {
				double result_value = 0;
				if (double.TryParse(number, System.Globalization.NumberStyles.AllowLeadingWhite |
					 System.Globalization.NumberStyles.AllowTrailingWhite |
					 System.Globalization.NumberStyles.AllowLeadingSign |
					 System.Globalization.NumberStyles.AllowTrailingSign |
					 System.Globalization.NumberStyles.AllowParentheses |
					 System.Globalization.NumberStyles.AllowDecimalPoint |
					 System.Globalization.NumberStyles.AllowExponent |
					 System.Globalization.NumberStyles.AllowCurrencySymbol, oCulture, out result_value)) {   // try to convert to number being careful to not pass any unit along
					return true;
				}
			}

			StringBuilder sb = new StringBuilder();
			// A substitution is checked before a variable, since "$(x)" is not a bare identifier.
			if (rx_substitution.IsMatch(valueInput)) {
				if (unit != string.Empty) {
					sb.AppendFormat("Substitution '{0}' cannot be combined with unit '{1} for real parameter.", valueInput, unit);
					System.Windows.Forms.MessageBox.Show(sb.ToString(), display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				} else
					return true;
			} else if (rx_variable.IsMatch(valueInput)) {
				if (unit != string.Empty) {
					sb.AppendFormat("Variable '{0}' cannot be combined with unit '{1} for real parameter.", valueInput, unit);
					System.Windows.Forms.MessageBox.Show(sb.ToString(), display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				// Reached only with no unit; literal fields reject variable names.
				if (content_type == "Literal") {
					sb.AppendFormat("Variable '{0}' is not allowed in this real parameter.", valueInput, unit);
					System.Windows.Forms.MessageBox.Show(sb.ToString(), display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				} else
					return true;
			} else {
				sb.AppendFormat("Input value '{0}' is not a recognized real form.", valueInput);
				MessageBox.Show(sb.ToString(), display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
		}

		public bool isValidText(object component, object value, String display_name) {
			if (value != null) {
				if (value.ToString() == "No Change")
					return true;
				// A display name of "unit" selects the stricter pattern of letters, digits and % .
				// * / ^. Other text only forbids angle brackets. A failed match returns false
				// without a message.
				if (display_name == "unit")
					return rx_unit_textual.IsMatch(value.ToString());
				else
					return rx_textual.IsMatch(value.ToString());
			}
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Input value '{0}' is not a recognized real form.", value);
			MessageBox.Show(sb.ToString(), display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		public bool isValidLogical(object component, object value, String display_name, String content_type) {
			if (value == null) {
				System.Windows.Forms.MessageBox.Show("Content of parameter cannot be set to empty.", display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			string value_str = value.ToString();
			if (value_str == "No Change")
				return true;
			// Uppercasing makes the check case-insensitive, so ".true." and ".False." are
			// accepted.
			value_str = value_str.Trim().ToUpper();
			if ((value_str == ".TRUE.") || (value_str == ".FALSE."))
				return true;
			// Non-literal fields may hold a variable name instead of a logical constant.
			if ((content_type != "Literal") && (rx_variable.IsMatch(value_str)))
				return true;

			MessageBox.Show($"Input value '{value_str}' is not a recognized form.", display_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
	}
}
