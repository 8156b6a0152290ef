/*
 * Builds, reads and merges "paramlist" elements whose "param" children carry name and value
 * attribute pairs, and searches and sorts LINQ to XML trees. A paramlist can be built from a
 * "parameter" form, from attribute arrays or lists, or from ready elements. The one-argument call
 * CreateParamList(name) reaches the params overload and yields an empty list, which the other
 * builders then fill. Lookups by name take the first param whose "name" attribute matches exactly.
 * LinqSearch picks candidate elements by element name and by their "classid" or "defn" attribute,
 * then keeps those where the element or a descendant has an attribute that matches the search
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Data;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace XDocUtility
{
    public static class XUtility
    {
        /// <summary>
        /// Chooses which element kinds LinqSearch returns; the switch in LinqSearch gives the
        /// element name and the classid or defn that each value filters on.
        /// </summary>
        public enum SearchType
        {
            ALL,
            BUS,
            CABLE,
            COMPONENTSEQUENCE,
            COMPONENT,
            CONTROLPANEL,
            DATALABLE,
            GRAPH_CURVE_PLOT,
            IMPORT_EXPORT,
            NODELABEL,
            OUTPUTCHANNEL,
            STICKY,
            TRASMISSIONLINE
        }

        public static XElement CreateParam(string name, string value)
        {
            return new XElement("param", new XAttribute("name", name), new XAttribute("value", value));
        }

        /// <summary>
        /// Updates only the first param with the given name. When none exists nothing is added and
        /// false is returned, so a caller that needs the entry must create it with CreateParam.
        /// </summary>
        public static bool SetParamValue(XElement paramlist, string name, string value)
        {
            XElement ele = paramlist.Elements("param").FirstOrDefault(a => (string)a.Attribute("name") == name);

            if (ele != null)
            {
                ele.SetAttributeValue("value", value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns "" for a null list, for a missing param and for a param without a value
        /// attribute alike, so callers cannot tell these cases apart from a stored empty value.
        /// </summary>
        public static string GetParamValue(XElement paramlist, string name)
        {
            if (paramlist == null)
            {
                return "";
            }

            XElement ele = paramlist.Elements("param").FirstOrDefault(a => (string)a.Attribute("name") == name);
            if (ele != null)
            {
                return (string)ele.Attribute("value") ?? "";
            }

            return "";
        }

        /// <summary>
        /// Returns the param element itself, or null when no name matches; unlike GetParamValue,
        /// there is no null check on the list.
        /// </summary>
        public static XElement SelectParam(XElement paramlist, string name)
        {
            return paramlist.Elements("param").FirstOrDefault(a => (string)a.Attribute("name") == name);
        }

        /// <summary>
        /// Turns each "parameter" descendant of the form into a param named by its "name"
        /// attribute, and its "type" attribute decides how the value text is built. A null form
        /// gives an empty list that has only the name.
        /// </summary>
        public static XElement CreateParamList(XElement form, string name)
        {
            XElement ele = XUtility.CreateParamList(name);
            if (form != null)
            {
                foreach (XElement par in form.Descendants("parameter"))
                {
                    string name_par = (string)par.Attribute("type");
                    // A missing value, as a table has, counts as empty.
                    string value_par = (string)par.Element("value") ?? "";
                    // For Integer and Real parameters the "unit" attribute is appended after a
                    // space; a missing one counts as empty. For example, value 5 with unit kV
                    // becomes "5 kV".
                    if (name_par == "Integer" || name_par == "Real")
                    {
                        value_par = value_par + " " + (string)par.Attribute("unit");
                    }
                    XElement param = new XElement("param", new XAttribute("name", (string)par.Attribute("name")), new XAttribute("value", value_par));
                    ele.Add(param);
                    // A Table parameter keeps one "row" child per source row, holding that row's
                    // text, and its value is replaced by the dimensions. Columns are counted over
                    // every "column" element under the parameter, so 3 row elements and 2 column
                    // elements give "dim (3,2)".
                    if(name_par == "Table")
                    {
                        int col = par.Descendants("column").Count();
                        var row = par.Descendants("row");
                        foreach(XElement rt in row)
                        {
                            param.Add(new XElement("row", rt.Value));
                        }
                        param.Attribute("value").Value = ("dim (" + row.Count().ToString() + "," + col.ToString() + ")");
                    }
                }
            }
            return ele;
        }

        /// <summary>
        /// Makes one param per attribute, in array order, using the attribute's full name text; for
        /// a namespaced attribute that text includes the namespace in braces.
        /// </summary>
        public static XElement CreateParamList(XAttribute[] attrs, string name)
        {
            XElement ele = XUtility.CreateParamList(name);
            for (int ii = 0, Count = attrs.Count(); ii < Count; ii++)
            {
                ele.Add(XUtility.CreateParam(attrs[ii].Name.ToString(), attrs[ii].Value));
            }
            return ele;
        }

        /// <summary>
        /// Same as the array overload, but for a list; GetAttributesFromParamlist turns such a list
        /// back into attributes.
        /// </summary>
        public static XElement CreateParamList(List<XAttribute> attrs, string name)
        {
            XElement ele = XUtility.CreateParamList(name);
            for (int ii = 0, Count = attrs.Count; ii < Count; ii++)
            {
                ele.Add(XUtility.CreateParam(attrs[ii].Name.ToString(), attrs[ii].Value));
            }
            return ele;
        }

        public static XElement CreateParamList(string name, params XElement[] parameters)
        {
            return new XElement("paramlist", new XAttribute("name", name), parameters);
        }

        public static XElement CreateParamList(string name, List<XElement> parameters)
        {
            return new XElement("paramlist", new XAttribute("name", name), parameters);
        }

        public static XElement SelectParamList(XElement eleFrom, string name)
        {
            return SelectElement(eleFrom, "paramlist", "name", name);
        }

        /// <summary>
        /// Turns each param back into an attribute named by its "name" and holding its "value", in
        /// document order.
        /// </summary>
        public static List<XAttribute> GetAttributesFromParamlist(XElement paramlist)
        {
            return paramlist.Elements("param").Select(par => new XAttribute((string)par.Attribute("name"), (string)par.Attribute("value"))).ToList();
        }

        /// <summary>
        /// Adds deep copies of the source params whose name is not yet in target. Params that
        /// target already has keep their values, and source itself is left unchanged.
        /// </summary>
        public static void MergeParamLists(XElement target, XElement source)
        {
            target.Add(source.Elements("param").Where(a => !target.Elements("param").Any(b => (string)b.Attribute("name") == (string)a.Attribute("name"))).Select(a => new XElement(a)));
        }

        /// <summary>
        /// Looks only at direct children and returns the first one whose attribute equals attValue
        /// exactly, or null.
        /// </summary>
        public static XElement SelectElement(XContainer eleFrom, string eleName, string attName, string attValue)
        {
            return eleFrom.Elements(eleName).FirstOrDefault(a => (string)a.Attribute(attName) == attValue);
        }

        /// <summary>
        /// With match true, keeps the children whose attribute equals attValue exactly. With match
        /// false, keeps those whose attribute exists and contains attValue as a case-sensitive
        /// substring, so "Bus" finds "Bus1" and "MainBus" but not "bus".
        /// </summary>
        public static XElement[] SelectElements(XContainer eleFrom, string eleName, string attName, string attValue, bool match = true)
        {
            if (match)
            {
                return eleFrom.Elements(eleName).Where(a => (string)a.Attribute(attName) == attValue).ToArray();
            }
            else
            {
                return eleFrom.Elements(eleName).Where(a => a.Attribute(attName) != null && a.Attribute(attName).Value.Contains(attValue)).ToArray();
            }
        }

        /// <summary>
        /// Like SelectElement, but searches the whole subtree in document order rather than only
        /// the direct children.
        /// </summary>
        public static XElement SelectDescendant(XContainer eleFrom, string eleName, string attName, string attValue)
        {
            return eleFrom.Descendants(eleName).FirstOrDefault(a => (string)a.Attribute(attName) == attValue);
        }

        /// <summary>
        /// Returns null for a null container or an unknown type. With matchWord, an attribute's
        /// whole value must equal the text; without it, the text need only occur in the value.
        /// matchCase picks ordinal or ordinal ignore-case comparison, so with both flags false
        /// "bus" matches an attribute value of "MainBUS2".
        /// </summary>
        public static XElement[] LinqSearch(XContainer container, string value, SearchType type, bool matchWord, bool matchCase)
        {
            if (container == null) { return null; }
            StringComparison strcmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

            Func<XAttribute, bool> compareAttributes;
            Func<XElement, bool> cdataCompare;

            if (matchWord)
            {
                compareAttributes = c => ((string)c).Equals(value, strcmp);
                // Sticky notes also match on CDATA text, but only in CDATA nodes that are direct
                // children of the Sticky element.
                cdataCompare = c => (c.Nodes().Any(d => d.NodeType == System.Xml.XmlNodeType.CDATA && ((XCData)d).Value.Equals(value, strcmp)));
            }
            else
            {
                compareAttributes = c => ((string)c).IndexOf(value, strcmp) >= 0;
                cdataCompare = c => (c.Nodes().Any(d => d.NodeType == System.Xml.XmlNodeType.CDATA && ((XCData)d).Value.IndexOf(value, strcmp) >= 0));
            }

            // An element qualifies when any attribute matches, either on the element itself or,
            // through DescendantsAndSelf below, on any element under it.
            Func<XElement, bool> fncElementMatch = b => b.Attributes().Any(compareAttributes);

            switch (type)
            {
                case SearchType.ALL:
                    // Cases that use AsParallel return results in no set order, while the other
                    // cases keep document order. Because each descendant is tested on its own, a
                    // matching element and its matching ancestor, such as a Frame that holds it,
                    // can both be returned.
                    return container.Descendants().AsParallel().Where(a =>
                        (a.Name == "Wire" && ((string)a.Attribute("classid") == "Bus" || (string)a.Attribute("classid") == "Cable" || (string)a.Attribute("classid") == "TLine") && a.DescendantsAndSelf().Any(fncElementMatch))
                        || (a.Name == "User" && a.DescendantsAndSelf().Any(fncElementMatch))
                        || (a.Name == "Frame" && ((string)a.Attribute("classid") == "ControlFrame" || (string)a.Attribute("classid") == "PlotFrame" || (string)a.Attribute("classid") == "GraphFrame") && a.DescendantsAndSelf().Any(fncElementMatch))
                        || (a.Name == "Curve" && (string)a.Attribute("classid") == "Curve" && a.DescendantsAndSelf().Any(fncElementMatch))
                        || (a.Name == "Sticky" && (string)a.Attribute("classid") == "Sticky" && (a.DescendantsAndSelf().Any(fncElementMatch) || cdataCompare(a)))
                    ).ToArray();

                case SearchType.BUS:
                    return container.Descendants("Wire").Where(a => (string)a.Attribute("classid") == "Bus" && a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();
                case SearchType.CABLE:
                    return container.Descendants("Wire").Where(a => (string)a.Attribute("classid") == "Cable" && a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();
                case SearchType.COMPONENTSEQUENCE:
                    // This case ignores matchWord, matchCase and all other attributes. It always
                    // does a case-insensitive substring test on the "z" attribute only.
                    return container.Descendants("User").AsParallel().Where(a => (string)a.Attribute("z") != null && ((string)a.Attribute("z")).IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
                case SearchType.COMPONENT:
                    return container.Descendants("User").AsParallel().Where(a => a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();

                case SearchType.CONTROLPANEL:
                    return container.Descendants("Frame").Where(a => (string)a.Attribute("classid") == "ControlFrame" && a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();
                case SearchType.DATALABLE:
                    return container.Descendants("User").AsParallel().Where(a => (string)a.Attribute("defn") == "master:datalabel" && a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();
                case SearchType.GRAPH_CURVE_PLOT:
                    return container.Descendants().AsParallel().Where(a => (a.Name == "Frame" && ((string)a.Attribute("classid") == "PlotFrame" || (string)a.Attribute("classid") == "GraphFrame") && a.DescendantsAndSelf().Any(fncElementMatch)) || (a.Name == "Curve" && (string)a.Attribute("classid") == "Curve" && a.DescendantsAndSelf().Any(fncElementMatch))).ToArray();
                case SearchType.IMPORT_EXPORT:
                    return container.Descendants("User").AsParallel().Where(a => ((string)a.Attribute("defn") == "master:import" || (string)a.Attribute("defn") == "master:export") && a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();
                case SearchType.NODELABEL:
                    return container.Descendants("User").Where(a => (string)a.Attribute("defn") == "master:nodelabel" && a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();
                case SearchType.OUTPUTCHANNEL:
                    return container.Descendants("User").Where(a => (string)a.Attribute("defn") == "master:pgb" && a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();
                case SearchType.STICKY:
                    return container.Descendants("Sticky").Where(a => (string)a.Attribute("classid") == "Sticky" && (a.DescendantsAndSelf().Any(fncElementMatch) || cdataCompare(a))).ToArray();
                case SearchType.TRASMISSIONLINE:
                    return container.Descendants("Wire").Where(a => (string)a.Attribute("classid") == "TLine" && a.DescendantsAndSelf().Any(fncElementMatch)).ToArray();
                // Reached only by a SearchType value outside the declared members.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Orders by the attribute's text with the default string comparer, so numbers sort as text
        /// ("10" comes before "9") and elements without the attribute come first when ascending.
        /// The sort is stable and returns a new array; a null source gives null.
        /// </summary>
        public static XElement[] LinqSort(XElement[] source, string attributeName, bool asc)
        {
            if (source == null) { return null; }

            if (asc)
            {
                return source.OrderBy(a => (string)a.Attribute(attributeName)).ToArray();
            }
            else
            {
                return source.OrderByDescending(a => (string)a.Attribute(attributeName)).ToArray();
            }
        }

        /// <summary>
        /// Follows the same ordering rules as the array overload and returns a new list.
        /// </summary>
        public static List<XElement> LinqSort(List<XElement> source, string attributeName, bool asc)
        {
            if (source == null) { return null; }
            if (asc)
            {
                return source.OrderBy(a => (string)a.Attribute(attributeName)).ToList();
            }
            else
            {
                return source.OrderByDescending(a => (string)a.Attribute(attributeName)).ToList();
            }
        }
    }
}
