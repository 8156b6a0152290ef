/*
 * Feeds a help view with the state of a PropertyEditorControl, both as JSON objects and as a query
 * string. GetData walks every category and its XmlBaseProperty items to build a full form
 * description, plus two maps of each property's converted value and text. UpdateSelection and
 * UpdateValue build smaller partial objects and push them to subscribers through the Update event.
 * getProperty sets the shape of each property, adding its XML attributes and its choice list.
 * Every walk skips items that are not XmlBaseProperty.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using PropertyDescriptors.XmlDialog;

namespace XmlProperty
{
    internal class PropertyHelpDataSource : IHelpDataSource
    {
        /// <summary>
        /// Every call reads the categories, focus and help settings from this control, and nothing
        /// is cached, so each result reflects the control's current state.
        /// </summary>
        private PropertyEditorControl oControl;
        public event EventHandler<HelpDataUpdateEventArgs> Update;

        public PropertyHelpDataSource(PropertyEditorControl ctrl)
        {
            oControl = ctrl;
        }

        /// <summary>
        /// Returns a full snapshot under four keys: dynhelp holds the focused category name and
        /// parameter, form holds the form name with a property list per category, values maps names
        /// to converted values, and text maps names to display text.
        /// </summary>
        public JsonObject GetData()
        {
            JsonObject jsonReal = new JsonObject();
            JsonObject jsonText = new JsonObject();

            JsonArray jsonCategories = new JsonArray();
            foreach (var category in oControl.Categories)
            {
                JsonArray jsonProps = new JsonArray();

                for(int i = 0, max = category.Props.Count; i < max; i++)
                {
                    var xp = category.Props[i] as XmlBaseProperty;
                    if (xp == null) continue;

                    // Both maps are keyed by PropertyName, so properties that share a name in
                    // different categories each call AddProperty on the same key.
                    jsonReal.AddProperty(xp.PropertyName, xp.ConvertedValue);
                    jsonText.AddProperty(xp.PropertyName, xp.PropertyValue);
                    jsonProps.Add(getProperty(xp));
                }

                jsonCategories.Add(new JsonObject(
                    new JsonProperty("name", category.Name),
                    new JsonProperty("cond", category.Props.Condition),
                    new JsonProperty("props", jsonProps)));
            }

            // FocusedCategory is used as an index; when it is out of range, ElementAtOrDefault
            // gives null and the category name falls back to an empty string.
            var cat = oControl.Categories.ElementAtOrDefault(oControl.FocusedCategory);

            return new JsonObject(
                new JsonProperty("dynhelp", new JsonObject(
                    new JsonProperty("selectedCategory", cat?.Name ?? String.Empty),
                    new JsonProperty("selectedParameter", oControl.FocusedParameter))),
                new JsonProperty("form", new JsonObject(
                    new JsonProperty("name", oControl.FormName),
                    new JsonProperty("categories", jsonCategories))),
                new JsonProperty("values", jsonReal),
                new JsonProperty("text", jsonText));
        }

        /// <summary>
        /// Builds, for example, "category=0&amp;paramName=Width&amp;Width=3.0&amp;Enabled=true":
        /// the focused category index and parameter come first, then one pair per property in
        /// category order, with names written as they are.
        /// </summary>
        public string GetQueryString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("category={0}&paramName={1}", oControl.FocusedCategory, oControl.FocusedParameter);

            foreach (var category in oControl.Categories)
            {
                for (int i = 0, max = category.Props.Count; i < max; i++)
                {
                    var xp = category.Props[i] as XmlBaseProperty;
                    if (xp == null) continue;
                    sb.AppendFormat("&{0}=", xp.PropertyName);
                    // Only the value goes through QueryString formatting; a null converted value
                    // leaves the key with an empty value.
                    QueryString.AppendValue(xp.ConvertedValue, sb);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads SelectedCategory rather than the FocusedCategory index that GetData uses, and
        /// sends only the dynhelp part; nothing is raised when Update has no subscribers.
        /// </summary>
        public void UpdateSelection()
        {
            var cat = oControl.SelectedCategory;

            JsonObject json = new JsonObject(
                new JsonProperty("dynhelp", new JsonObject(
                    new JsonProperty("selectedCategory", cat?.Name ?? String.Empty),
                    new JsonProperty("selectedParameter", oControl.FocusedParameter))));

            if (Update != null)
                Update(this, new HelpDataUpdateEventArgs(json));
        }

        /// <summary>
        /// Builds a partial update after the property called name changes. It carries that
        /// property's own value and text, plus the refreshed enabled, visible or choice states of
        /// every property whose condition, visibility or choice conditions mention name.
        /// </summary>
        public void UpdateValue(string name)
        {
            JsonObject jsonReal = new JsonObject();
            JsonObject jsonText = new JsonObject();

            JsonArray jsonCategories = new JsonArray();
            foreach (var category in oControl.Categories)
            {
                JsonArray jsonProps = new JsonArray();

                for (int i = 0, max = category.Props.Count; i < max; i++)
                {
                    var xp = category.Props[i] as XmlBaseProperty;
                    if (xp == null) continue;

                    // Only the changed property adds entries to the values and text maps.
                    if (xp.PropertyName == name)
                    {
                        jsonReal.AddProperty(xp.PropertyName, xp.ConvertedValue);
                        jsonText.AddProperty(xp.PropertyName, xp.PropertyValue);
                    }

                    bool hasConds = false;
                    JsonObject jsonProp = new JsonObject(
                        new JsonProperty("name", xp.PropertyName));

                    // Contains is a plain substring test, so a name "A" also matches a condition
                    // that mentions "AB".
                    if (!String.IsNullOrWhiteSpace(xp.Condition) && xp.Condition.Contains(name))
                    {
                        jsonProp.AddProperty("enabled", (object)xp.Enabled);
                        hasConds = true;
                    }

                    if (!String.IsNullOrWhiteSpace(xp.Visibility) && xp.Visibility.Contains(name))
                    {
                        jsonProp.AddProperty("visible", (object)xp.Visible);
                        hasConds = true;
                    }

                    var xce = xp as XmlBaseChoiceProperty;
                    if (xce != null)
                    {
                        JsonArray jsonCE = new JsonArray();
                        foreach (var choice in xce.Choices)
                        {
                            // A choice is listed only when its condition mentions name; it reports
                            // enabled as true when ActiveChoices is null or contains that choice.
                            if (!String.IsNullOrWhiteSpace(choice.Cond) && choice.Cond.Contains(name))
                            {
                                jsonCE.Add(new JsonObject(
                                    new JsonProperty("value", choice.Value),
                                    new JsonProperty("enabled", (object)(xce.ActiveChoices == null || xce.ActiveChoices.Contains(choice)))));
                            }
                        }
                        if (jsonCE.Count > 0)
                        {
                            jsonProp.AddProperty("choices", jsonCE);
                            hasConds = true;
                        }
                    }


                    // A property is listed only if at least one of the three checks added state,
                    // and a category only if it lists a property, so the rest of the form is left
                    // out.
                    if (hasConds)
                        jsonProps.Add(jsonProp);
                    
                }

                if (jsonProps.Count > 0)
                    jsonCategories.Add(new JsonObject(
                        new JsonProperty("name", category.Name),
                        new JsonProperty("props", jsonProps)));
            }

            JsonObject json = new JsonObject();
            // The form key is left out when no dependent property was found, but values and text
            // are always sent, even empty when no property carries that name.
            if(jsonCategories.Count > 0)
                json.AddProperty("form", new JsonObject(new JsonProperty("categories", jsonCategories)));

            json.AddProperty("values", jsonReal);
            json.AddProperty("text", jsonText);

            if (Update != null)
                Update(this, new HelpDataUpdateEventArgs(json));
        }

        /// <summary>
        /// Returns null for null input; otherwise the object holds the property's names and group,
        /// its raw condition and visibility expressions, and their current results.
        /// </summary>
        protected JsonObject getProperty(XmlBaseProperty prop)
        {
            if (prop == null) return null;
            JsonObject jsonProp = new JsonObject(
                new JsonProperty("name", prop.PropertyName),
                new JsonProperty("display", prop.DisplayName),
                new JsonProperty("group", prop.Category),
                new JsonProperty("cond", prop.Condition),
                new JsonProperty("vis", prop.Visibility),
                new JsonProperty("enabled", (object)prop.Enabled),
                new JsonProperty("visible", (object)prop.Visible));

            // After the fixed keys come the attributes of the property's XML element and, for
            // choice properties only, the choice list.
            addXmlProperties(jsonProp, prop.XmlParameter);
            JsonArray jsonChoices = getChoices(prop as XmlBaseChoiceProperty);
            if (jsonChoices != null)
                jsonProp.AddProperty("choices", jsonChoices);

            return jsonProp;
        }

        /// <summary>
        /// type is always written, and XmlElement.GetAttribute gives an empty string when the
        /// attribute is absent; min and max are written only as a pair, so a lone min or max is
        /// dropped.
        /// </summary>
        protected void addXmlProperties(JsonObject json, XmlElement xml)
        {
            // type
            json.AddProperty("type", xml.GetAttribute("type"));
            // optional min & max
            if (xml.HasAttribute("min") && xml.HasAttribute("max"))
            {
                json.AddProperty("min", xml.GetAttribute("min"));
                json.AddProperty("max", xml.GetAttribute("max"));
            }
            // optional unit string
            if (xml.HasAttribute("unit"))
            {
                json.AddProperty("unit", xml.GetAttribute("unit"));
            }
            // Content-Type
            if (xml.HasAttribute("content_type"))
            {
                json.AddProperty("content_type", xml.GetAttribute("content_type"));
            }

            if (xml.HasAttribute("intent"))
            {
                json.AddProperty("intent", xml.GetAttribute("intent"));
            }
        }

        /// <summary>
        /// Non-choice properties give null here, which tells getProperty to add no choices key.
        /// </summary>
        protected JsonArray getChoices(XmlBaseChoiceProperty prop)
        {
            if (prop == null)
                return null;

            JsonArray jsonChoices = new JsonArray();

            foreach (var choice in prop.Choices)
            {
                // A choice with no condition is always enabled, and a conditional one is enabled
                // when ActiveChoices is null or contains it. The test is IsNullOrEmpty, unlike the
                // whitespace test in UpdateValue, so a whitespace-only condition still goes
                // through the ActiveChoices check.
                bool ena = true;
                if (!String.IsNullOrEmpty(choice.Cond))
                    ena = (prop.ActiveChoices == null) || prop.ActiveChoices.Contains(choice);
                jsonChoices.Add(new JsonObject(
                    new JsonProperty("value", choice.Value),
                    new JsonProperty("desc", choice.Description),
                    new JsonProperty("cond", choice.Cond),
                    new JsonProperty("enabled", ena)));
            }

            return jsonChoices;
        }

        /// <summary>
        /// These help location settings are passed straight through from the control.
        /// </summary>
        public string Path { get { return oControl.HelpPath; } }
        public string Namespace { get { return oControl.HelpNamespace; } }
        public string PageName { get { return oControl.HelpPageName; } }
        public string Language { get { return oControl.HelpLanguage; } }
    }
}
