/*
 * Exercises the helper libraries one at a time: building, reading, editing and merging XML
 * parameter lists, searching and sorting schematic elements, a sortable binding list, text
 * validators, colour parsing and an XML-driven menu. Each fact builds its own input inline, so the
 * facts share no state and can run in any order.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using PropertyDescriptors;
using XDocUtility;
using XmlProperty;
using XmlTable;
using Xunit;

public class HelperTests
{
    [Fact]
    public void ParamListIsBuiltFromFormAndReadBack()
    {
        // The form holds one parameter of each kind the list reads differently: a Real with a
        // unit, an Integer, a Table with two columns and two rows, and a Text.
        var form = XElement.Parse("<form><category><parameter name='V' type='Real' unit='kV'><value>5</value></parameter>" +
                                  "<parameter name='N' type='Integer'><value>2</value></parameter>" +
                                  "<parameter name='TB' type='Table'><column name='x'/><column name='y'/><row>1, 2</row><row>3, 4</row></parameter>" +
                                  "<parameter name='T' type='Text'><value>abc</value></parameter></category></form>");
        // The reads below set out how the list is expected to look: a unit follows the value after
        // a space, and a table's value becomes its size while its rows stay as child elements.
        XElement list = XUtility.CreateParamList(form, "P");
        Assert.Equal("5 kV", XUtility.GetParamValue(list, "V"));
        // StartsWith rather than Equal, so only the leading 2 is checked and the integer's
        // formatting is left open.
        Assert.StartsWith("2", XUtility.GetParamValue(list, "N"));
        // Two rows of two columns give dim (2,2), rows first.
        Assert.Equal("dim (2,2)", XUtility.GetParamValue(list, "TB"));
        Assert.Equal(new[] { "1, 2", "3, 4" }, XUtility.SelectParam(list, "TB").Elements("row").Select(r => r.Value));
        // SetParamValue reports by its result whether the name was found: true for T, false for a
        // name the list lacks.
        Assert.True(XUtility.SetParamValue(list, "T", "xyz"));
        Assert.False(XUtility.SetParamValue(list, "missing", "1"));
        // The new text is read back from the value attribute of the matching param element.
        Assert.Equal("xyz", (string)XUtility.SelectParam(list, "T").Attribute("value"));
        // Assert.Same checks that the lookup returns the list element itself from inside its
        // parent.
        Assert.Same(list, XUtility.SelectParamList(new XElement("root", list), "P"));
    }

    [Fact]
    public void MergeAddsOnlyTheParamsTheTargetLacks()
    {
        // Both lists hold a param named a with different values, so the merge meets a duplicate
        // name.
        var target = XUtility.CreateParamList("t", XUtility.CreateParam("a", "1"));
        var source = XUtility.CreateParamList("s", XUtility.CreateParam("a", "2"), XUtility.CreateParam("b", "3"));
        XUtility.MergeParamLists(target, source);
        // Only b is added, and it comes after the target's own a.
        Assert.Equal(new[] { "a", "b" }, target.Elements("param").Select(p => (string)p.Attribute("name")));
        // On a duplicate name the target keeps its own value, 1, not the source's 2.
        Assert.Equal("1", XUtility.GetParamValue(target, "a"));
    }

    [Fact]
    public void SearchFindsComponentsAndSortOrdersThem()
    {
        // Users b and a share the defn master:pgb and hold a param whose value contains volt in
        // differing case; user c has neither; of the two frames only the GraphFrame holds volt.
        var doc = XElement.Parse("<schematic><User name='b' defn='master:pgb'><param name='x' value='Volt'/></User>" +
                                 "<User name='a' defn='master:pgb'><param name='y' value='volts'/></User><User name='c'/>" +
                                 "<Frame name='p' classid='PlotFrame'/><Frame name='g' classid='GraphFrame'><param value='volt'/></Frame></schematic>");
        // The two trailing flags are false here; with both true, the COMPONENT search below finds
        // only one element for Volt.
        var found = XUtility.LinqSearch(doc, "volt", XUtility.SearchType.OUTPUTCHANNEL, false, false);
        // Sorting by name ascending turns the document order b, a into a, b.
        Assert.Equal(new[] { "a", "b" }, XUtility.LinqSort(found, "name", true).Select(e => (string)e.Attribute("name")));
        Assert.Single(XUtility.LinqSearch(doc, "Volt", XUtility.SearchType.COMPONENT, true, true));
        // The PlotFrame has no param, so the graph search returns only g.
        Assert.Equal("g", (string)Assert.Single(XUtility.LinqSearch(doc, "volt", XUtility.SearchType.GRAPH_CURVE_PLOT, false, false)).Attribute("name"));
    }

    /// <summary>
    /// A plain row type whose public properties TypeDescriptor exposes for sorting; Size repeats 1
    /// and 2 so that ties can be checked.
    /// </summary>
    public class Row
    {
        public string Name { get; set; }
        public int Size { get; set; }
    }

    [Fact]
    public void BindingListSortsFindsAndRestoresOrder()
    {
        var list = new TableBindingList<Row>();
        foreach (var (name, size) in new[] { ("a", 1), ("b", 2), ("c", 3), ("d", 1), ("e", 2) })
            list.Add(new Row { Name = name, Size = size });
        var properties = TypeDescriptor.GetProperties(typeof(Row));
        ((IBindingList)list).ApplySort(properties["Size"], ListSortDirection.Ascending);
        // Sizes 1, 1, 2, 2, 3 give a, d, b, e, c: tied items keep the order they were added in.
        Assert.Equal("adbec", string.Concat(list.Select(r => r.Name)));
        ((IBindingList)list).ApplySort(properties["Name"], ListSortDirection.Descending);
        Assert.Equal("edcba", string.Concat(list.Select(r => r.Name)));
        // Find takes the property name in lower case and returns the position in the sorted view:
        // in e, d, c, b, a the item a is at index 4.
        Assert.Equal(4, list.Find("name", "a"));
        // RemoveSort brings back the order of addition, a to e.
        list.RemoveSort();
        Assert.Equal("abcde", string.Concat(list.Select(r => r.Name)));
        // Items with repeated values go back to their own places.
        ((IBindingList)list).ApplySort(properties["Size"], ListSortDirection.Ascending);
        list.RemoveSort();
        Assert.Equal("abcde", string.Concat(list.Select(r => r.Name)));
        // Once the sort is removed, a new item stays where it is added.
        list.AddNew().Size = 0;
        list.EndNew(list.Count - 1);
        Assert.Equal(0, list.Last().Size);
        // An item without a value is passed over.
        list[0].Name = null;
        // In the restored order b sits at index 1, right after the item whose name was cleared.
        Assert.Equal(1, list.Find("name", "b"));
    }

    [Fact]
    public void ValidatorsAcceptTheirForms()
    {
        // Each check takes null first and a field name; the integer, real and logical checks also
        // take Literal or Variable last.
        var v = new RegexValidator();
        Assert.True(v.isValidInteger(null, "-12", "n", "Literal"));
        // A $(...) reference is accepted in place of a literal integer.
        Assert.True(v.isValidInteger(null, "$(Count)", "n", "Literal"));
        // A real may carry a unit in square brackets after a space, and exponent form is accepted
        // too.
        Assert.True(v.isValidReal(null, "2.5 [mm]", "r", "Literal"));
        Assert.True(v.isValidReal(null, "1e-3", "r", "Literal"));
        // With Variable as the last argument, a plain name passes as a real.
        Assert.True(v.isValidReal(null, "gain", "r", "Variable"));
        // Logicals are accepted in their dotted form.
        Assert.True(v.isValidLogical(null, ".true.", "l", "Literal"));
        Assert.True(v.isValidText(null, "kV/m", "unit"));
        // Text is refused when it holds an angle bracket, and the unit field also refuses a space.
        Assert.False(v.isValidText(null, "a<b", "desc"));
        Assert.False(v.isValidText(null, "k V", "unit"));
    }

    [Fact]
    public void ColourTextsConvert()
    {
        // The text -1 is expected to give Transparent.
        Assert.Equal(Color.Transparent, ColorParser.convertToColor("-1"));
        // Colours built with FromArgb are compared through ToArgb, since Color equality also
        // compares the name, which a parsed colour need not share.
        Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ColorParser.convertToColor("#ff0000").ToArgb());
        Assert.Equal(Color.Red, ColorParser.convertToColor("Red"));
        // A plain decimal number is expected to give pure blue.
        Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), ColorParser.convertToColor("16711680").ToArgb());
        // Text matching no accepted form yields Color.Empty rather than throwing.
        Assert.Equal(Color.Empty, ColorParser.convertToColor("1,2"));
    }

    [Fact]
    public void XmlMenuRaisesTheClickedButton()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<menu name='m'><Button name='a' desc='First'/><Button name='b' desc='Second'/></menu>");
        // One menu item is made per Button element, in document order, with its desc as the item
        // text.
        var menu = XmlMenu.XmlMenu.createMenu(doc.DocumentElement);
        XmlElement clicked = null;
        // The event hands back the XmlElement of the clicked button, so its name can be read.
        menu.OnClicked += (s, e) => clicked = e.Xml;
        Assert.Equal(new[] { "First", "Second" }, menu.Menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
        // PerformClick on the second item raises OnClicked without the menu ever being shown.
        menu.Menu.Items[1].PerformClick();
        Assert.Equal("b", clicked.GetAttribute("name"));
    }
}
