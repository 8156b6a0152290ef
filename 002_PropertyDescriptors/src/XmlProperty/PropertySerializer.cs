/*
 * Exports and imports the values of the XmlBaseProperty items in a set of categories as CSV,
 * tagging each value row with a numeric id. Serialize writes one header line of "Display (Name)"
 * labels and one value row that starts with the id. Deserialize sends files in the older
 * "Parameters" block layout to ProcessLegacyImportData. Other files go to ProcessImportData, which
 * looks for the row carrying this id and, if the user agrees, falls back to the second line. Both
 * import paths map columns to properties and apply text through setValue; table properties are
 * flattened to and from "a:b;c:d;" strings, and MessageBox dialogs ask for confirmation and report
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using PropertyDescriptors.XmlDialog;

namespace XmlProperty
{
    public class PropertySerializer
    {
        /// <summary>
        /// The id is written as the first value on export and compared with row or block ids on
        /// import.
        /// </summary>
        int iId;
        IEnumerable<Category> aCategories;

        /// <summary>
        /// These static shortcuts each build a one-off serializer over the given categories and id.
        /// </summary>
        public static void Serialize(IEnumerable<Category> categories, int id, string file_path)
        {
            PropertySerializer serializer = new PropertySerializer(categories, id);
            serializer.Serialize(file_path);
        }

        public static void Deserialize(IEnumerable<Category> categories, int id, string file_path)
        {
            PropertySerializer serializer = new PropertySerializer(categories, id);
            serializer.Deserialize(file_path);
        }

        public PropertySerializer(IEnumerable<Category> categories, int id)
        {
            this.aCategories = categories;
            this.iId = id;
        }

        /// <summary>
        /// Creates or truncates the file and writes exactly two lines. With id 7 and one exportable
        /// property "Width (W)" holding 3, the lines are ",Width (W)" and "7,3". The header's empty
        /// first field lines up with the id column, and ProcessImportData reads that empty field as
        /// the sign of an id column.
        /// </summary>
        public void Serialize(string file_path)
        {
            using (FileStream fs = File.Open(file_path, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    StringBuilder headers=new StringBuilder();
                    StringBuilder values=new StringBuilder();

                    values.AppendFormat("{0}", iId);
                    ForEachParameter((xml_parameter) =>
                    {
                        // Properties with CanExport false get no column in either line, which
                        // keeps the headers and values aligned.
                        if(xml_parameter.CanExport)
                        {
                            string header = string.Format("{0} ({1})", 
                                xml_parameter.DisplayName, xml_parameter.Name);

                            headers.AppendFormat(",{0}", CSVQuote(header));
                            if (xml_parameter is XmlTableProperty)
                            {
                                StringBuilder tValue=new StringBuilder();
                                // Each row's text is a comma list whose items are trimmed and
                                // joined with ':', and every row ends with ';'. Rows "1, 2" and
                                // "3,4" give "1:2;3:4;".
                                XmlNodeList nl=(xml_parameter as XmlTableProperty).XmlProperty.SelectNodes("row");

                                for (int i = 0; i < nl.Count; i++)
                                {
                                    string cellValue = (nl[i] as XmlElement).InnerText
                                        .Split(',')
                                        .Select((s) => s.Trim())
                                        .Aggregate((s1, s2) => s1 + ":" + s2);
                                    tValue.Append(cellValue);
                                    tValue.Append(";");
                                }
                                values.AppendFormat(",{0}", CSVQuote(tValue.ToString()));
                            }
                            else
                                values.AppendFormat(",{0}",CSVQuote(xml_parameter.PropertyValue));
                        }
                    });
                    sw.WriteLine(headers.ToString());
                    sw.WriteLine(values.ToString());
                }
            }
        }

        /// <summary>
        /// An empty file is ignored; the legacy layout is chosen only when the first CSV field of
        /// the first line is exactly "Parameters".
        /// </summary>
        public void Deserialize(string file_path)
        {
            string[] lines = File.ReadAllLines(file_path);
            int count = lines.Count();
            if(count <= 0)
                return;

            bool outdated = false;
            if (lines[0].StartsWith("Parameters"))
            {
                string[] h = CSVSplit(lines[0]);
                outdated = h[0] == "Parameters";
            }

            if (outdated)
            {
                ProcessLegacyImportData(lines);
            }
            else if (!ProcessImportData(lines, false))
            {
                // ProcessImportData returns false when the header has no id column or no line
                // carries this id, and the user may then import the second line anyway. The
                // exceptions it throws for files with fewer than two lines are not caught here.
                if (MessageBox.Show("The parameter values in this file were generated by another instance of this same component definition.\n\nProceed with import?",
                    "Import Parameters From File", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    ProcessImportData(lines, true);
                }
            }
        }
        
        /// <summary>
        /// Visits only categories whose Props is an XmlPropertiesCollection, in category order and
        /// then descriptor order; a null action does nothing.
        /// </summary>
        protected void ForEachParameter(Action<XmlBaseProperty> action)
        {
            if (action == null)
                return;
            
            foreach (Category category in this.aCategories)
            {
                PropertyDescriptorCollection pdc = null;
                var coll = category.Props as XmlPropertiesCollection;
                if (coll != null)
                    pdc = coll.GetProperties();
                if (pdc != null)
                {
                    for (int i = 0; i < pdc.Count; i++)
                    {
                        XmlBaseProperty prop = pdc[i] as XmlBaseProperty;
                        if(prop != null)
                            action(prop);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a column label in three passes of falling precision: first the full "Display
        /// (Name)" label that Serialize writes, then Name, then DisplayName. Each pass scans all
        /// categories before the next begins, so an exact label anywhere beats a Name match earlier
        /// in order. No match gives null.
        /// </summary>
        protected XmlBaseProperty FindParameter(string desc)
        {
            foreach (Category category in this.aCategories)
            {
                PropertyDescriptorCollection pdc = null;
                var coll = category.Props as XmlPropertiesCollection;
                if (coll != null)
                    pdc = coll.GetProperties();
                if (pdc != null)
                {
                    for (int i = 0; i < pdc.Count; i++)
                    {
                        XmlBaseProperty prop = pdc[i] as XmlBaseProperty;
                        if (prop != null)
                        {
                            if (string.Format("{0} ({1})", prop.DisplayName, prop.Name) == desc)
                                return prop;
                        }
                    }
                }
            }

            foreach (Category category in this.aCategories)
            {
                PropertyDescriptorCollection pdc = null;
                var coll = category.Props as XmlPropertiesCollection;
                if (coll != null)
                    pdc = coll.GetProperties();
                if (pdc != null)
                {
                    for (int i = 0; i < pdc.Count; i++)
                    {
                        XmlBaseProperty prop = pdc[i] as XmlBaseProperty;
                        if (prop != null)
                        {
                            if (prop.Name == desc)
                                return prop;
                        }
                    }
                }
            }

            foreach (Category category in this.aCategories)
            {
                PropertyDescriptorCollection pdc = null;
                var coll = category.Props as XmlPropertiesCollection;
                if (coll != null)
                    pdc = coll.GetProperties();
                if (pdc != null)
                {
                    for (int i = 0; i < pdc.Count; i++)
                    {
                        XmlBaseProperty prop = pdc[i] as XmlBaseProperty;
                        if (prop != null)
                        {
                            if (prop.DisplayName == desc)
                                return prop;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Quotes only text that holds a comma or a double quote, and doubles any inner quotes, so
        /// a"b becomes "a""b".
        /// </summary>
        protected string CSVQuote(string text)
        {
            if(text.IndexOf(',') >=0 || text.IndexOf('"')>=0)
            {
                text = text.Replace("\"","\"\"");
                text = "\"" + text + "\"";
            }
            return text;
        }

        /// <summary>
        /// Splits on every comma, then glues pieces back together while the running text holds an
        /// odd number of quotes, so commas inside quoted fields survive. For a,"b,c",d the piece "b
        /// has one quote, so ",c"" is appended to make "b,c" with two quotes, which is then
        /// unquoted to b,c.
        /// </summary>
        protected string[] CSVSplit(string line)
        {
            var parts = new List<string>();
            string[] splits = line.Split(',');

            var sb = new StringBuilder();
            foreach (string s in splits)
            {
                sb.Append(s);
                string cand = sb.ToString();
                int quotes = cand.Count((c)=>(c=='"'));
                if (quotes % 2 == 0)
                {
                    if (quotes >= 2)
                    {
                        // The outer quotes are removed only when the field both starts and ends
                        // with one; doubled quotes then collapse to a single quote.
                        if (cand.StartsWith("\"") && cand.EndsWith("\""))
                            cand = cand.Substring(1, cand.Length - 2);
                        cand = cand.Replace("\"\"", "\"");
                    }
                    parts.Add(cand);
                    sb.Clear();
                }
                else
                    sb.Append(',');
            }
            // An unbalanced quote leaves text in the buffer, ending with the comma added after the
            // last piece, and that text becomes the final field unchanged.
            if(sb.Length>0)
                parts.Add(sb.ToString());

            return parts.ToArray();
        }

        /// <summary>
        /// Reads the legacy layout: a "Parameters" line, then blocks made of a bracketed target
        /// line, a names line, a values line and one further line, each target line possibly
        /// preceded by a blank or non-bracket line. Optional "[Table:name:...]" sections come
        /// after. Any exception is traced and shown in a dialog instead of propagating.
        /// </summary>
        protected void ProcessLegacyImportData(string[] text)
        {
            try
            {
                // Joins the lines back together so that one StringReader can step through them,
                // with Peek returning -1 at the end.
                string input = text.Aggregate((s1, s2) => s1 + "\n" + s2);
                StringReader reader = new StringReader(input);

                string line = reader.ReadLine();
                string[] splits;
                splits = line.Split(',');

                if (splits[0] != "Parameters")
                {
                    MessageBox.Show("Wrong file!", "Import parameters Error",MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                line = reader.ReadLine();
                splits = line.Split(',');
                // A single blank line, or a line not starting with '[', may sit between the header
                // and the first target line.
                if (line.Length == 0 || !splits[0].StartsWith("["))
                    line = reader.ReadLine();

                // Drops the first and last characters, then splits on brackets and spaces, so
                // "[Comp 7]" yields component "Comp" and id "7".
                var target = line.Substring(1, line.Length - 2).Split('[', ' ', ']');
                string component = target[0];
                string id = target[1];
                bool match = false;

                if (id == iId.ToString())
                    match = true;

                if(!match && reader.Peek() != -1)
                {
                    do
                    {
                        // Skips the names and values lines of a block that doesn't match, plus the
                        // line after them, then reads the next target line the same way.
                        line = reader.ReadLine();
                        line = reader.ReadLine();
                        line = reader.ReadLine();

                        if(reader.Peek() != -1)
                        {
                            line = reader.ReadLine();
                            splits = line.Split(',');

                            if (line.Length == 0 || !splits[0].StartsWith("["))
                                line = reader.ReadLine();

                            target = line.Substring(1, line.Length - 2).Split('[', ' ', ']');
                            component = target.Length > 0 ? target[0] : string.Empty;
                            id = target.Length > 1 ? target[1] : string.Empty;

                            if(id == iId.ToString())
                            {
                                match = true;
                                break;
                            }
                        }
                    } while(reader.Peek() != -1);
                }

                if(!match)
                {
                    if (MessageBox.Show("The parameters defined in this file appear to have been " +
                        "generated for a different set of properties. Importing may result in " +
                        "muddled parameter values.\n\nProceed with import?", "Import Parameters From File",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                        return;

                    // With no match, rewinds and uses the first block, skipping the "Parameters"
                    // line and its header with the one blank or non-bracket line before it.
                    reader = new StringReader(input);
                    line = reader.ReadLine();
                    line = reader.ReadLine();
                    if (line.Length == 0 || !line.Split(',')[0].StartsWith("["))
                        line = reader.ReadLine();
                }

                // The reader now sits just after the chosen target line, so the next two lines
                // hold the parameter names and values; an empty names line ends the import.
                line = reader.ReadLine();
                string[] prop_ids;
                if (!String.IsNullOrEmpty(line))
                    prop_ids = line.Split(',');
                else return;

                line = reader.ReadLine();
                if (line != string.Empty)
                {
                    string[] prop_values = line.Split(',');

                    // When the name and value counts differ, an error dialog is shown and no value
                    // is applied.
                    if (prop_ids.Length == prop_values.Length)
                    {
                        for (int i = 0; i < prop_ids.Length; i++)
                        {
                            string val = prop_values[i];
                            // A ';' after the first character marks a list value, which is turned
                            // back into commas before setting, so "1;2;3" becomes "1,2,3".
                            if (val.IndexOf(';')>0)
                                setParameterValue(prop_ids[i], val.Replace(';', ','));
                            else
                                setParameterValue(prop_ids[i], val);
                        }
                    }
                    else
                    {
                        MessageBox.Show(String.Format(
                            "'{0} ({1})': \n\nCannot apply the imported values to this component. The number of parameter names does not match the number of the parameter values in the file.",
                            component, id), "Import Parameters Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // Scans the remaining lines for "[Table:name:...]" markers; for each table
                // property found, one following line is read into each of its existing rows.
                if(reader.Peek() != -1)
                {
                    do
                    {
                        line = reader.ReadLine();

                        if (line != string.Empty)
                        {
                            line = line.Substring(1, line.Length - 2);
                            splits = line.Split(':');
                            if (splits[0] == "Table")
                            {
                                string propName = splits[1];
                                string propValue = splits[2];

                                if (propValue.IndexOf("-") > 0)
                                {
                                    splits = propValue.Split('-');
                                    propValue = splits[0];
                                }

                                XmlTableProperty prop=FindParameter(propName) as XmlTableProperty;

                                if (prop != null)
                                {
                                    XmlNodeList nl = prop.XmlProperty.SelectNodes("row");

                                    for (int i = 0; i < nl.Count; i++)
                                    {
                                        // RemoveAll drops the row's children and attributes before
                                        // the raw line becomes its text, and the number of rows
                                        // comes from the property, not from the file.
                                        nl[i].RemoveAll();
                                        nl[i].InnerText = reader.ReadLine();
                                    }
                                }

                            }
                        }
                    } while (reader.Peek() != -1);
                }
            }
            catch (Exception ex)
            {
                // The full exception, with its stack, goes to the trace output, while the dialog
                // shows only the message.
                System.Diagnostics.Trace.WriteLine(ex.ToString());

                MessageBox.Show(ex.Message, 
                    "Import Parameters Error",
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
            }
}

        /// <summary>
        /// Applies the current CSV layout. An empty first header field means the first column is
        /// the id: every line is searched for one whose first field equals iId, and that column is
        /// skipped when values are applied. With no match or no id column, it returns false unless
        /// force is set; with force it uses the second line.
        /// </summary>
        protected bool ProcessImportData(string[] text, bool force)
        {
            // Fewer than two lines throw, because a header and at least one value line are needed.
            if (text == null || text.Count() <= 1)
                throw new Exception("Invalid Property File");

            int min, max;
            string[] prop_ids, prop_values;
            prop_ids = CSVSplit(text[0]);
            if (prop_ids.Count() <= 0)
                    throw new Exception("Invalid Property File");

            bool has_id = false;
            if (String.IsNullOrEmpty(prop_ids[0]))
                has_id = true;

            prop_values = null;
            if (has_id)
            {
                max = text.Count();
                for (int i = 0; i < max; i++ )
                {
                    string[] values = CSVSplit(text[i]);
                    // The header line is searched as well, but its empty first field can never
                    // equal the id's text.
                    if (values[0] == Convert.ToString(iId))
                    {
                        prop_values = values;
                        break;
                    }
                }
            }

            if (prop_values == null && !force)
                return false;

            if (prop_values == null)
                prop_values = CSVSplit(text[1]);

            // Columns beyond the shorter of the two rows are ignored, so a short value row leaves
            // the later properties unchanged.
            min = Math.Min(prop_ids.Count(), prop_values.Count());
            for (int i = 0; i < min; i++)
            {
                if ((!has_id) || (i != 0))
                {
                    // Only XmlParamBaseProperty items with CanExport are written; labels that
                    // match nothing are skipped without notice.
                    var prop = FindParameter(prop_ids[i].Trim()) as XmlParamBaseProperty;
                    if ((prop!=null) && prop.CanExport)
                    {
                        if (prop is XmlTableProperty)
                        {
                            XmlTableProperty table = prop as XmlTableProperty;
                            // Each ';' piece is a row and each ':' item a number. Items that fail
                            // double.TryParse become 0, and the numbers are rejoined with commas
                            // in the current culture, so "1:x;2:3" gives rows "1,0" and "2,3".
                            // Rows beyond the shorter side are left alone, including the empty
                            // piece after a trailing ';'.
                            string[] rows = prop_values[i].Split(';');

                            XmlNodeList nl = table.XmlProperty.SelectNodes("row");
                            int rowCount = Math.Min(nl.Count, rows.Count());
                            for (int j = 0; j < rowCount; j++)
                            {
                                XmlElement el = nl[j] as XmlElement;
                                string value = rows[j].Split(':')
                                    .Select(
                                    (s) =>
                                    {
                                        double d = 0;
                                        if (!double.TryParse(s, out d))
                                            d = 0;
                                        return Convert.ToString(d);
                                    })
                                    .Aggregate((s1, s2) => s1 + "," + s2);

                                el.RemoveAll();
                                // The row's content is replaced by a single CDATA section holding
                                // the rebuilt list.
                                el.AppendChild(el.OwnerDocument.CreateCDataSection(value));
                            }
                        }
                        else
                        {
                            setValue(prop, prop_values[i].Trim());
                        }
                    }
                    
                }

            }
            return true;
        }

        /// <summary>
        /// Used by the legacy path: it matches by Name only, across the GetProperties of every
        /// category, and sets only the first match; when nothing matches it does nothing.
        /// </summary>
        protected void setParameterValue(string name, string value)
        {
            foreach(Category category in this.aCategories)
            {
                foreach (object obj in category.Props.GetProperties())
                {
                    XmlParamBaseProperty prop = obj as XmlParamBaseProperty;
                    if (prop != null)
                    {
                        if (prop.Name == name)
                        {
                            setValue(prop, value);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the text with the property's own parse method and stores the result through
        /// SetValue with a null component. Parse or set errors are shown in a dialog, and the
        /// import then goes on with the next value.
        /// </summary>
        protected void setValue(XmlBaseProperty property, string value)
        {

            try
            {
                property.SetValue(null,property.parse(value));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
