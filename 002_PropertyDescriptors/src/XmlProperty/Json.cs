/*
 * Builds text output in two forms. JsonProperty and JsonArray write themselves as JSON fragments
 * into one shared StringBuilder, handing each value to Json.AppendValue. QueryString formats
 * single values for a URL query string and percent-encodes their text. Callers build trees of
 * these nodes, and ToString walks each tree depth-first into the same builder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace XmlProperty
{
    internal class JsonProperty : Json
    {
        public JsonProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Writes the escaped name in quotes followed by a colon, then passes the value to
        /// Json.AppendValue, so nested nodes append to the same builder.
        /// </summary>
        internal override void ToString(StringBuilder sb)
        {
            sb.AppendFormat("\"{0}\":", Json.Escape(Name));
            Json.AppendValue(Value, sb);
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    internal class JsonArray : Json
    {
        /// <summary>
        /// Holds the elements in insertion order; they may be nulls or nested Json nodes, which are
        /// only serialized when ToString runs.
        /// </summary>
        List<object> oList = new List<object>();

        public JsonArray(params object[] objs)
        {
            oList.AddRange(objs);
        }

        public void Add(object obj)
        {
            oList.Add(obj);
        }

        public int Count { get { return oList.Count; } }

        public object this[int index]
        {
            get
            {
                // Any out-of-range index, negative ones included, yields null instead of throwing,
                // so a stored null looks the same as a missing element.
                if (index >= oList.Count || index < 0)
                    return null;
                return oList[index];
            }
        }

        internal override void ToString(StringBuilder sb)
        {
            sb.Append('[');
            // A comma goes before every element except the first: three items give "[a,b,c]" and
            // an empty list gives "[]".
            bool first = true;
            foreach (object o in oList)
            {
                if (!first)
                    sb.Append(',');
                Json.AppendValue(o, sb);
                first = false;
            }
            sb.Append(']');
        }

    }

    static class QueryString
    {
        public static void AppendValue(object obj, StringBuilder sb)
        {
            // A null value appends nothing, so a key written just before the call is left with an
            // empty value, as in "&x=".
            if (obj == null)
                return;

            // Doubles keep at least one decimal and up to sixteen more in the invariant culture,
            // so 3.0 gives "3.0" and 2.5 gives "2.5".
            if (obj is int)
                sb.Append(Convert.ToString((int)obj));
            else if (obj is double)
                sb.Append(((double)obj).ToString("0.0###############", CultureInfo.InvariantCulture));
            else if (obj is bool)
                sb.Append(((bool)obj) ? "true" : "false");
            else if (obj is Tuple<double, double>)
            {
                // A pair of doubles is written as a bracketed list in the same number format, so
                // (1, 2.5) gives "[1.0,2.5]", and its parts are not escaped.
                Tuple<double, double> value = obj as Tuple<double, double>;
                sb.AppendFormat("[{0},{1}]",
                    value.Item1.ToString("0.0###############", CultureInfo.InvariantCulture),
                    value.Item2.ToString("0.0###############", CultureInfo.InvariantCulture));
            }
            else
                sb.AppendFormat("{0}", Escape(Convert.ToString(obj)));
        }
        /// <summary>
        /// Percent-encodes a fixed set of characters, one Replace call per character.
        /// </summary>
        public static string Escape(string input)
        {
            // '%' has to be replaced first; otherwise every '%' added by the later replacements
            // would be encoded again, and a space would come out as "%2520".
            input = input.Replace("%", "%25");
            input = input.Replace(" ", "%20");
            input = input.Replace("!", "%21");
            input = input.Replace("“", "%22");
            input = input.Replace("#", "%23");
            input = input.Replace("$", "%24");
            input = input.Replace("&", "%26");
            input = input.Replace("‘", "%27");
            input = input.Replace("*", "%2A");
            input = input.Replace("+", "%2B");
            input = input.Replace(",", "%2C");
            input = input.Replace("/", "%2F");
            input = input.Replace("=", "%3D");
            input = input.Replace("?", "%3F");
            return input;
        }
    }
}
