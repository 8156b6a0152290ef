using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace XmlProperty
{
    /// <summary>
    /// Evaluates the conditions of a form description (category and parameter "cond", parameter
    /// "vis", choice "cond") over the current parameter values, and converts values with units.
    /// From loosest to tightest: ||, &amp;&amp;, == != &lt; &lt;= &gt; &gt;=, + -, * /, the unary
    /// ! - +, then numbers, parameter names, true, false, .TRUE., .FALSE. (any case) and
    /// parentheses. A result is a bool or a double; a double counts as true when it is not zero.
    /// </summary>
    public class Evaluater : IDisposable
    {
        private const string sNumber = @"[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?";
        private static readonly Regex rxToken = new Regex(
            @"\G\s*(\d+\.?\d*([eE][-+]?\d+)?|\.\d+([eE][-+]?\d+)?|\.(true|false)\.|[A-Za-z_]\w*|&&|\|\||==|!=|<=|>=|[-+*/<>!()])",
            RegexOptions.IgnoreCase);
        /// <summary>
        /// A number with an optional unit, in brackets or after a space: "2.5 [mm]", "2.5 mm".
        /// </summary>
        private static readonly Regex rxValue = new Regex(
            @"^\s*(?<re>" + sNumber + @")\s*(\[\s*(?<unit>[^\]]*?)\s*\]|(?<unit>\S*))\s*$");
        /// <summary>
        /// "re, im" or "(re, im)", with an optional unit as for rxValue.
        /// </summary>
        private static readonly Regex rxComplex = new Regex(
            @"^\s*\(?\s*(?<re>" + sNumber + @")\s*,\s*(?<im>" + sNumber + @")\s*\)?\s*(\[\s*(?<unit>[^\]]*?)\s*\]|(?<unit>\S*))\s*$");
        /// <summary>
        /// SI prefixes and their factors; the empty prefix comes first and "da" before "d".
        /// </summary>
        private static readonly string[] aPrefixes = { "", "da", "h", "k", "M", "G", "T", "P", "d", "c", "m", "u", "µ", "n", "p", "f" };
        private static readonly double[] aFactors = { 1, 1e1, 1e2, 1e3, 1e6, 1e9, 1e12, 1e15, 1e-1, 1e-2, 1e-3, 1e-6, 1e-6, 1e-9, 1e-12, 1e-15 };

        private XmlElement xmlForm;
        private ArrayList aDataNodes;
        private List<string> aTokens;
        private int iToken;

        /// <summary>
        /// form_root is the form description; data_nodes are the param elements (and attributes)
        /// that hold the values.
        /// </summary>
        public Evaluater(XmlElement form_root, ArrayList data_nodes)
        {
            this.xmlForm = form_root;
            this.aDataNodes = data_nodes ?? new ArrayList();
        }

        /// <summary>
        /// Throws FormatException on bad syntax and ArgumentException on an unknown name.
        /// </summary>
        public bool Evaluate(string cond)
        {
            this.aTokens = new List<string>();
            this.iToken = 0;
            string text = cond.TrimEnd();
            for (int pos = 0; pos < text.Length;)
            {
                Match m = rxToken.Match(text, pos);
                if (!m.Success)
                    throw new FormatException(string.Format("Unexpected text at {0} in condition '{1}'", pos, cond));
                this.aTokens.Add(m.Groups[1].Value);
                pos += m.Length;
            }
            object result = this.parseOr();
            if (this.iToken < this.aTokens.Count)
                throw new FormatException(string.Format("Unexpected '{0}' in condition '{1}'", this.aTokens[this.iToken], cond));
            return toBool(result);
        }

        /// <summary>
        /// Evaluates cond over the parameter values of the form; evaluate, the caller's category,
        /// is one part of that form.
        /// </summary>
        public static bool toBool(string cond, XmlElement form, XmlElement evaluate)
        {
            using (Evaluater eval = new Evaluater(form, null))
                return eval.Evaluate(cond);
        }

        /// <summary>
        /// The value, unit included, in the given unit as a boxed double: "2.5 [mm]" in "m" gives
        /// 0.0025. Without a unit, with the same unit, or with a unit that is not the same unit
        /// under another SI prefix, the number is returned as it is.
        /// </summary>
        public static object ConvertReal(string value_with_unit, string unit)
        {
            Match m = rxValue.Match(value_with_unit);
            if (!m.Success)
                throw new FormatException(string.Format("'{0}' is not a real value", value_with_unit));
            return parseNumber(m.Groups["re"].Value) * unitFactor(m.Groups["unit"].Value, unit);
        }

        /// <summary>
        /// A complex value "re, im" as a Tuple of its real and imaginary part in the given unit.
        /// </summary>
        public static object ConvertComplex(string value, string unit)
        {
            Match m = rxComplex.Match(value);
            if (!m.Success)
                throw new FormatException(string.Format("'{0}' is not a complex value", value));
            double factor = unitFactor(m.Groups["unit"].Value, unit);
            return Tuple.Create(parseNumber(m.Groups["re"].Value) * factor, parseNumber(m.Groups["im"].Value) * factor);
        }

        public void Dispose()
        {
            this.aTokens = null;
            this.aDataNodes = null;
            this.xmlForm = null;
        }

        #region Parser

        private object parseOr()
        {
            object left = this.parseAnd();
            while (this.accept("||"))
            {
                object right = this.parseAnd();
                left = toBool(left) || toBool(right);
            }
            return left;
        }

        private object parseAnd()
        {
            object left = this.parseComparison();
            while (this.accept("&&"))
            {
                object right = this.parseComparison();
                left = toBool(left) && toBool(right);
            }
            return left;
        }

        private object parseComparison()
        {
            object left = this.parseSum();
            string op = this.peek();
            if (op == "==" || op == "!=" || op == "<" || op == "<=" || op == ">" || op == ">=")
            {
                this.iToken++;
                object right = this.parseSum();
                if (op == "==" || op == "!=")
                {
                    bool equal = (left is bool && right is bool) ? (bool)left == (bool)right : toNumber(left) == toNumber(right);
                    return equal == (op == "==");
                }
                double a = toNumber(left), b = toNumber(right);
                switch (op)
                {
                    case "<": return a < b;
                    case "<=": return a <= b;
                    case ">": return a > b;
                    default: return a >= b;
                }
            }
            return left;
        }

        private object parseSum()
        {
            object left = this.parseProduct();
            for (string op = this.peek(); op == "+" || op == "-"; op = this.peek())
            {
                this.iToken++;
                double right = toNumber(this.parseProduct());
                left = (op == "+") ? toNumber(left) + right : toNumber(left) - right;
            }
            return left;
        }

        private object parseProduct()
        {
            object left = this.parseUnary();
            for (string op = this.peek(); op == "*" || op == "/"; op = this.peek())
            {
                this.iToken++;
                double right = toNumber(this.parseUnary());
                left = (op == "*") ? toNumber(left) * right : toNumber(left) / right;
            }
            return left;
        }

        private object parseUnary()
        {
            if (this.accept("!"))
                return !toBool(this.parseUnary());
            if (this.accept("-"))
                return -toNumber(this.parseUnary());
            if (this.accept("+"))
                return toNumber(this.parseUnary());
            return this.parsePrimary();
        }

        private object parsePrimary()
        {
            string token = this.peek();
            if (token == null)
                throw new FormatException("Condition ends early");
            this.iToken++;
            if (token == "(")
            {
                object value = this.parseOr();
                if (!this.accept(")"))
                    throw new FormatException("Missing ')' in condition");
                return value;
            }
            if (char.IsDigit(token[0]) || (token.Length > 1 && token[0] == '.' && char.IsDigit(token[1])))
                return parseNumber(token);
            if (token[0] == '.')
                return token.Equals(".TRUE.", StringComparison.OrdinalIgnoreCase);
            if (char.IsLetter(token[0]) || token[0] == '_')
                return this.lookup(token);
            throw new FormatException(string.Format("Unexpected '{0}' in condition", token));
        }

        private string peek()
        {
            return (this.iToken < this.aTokens.Count) ? this.aTokens[this.iToken] : null;
        }

        private bool accept(string token)
        {
            if (this.peek() != token)
                return false;
            this.iToken++;
            return true;
        }

        #endregion Parser

        #region Values

        /// <summary>
        /// A name is a parameter's name, matched without case: its value comes from the param
        /// nodes, else from the "value" of the form's parameter of that name.
        /// </summary>
        private object lookup(string name)
        {
            if (name.Equals("true", StringComparison.OrdinalIgnoreCase))
                return true;
            if (name.Equals("false", StringComparison.OrdinalIgnoreCase))
                return false;

            string value = null;
            foreach (object node in this.aDataNodes)
            {
                if (node is XmlElement el && string.Equals(el.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                    value = el.GetAttribute("value");
                else if (node is XmlAttribute attr && string.Equals(attr.Name, name, StringComparison.OrdinalIgnoreCase))
                    value = attr.Value;
                if (value != null)
                    break;
            }
            if (value == null && this.xmlForm != null)
            {
                foreach (XmlElement parameter in this.xmlForm.GetElementsByTagName("parameter"))
                {
                    if (parameter.HasAttribute("value") && string.Equals(parameter.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                    {
                        value = parameter.GetAttribute("value");
                        break;
                    }
                }
            }
            if (value == null)
                throw new ArgumentException(string.Format("Unknown parameter '{0}' in condition", name));

            string text = value.Trim();
            if (text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals(".TRUE.", StringComparison.OrdinalIgnoreCase))
                return true;
            if (text.Equals("false", StringComparison.OrdinalIgnoreCase) || text.Equals(".FALSE.", StringComparison.OrdinalIgnoreCase))
                return false;
            Match m = rxValue.Match(text);
            if (!m.Success)
                throw new FormatException(string.Format("Parameter '{0}' has no number or logical value: '{1}'", name, value));
            return parseNumber(m.Groups["re"].Value);
        }

        private static double parseNumber(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static bool toBool(object value)
        {
            return (value is bool) ? (bool)value : (double)value != 0.0;
        }

        private static double toNumber(object value)
        {
            return (value is bool) ? ((bool)value ? 1.0 : 0.0) : (double)value;
        }

        /// <summary>
        /// The factor from one unit into another when both are one unit under SI prefixes,
        /// e.g. "mm" into "km" gives 1e-6; 1 otherwise.
        /// </summary>
        private static double unitFactor(string from, string to)
        {
            from = from.Trim();
            to = (to ?? string.Empty).Trim();
            if (from.Length == 0 || to.Length == 0 || from == to)
                return 1.0;
            for (int i = 0; i < aPrefixes.Length; i++)
            {
                for (int j = 0; j < aPrefixes.Length; j++)
                {
                    if (from.Length > aPrefixes[i].Length && to.Length > aPrefixes[j].Length &&
                        from.StartsWith(aPrefixes[i], StringComparison.Ordinal) && to.StartsWith(aPrefixes[j], StringComparison.Ordinal) &&
                        from.Substring(aPrefixes[i].Length) == to.Substring(aPrefixes[j].Length))
                        return aFactors[i] / aFactors[j];
                }
            }
            return 1.0;
        }

        #endregion Values
    }
}
