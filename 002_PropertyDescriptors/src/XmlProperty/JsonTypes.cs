using System;
using System.Collections.Generic;

namespace XmlProperty
{
    /// <summary>
    /// Minimal JSON writer: each node appends itself to a shared StringBuilder.
    /// </summary>
    abstract class Json
    {
        #region Static methods

        /// <summary>
        /// Convert object to Json representation
        /// </summary>
        /// <param name="obj">Input object</param>
        /// <param name="sb">String builder</param>
        public static void AppendValue(object obj, System.Text.StringBuilder sb)
        {
            if (obj == null)
            {
                // null
                sb.Append("null");
            }
            else if (obj is Json)
            {
                // Json object
                ((Json)obj).ToString(sb);                
            }
            else if (obj is int)
            {
                // int
                sb.Append(Convert.ToString(obj));
            }
            else if (obj is double)
            {
                // double
                double val = (double)obj;
                // Invariant culture keeps '.' as the decimal point; the format always shows one
                // decimal, so 3 becomes "3.0" and 0.25 becomes "0.25".
                sb.Append(val.ToString("0.0###############", System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (obj is bool)
            {
                // bool
                sb.Append((bool)obj ? "true" : "false");
            }
            else if (obj is Tuple<double, double>)
            {
                // pair of doubles
                Tuple<double, double> p = obj as Tuple<double, double>;
                // A pair of doubles is written as a two-element array, for example (1, 2) becomes
                // [1.0,2.0].
                AppendValue(new JsonArray(p.Item1, p.Item2), sb);
            }
            else
            {
                // other values are converted to string
                sb.AppendFormat("\"{0}\"", Escape(Convert.ToString(obj)));
            }
        }

        /// <summary>
        /// Escape string - double quotes whithin Json objects are illegal
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns>Escaped string</returns>
        protected static string Escape(string input)
        {
            // Backslashes must be escaped before quotes, otherwise the backslash added for a quote
            // would be doubled.
            input = input.Replace("\\", "\\\\");
            input = input.Replace("\"", "\\\"");
            // Control characters, such as the line breaks of a multi-line value, are escaped too.
            return System.Text.RegularExpressions.Regex.Replace(input, "[\\x00-\\x1f]", m => string.Format("\\u{0:x4}", (int)m.Value[0]));
        }

        #endregion

        #region String conversion

        /// <summary>
        /// Represent object as a string
        /// </summary>
        /// <returns>String representing Json object</returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(); ;
            ToString(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Convert Json object into a string
        /// </summary>
        /// <param name="sb"></param>
        internal abstract void ToString(System.Text.StringBuilder sb);

        #endregion
    }


    /// <summary>
    /// Properties are written in dictionary order; duplicate names throw ArgumentException in both
    /// the constructor and AddProperty.
    /// </summary>
    class JsonObject : Json
    {
        private Dictionary<string, JsonProperty> oProps = new Dictionary<string, JsonProperty>();

        public JsonObject(params JsonProperty[] props)
        {
            foreach (JsonProperty p in props) oProps.Add(p.Name, p);
        }

        public void AddProperty(string name, Object value)
        {
            oProps.Add(name, new JsonProperty(name, value));
        }

        /// <summary>
        /// Returns the JsonProperty entry itself, not its value, and null for an unknown name.
        /// </summary>
        public object this[string name] => (oProps.ContainsKey(name)) ? oProps[name] : null;

        internal override void ToString(System.Text.StringBuilder sb)
        {
            sb.Append("{");
            bool first = true;
            foreach (JsonProperty prop in oProps.Values)
            {
                // Comma only between properties, so an empty object prints as {}.
                if (!first) sb.Append(",");
                prop.ToString(sb);
                first = false;
            }
            sb.Append("}");
        }
    }
}
