/*
 * Exercises the XmlProperty editor the way a host and a user would. The nested Editor class parses
 * a form description and its paramlist into one document. It shows a PropertyEditorControl in a
 * real form and records every node reported through ObjectUpdate. The tests change values through
 * descriptors, grid entries, the context menu and tool-strip buttons, then read back what landed
 * in the paramlist. Other tests cover the table editor, CSV import and export, help JSON, custom
 * menus, host commands, Tab navigation and pickers. The statically imported Answer and AnswerBoxes
 * helpers reply to the file dialogs and message boxes these actions open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Microsoft.VisualC.MFC;
using XmlProperty;
using Xunit;
using static UserActions;

public class EditorTests
{
    /// <summary>
    /// Extra shows while On holds (vis) and is editable while N &lt; 5 (cond). Mode offers choice 2
    /// only when N &gt; 5 and choice 3 never. L's unit m appears in its stored value.
    /// </summary>
    const string Form = @"<form name='Demo'>
  <category name='General'>
    <!-- counts and switches -->
    <parameter name='N' type='Integer' desc='Count' min='0' max='10'><value>3</value></parameter>
    <parameter name='On' type='Boolean' desc='On'><value>true</value><choice>1 = Yes</choice><choice>0 = No</choice></parameter>
    <parameter name='Extra' type='Text' desc='Extra'><value>a b</value><vis>On</vis><cond>N &lt; 5</cond></parameter>
    <parameter name='Mode' type='Choice' desc='Mode'><value>1</value><choice>1 = One</choice><choice cond='N &gt; 5'>2 = Two</choice><choice cond='false'>3 = Never</choice></parameter>
  </category>
  <category name='Size'>
    <parameter name='L' type='Real' desc='Length' unit='m'><value>2.5</value></parameter>
    <parameter name='TB' type='Table' desc='Table'><column name='x'/><column name='y'/><row>1, 2</row><row>3, 4</row></parameter>
  </category>
</form>";

    /// <summary>The editor in a shown form, as a host shows it, with its data paramlist.</summary>
    class Editor : IDisposable
    {
        public readonly Form Host = new Form();
        public readonly PropertyEditorControl Control = new PropertyEditorControl();
        public readonly XmlElement Paramlist;
        /// <summary>
        /// Nodes in the order ObjectUpdate reported them, so tests can check which parameters
        /// announced a change.
        /// </summary>
        public readonly List<XmlNode> Updates = new List<XmlNode>();
        public bool Loaded;

        public Editor(string form = Form, string paramlist = null)
        {
            var doc = new XmlDocument();
            // Form and paramlist become siblings under one root, so //paramlist finds the one
            // given here. Every form constant starts with its form element, which makes it
            // FirstChild.
            doc.LoadXml("<root>" + form + paramlist + "</root>");
            var formElement = (XmlElement)doc.DocumentElement.FirstChild;
            Host.Controls.Add(Control);
            // Without a paramlist in the text, the control builds one from the form.
            Paramlist = (XmlElement)doc.SelectSingleNode("//paramlist") ?? Control.createParamlist(formElement);
            Control.ObjectUpdate += (s, e) => Updates.Add(e.Node);
            Control.Load += (s, e) => Loaded = true;
            Control.showProperties(formElement, Paramlist);
            Host.Show();
            // DoEvents lets the shown form process its queued messages before the test touches the
            // grid.
            Application.DoEvents();
        }

        /// <summary>
        /// A name with no param element throws, because SelectSingleNode then returns null and the
        /// cast keeps it null.
        /// </summary>
        public string Value(string name) => ((XmlElement)Paramlist.SelectSingleNode($"param[@name='{name}']")).GetAttribute("value");

        /// <summary>
        /// Takes the first category whose Props knows the name; First throws if none does.
        /// </summary>
        public PropertyDescriptor Prop(string name) =>
            Control.Categories.Select(c => c.Props[name]).First(p => p != null);

        /// <summary>
        /// Rows are found by label, which is the desc where one exists ("Count" for N). A hidden
        /// row gives null.
        /// </summary>
        public GridItem Row(string label) =>
            Control.propertyGrid.getGridItems().Cast<GridItem>().FirstOrDefault(g => g.Label == label);

        /// <summary>Commits a row's value as Mono's grid commits a list pick or a typed text: through its grid entry.</summary>
        public void Commit(string label, string text)
        {
            var entry = Row(label);
            // The non-public SetValue is found by its exact signature, an object and a by-ref
            // string. The text goes in as typed, so a list pick such as "Two" arrives as the
            // display name.
            entry.GetType().GetMethod("SetValue", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                new[] { typeof(object), typeof(string).MakeByRefType() }, null).Invoke(entry, new object[] { text, null });
        }

        /// <summary>Opens the row's editor as the grid's "..." button does, while a timer answers its file dialog.</summary>
        public void Browse(string label, string fileName)
        {
            var entry = Row(label);
            // Answer is set up before EditValue is invoked, since the editor's Open dialog is
            // modal and the call returns only after the dialog is answered.
            using (Answer(fileName, "Open"))
                entry.GetType().GetMethod("EditValue", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Invoke(entry, new object[] { Control.propertyGrid.getGridControl() });
        }

        /// <summary>The menu that a right-click on the grid's rows opens.</summary>
        public ContextMenuStrip Menu => Control.propertyGrid.getGridControl().ContextMenuStrip;

        /// <summary>The editor's button, as it stands in the grid's tool strip.</summary>
        public ToolStripItem Button(string name) =>
            Control.propertyGrid.ToolStrip.Items.Cast<ToolStripItem>().Single(i => i.Name == name && i.Available);

        /// <summary>Resets the row to its default through the grid's context menu.</summary>
        public void Reset(string label)
        {
            // The row is selected first, so the menu acts on it. With no custom menu, item 0 is
            // "Reset to Default".
            Row(label).Select();
            Menu.Items[0].PerformClick();
            Application.DoEvents();
        }

        public void Dispose() => Host.Dispose();
    }

    [Fact]
    public void ShowPropertiesWritesEditsIntoTheDataAndReportsThem()
    {
        using (var ed = new Editor())
        {
            Assert.Equal(new[] { "General", "Size" }, ed.Control.Categories.Select(c => c.Name));
            Assert.Equal("2.5 [m]", ed.Value("L"));
            // Writing "7" updates the value attribute of N's param directly.
            ed.Row("Count").PropertyDescriptor.SetValue(ed.Control.getSelectedObject(), "7");
            Assert.Equal("7", ed.Value("N"));
            // The reset writes back the form's value element, 3.
            ed.Reset("Count");
            Assert.Equal("3", ed.Value("N"));
            // Of the set and the reset, exactly one ObjectUpdate is recorded, and it names N.
            Assert.Equal("N", ((XmlElement)Assert.Single(ed.Updates)).GetAttribute("name"));
            Assert.True(ed.Loaded);

            // Shown again with another paramlist, the edits go to that one.
            var second = (XmlElement)ed.Paramlist.CloneNode(true);
            // Showing the same form with a cloned paramlist sends later writes to the clone, so
            // the original still holds 3.
            ed.Control.showProperties(ed.Control.xmlDocumentElement(), second);
            // The component argument is null, so descriptors write without a selected object.
            ed.Prop("N").SetValue(null, "5");
            Assert.Equal("5", second.SelectSingleNode("param[@name='N']/@value").Value);
            Assert.Equal("3", ed.Value("N"));
        }
    }

    [Fact]
    public void ConditionsAreEvaluatedAfterEachChange()
    {
        using (var ed = new Editor())
        {
            var mode = (PropertyDescriptors.XmlDialog.XmlBaseChoiceProperty)ed.Prop("Mode");
            // With N at 3, Extra's cond holds. Of Mode's choices only 1 is active, since N > 5
            // fails and the third's cond is false.
            Assert.False(ed.Prop("Extra").IsReadOnly);
            Assert.Equal(new[] { "1" }, mode.ActiveChoices.Select(c => c.Value));

            ed.Prop("N").SetValue(null, "7");
            // Once N is 7, Extra's N < 5 fails and it turns read-only, while Two's N > 5 holds and
            // choice 2 joins.
            ed.Reset("On");
            Assert.True(ed.Prop("Extra").IsReadOnly);
            Assert.Equal(new[] { "1", "2" }, mode.ActiveChoices.Select(c => c.Value));

            ed.Prop("On").SetValue(null, "No");
            ed.Reset("Count");
            // With On at No, Extra's vis fails and the grid has no Extra row at all.
            Assert.Null(ed.Row("Extra"));
        }
    }

    /// <summary>
    /// Holds one parameter of each handled type. TypesData stores each value in the form its type
    /// writes. R carries its unit in brackets. DP and DS keep coordinates in the attributes their
    /// attributes list names. AT and AC live as attributes on the paramlist itself.
    /// </summary>
    const string TypesForm = @"<form name='Types'><category name='All'>
  <parameter name='T' type='Text'><value>abc</value></parameter>
  <parameter name='I' type='Integer' min='0' max='10'><value>3</value></parameter>
  <parameter name='R' type='Real' unit='mm'><value>2.5</value></parameter>
  <parameter name='Z' type='Complex'><value>1, 2</value></parameter>
  <parameter name='L' type='Logical'><value>.TRUE.</value></parameter>
  <parameter name='P' type='Password'><value>pw</value></parameter>
  <parameter name='LT' type='LargeText'><value>long</value></parameter>
  <parameter name='CH' type='Choice'><value>1</value><choice>1 = One</choice><choice>2 = Two</choice></parameter>
  <parameter name='B' type='Boolean'><value>true</value><choice>1 = Yes</choice><choice>0 = No</choice></parameter>
  <parameter name='BT' type='Bit' index='0'><value>5</value><choice>1 = On</choice><choice>0 = Off</choice></parameter>
  <parameter name='F' type='Font'><value>Tahoma, 9pt</value></parameter>
  <parameter name='LS' type='LineStyle'><value>1</value></parameter>
  <parameter name='FS' type='FillStyle'><value>2</value></parameter>
  <parameter name='C' type='Color'><value>Red</value></parameter>
  <parameter name='CL' type='ColorList'><value>Red;Blue</value></parameter>
  <parameter name='FN' type='Filename'><value>a.txt</value></parameter>
  <parameter name='FD' type='Foldername'><value>/tmp</value></parameter>
  <parameter name='RP' type='RelativePath'><value>x/y</value></parameter>
  <parameter name='MF' type='MultiFile'><value>a.txt</value></parameter>
  <parameter name='DP' type='AttrDrawingPoint' attributes='x,y' minx='0' miny='0' maxx='100' maxy='100' snap='1'><value>0,0</value></parameter>
  <parameter name='DS' type='AttrDrawingSize' attributes='w,h' maxw='100' maxh='100'><value>0,0</value></parameter>
  <parameter name='AT' type='attrText' attribute='at'><value>v</value></parameter>
  <parameter name='AC' type='attrChoice' attribute='ac'><value>1</value><choice>1 = One</choice><choice>2 = Two</choice></parameter>
</category></form>";

    const string TypesData = @"<paramlist at='v' ac='1'><param name='T' value='abc'/><param name='I' value='3'/><param name='R' value='2.5 [mm]'/>
  <param name='Z' value='1, 2'/><param name='L' value='.TRUE.'/><param name='P' value='pw'/><param name='LT' value='long'/><param name='CH' value='1'/>
 <param name='B' value='true'/><param name='BT' value='5'/><param name='F' value='Tahoma, 9pt'/><param name='LS' value='1'/>
  <param name='FS' value='2'/><param name='C' value='Red'/><param name='CL' value='Red;Blue'/><param name='FN' value='a.txt'/><param name='FD' value='/tmp'/>
  <param name='RP' value='x/y'/><param name='MF' value='a.txt'/><param name='DP' x='0' y='0'/><param name='DS' w='0' h='0'/></paramlist>";

    /// <summary>
    /// Each case gives the parameter, the text as typed, an XPath relative to its param (or, with
    /// "../", to the paramlist) and the expected ending. Choices store their number ("Two" gives
    /// 2). BT clears bit 0 of 5 (binary 101) to get 4. Blue is stored as ARGB hex. MF keeps one
    /// item per file.
    /// </summary>
    [Theory]
    [InlineData("T", "xyz", "@value", "xyz")]
    [InlineData("I", "5", "@value", "5")]
    [InlineData("R", "3.5 [mm]", "@value", "3.5 [mm]")]
    [InlineData("Z", "1, -2 [mm]", "@value", "1, -2 [mm]")]
    [InlineData("L", ".FALSE.", "@value", ".FALSE.")]
    [InlineData("P", "secret", "@value", "secret")]
    [InlineData("LT", "more text", "@value", "more text")]
    [InlineData("CH", "Two", "@value", "2")]
    [InlineData("B", "No", "@value", "false")]
    [InlineData("BT", "Off", "@value", "4")]
    [InlineData("F", "Tahoma, 12pt", "@value", "12pt")]
    [InlineData("LS", "Dot", "@value", "2")]
    [InlineData("FS", "Cross", "@value", "4")]
    [InlineData("C", "Blue", "@value", "#ff0000ff")]
    [InlineData("CL", "Red;Green", "@value", "Red;Green")]
    [InlineData("FN", "b.txt", "@value", "b.txt")]
    [InlineData("FD", "/var", "@value", "/var")]
    [InlineData("RP", "x/z", "@value", "x/z")]
    [InlineData("MF", "a.txt,b.txt", "item[2]", "b.txt")]
    [InlineData("DP", "5, 6", "@y", "6")]
    [InlineData("DS", "7, 8", "@w", "7")]
    [InlineData("AT", "w", "../@at", "w")]
    [InlineData("AC", "Two", "../@ac", "2")]
    public void EachTypeWritesTheTextTypedInTheGrid(string name, string text, string read, string expected)
    {
        using (var ed = new Editor(TypesForm, TypesData))
        {
            var prop = ed.Prop(name);
            // The text passes through the descriptor's converter, as typed grid text would, and
            // SetValue receives the converted object.
            prop.SetValue(ed.Control.getSelectedObject(), prop.Converter.ConvertFromString(text));
            var stored = ed.Paramlist.SelectSingleNode(read.StartsWith("../") ? read.Substring(3) : $"param[@name='{name}']/{read}");
            // Only the ending is fixed, so F passes whatever font name precedes "12pt".
            Assert.EndsWith(expected, stored.InnerText);
        }
    }

    [Fact]
    public void ListPicksAndFileDialogsReachTheData()
    {
        const string form = @"<form name='P'><category name='A'>
  <parameter name='CH' type='Choice'><value>1</value><choice>1 = One</choice><choice>2 = Two</choice></parameter>
  <parameter name='RC' type='RealComboEx' unit='m'><value>1</value><choice>1 = Short</choice><choice>2 = Long</choice></parameter>
  <parameter name='FN' type='Filename'><value>a.txt</value></parameter>
  <parameter name='MF' type='MultiFile'><value>a.txt</value></parameter>
</category></form>";
        // The two empty files give the file dialogs existing files to pick.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        File.WriteAllText(Path.Combine(dir, "b.txt"), "");
        File.WriteAllText(Path.Combine(dir, "c.txt"), "");
        using (var ed = new Editor(form))
        {
            ed.Commit("CH", "Two");
            Assert.Equal("2", ed.Value("CH"));
            // A RealComboEx also stores the choice number, so "Long" becomes 2.
            ed.Commit("RC", "Long");
            Assert.Equal("2", ed.Value("RC"));

            ed.Browse("FN", Path.Combine(dir, "b.txt"));
            Assert.Equal(Path.Combine(dir, "b.txt"), ed.Value("FN"));
            // Several files are passed to the MultiFile dialog as quoted names separated by a
            // space. Each file becomes an item element.
            ed.Browse("MF", $"\"{Path.Combine(dir, "b.txt")}\" \"{Path.Combine(dir, "c.txt")}\"");
            Assert.Equal(new[] { "b.txt", "c.txt" }, ed.Paramlist.SelectNodes("param[@name='MF']/item").Cast<XmlNode>().Select(n => Path.GetFileName(n.InnerText)));
            Application.DoEvents();
            // Each of the four parameters reports exactly once, in the order it was changed.
            Assert.Equal(new[] { "CH", "RC", "FN", "MF" }, ed.Updates.Select(n => ((XmlElement)n).GetAttribute("name")));
        }
        Directory.Delete(dir, true);
    }

    [Fact]
    public void UpdatingChoiceIsReappliedWhenItsParameterChangesAndItsCondHolds()
    {
        const string form = @"<form name='U'><category name='A'>
  <parameter name='On' type='Boolean' value='true'><value>true</value><choice>1 = Yes</choice><choice>0 = No</choice></parameter>
  <parameter name='AU' type='attrChoiceUpdating' attribute='au' update='On'><value>1</value><choice>1 = One</choice><choice>2 = Two</choice><cond><![CDATA[On]]></cond></parameter>
</category></form>";
        using (var ed = new Editor(form, "<paramlist au='1'><param name='On' value='true'/></paramlist>"))
        {
            // au is made stale by hand, so a reapplied value shows as a change back to 1.
            ed.Paramlist.SetAttribute("au", "stale");
            ed.Prop("On").SetValue(null, "No");
            // With On at No, the cond fails, so au keeps the stale text.
            Assert.Equal("stale", ed.Paramlist.GetAttribute("au"));
            ed.Prop("On").SetValue(null, "Yes");
            // Setting On to Yes changes the update parameter and satisfies the cond, so au gets
            // the parameter's value 1 again.
            Assert.Equal("1", ed.Paramlist.GetAttribute("au"));
        }
    }

    [Fact]
    public void ResetsWriteTheDefaultAndShowIt()
    {
        const string form = @"<form name='R'><category name='A'>
  <parameter name='R' type='Real' unit='m'/>
  <parameter name='Z' type='Complex' unit='kV'/>
  <parameter name='LS' type='LineStyle'><value>1</value></parameter>
  <parameter name='AB' type='attrBoolean' attribute='ab'><value>true</value><choice>1 = Yes</choice><choice>0 = No</choice></parameter>
</category></form>";
        // R and Z have no value element and store empty values. ab='True' has a capital T.
        using (var ed = new Editor(form, "<paramlist ab='True'><param name='R' value=''/><param name='Z' value=''/><param name='LS' value='1'/></paramlist>"))
        {
            // Without a default or bounds, the reset value reads back as a number.
            ed.Reset("R");
            // The reset leaves a double, not text.
            Assert.IsType<double>(((PropertyDescriptors.XmlDialog.XmlBaseProperty)ed.Prop("R")).ConvertedValue);
            ed.Reset("Z");
            // A Complex reset gives a pair of doubles, real and imaginary.
            Assert.IsType<Tuple<double, double>>(((PropertyDescriptors.XmlDialog.XmlBaseProperty)ed.Prop("Z")).ConvertedValue);

            ed.Prop("LS").SetValue(null, ed.Prop("LS").Converter.ConvertFromString("Dot"));
            ed.Reset("LS");
            // The reset undoes Dot and returns to the default 1, shown as Dash.
            Assert.Equal("Dash", ed.Prop("LS").GetValue(null).ToString());
            // The stored 'True' reads as the first choice, "Yes".
            Assert.Equal("Yes", ed.Prop("AB").GetValue(null));
        }

        var doc = new XmlDocument();
        doc.LoadXml("<r><parameter name='PB' index='0'><value>true,5</value><choice>1 = Yes</choice><choice>0 = No</choice></parameter><param value='true,5'/>" +
                    "<parameter name='C'><value>9</value><choice>1 = Short</choice><choice>2 = Long</choice></parameter><param value='9'/></r>");
        var parameters = doc.SelectNodes("//parameter").Cast<XmlElement>().ToArray();
        var values = doc.SelectNodes("//param").Cast<XmlElement>().ToArray();
        // These descriptors are built directly over a parameter that has no type. The partial
        // Boolean holds "true,5" as both default and value.
        var partial = new PropertyDescriptors.XmlDialog.XmlPartialBooleanProperty(values[0], parameters[0], null);
        partial.SetValue(null, "No");
        partial.ResetValue(null);
        Assert.Equal("Yes", partial.GetValue(null));
        // A default that is no choice gives the first choice, its name shown and its value stored.
        var combo = new PropertyDescriptors.XmlDialog.XmlComboExProperty(values[1], parameters[1]);
        combo.Create();
        Assert.Equal("Short", combo.GetValue(null));
        Assert.Equal("1", combo.PropertyValue);
    }

    [Fact]
    public void DescriptorsReadBackWhatTheyStore()
    {
        const string form = @"<form name='D'><category name='A'>
  <parameter name='Z' type='Complex' unit='kV'><value>1, 2</value></parameter>
  <parameter name='DQ' type='AttrDrawingPoint' minx='0' miny='0' maxx='9' maxy='9' snap='1'/>
  <parameter name='DZ' type='AttrDrawingSize' maxw='9' maxh='9'/>
</category></form>";
        var boxes = new List<string>();
        using (var ed = new Editor(form, "<paramlist><param name='Z' value='1, 2 [kV]'/></paramlist>"))
        {
            // The bracketed unit is dropped, so the stored text reads back as (1.0, 2.0).
            Assert.Equal(Tuple.Create(1.0, 2.0), ((PropertyDescriptors.XmlDialog.XmlBaseProperty)ed.Prop("Z")).ConvertedValue);
            // The "re, im" form is taken with or without a unit.
            using (AnswerBoxes(DialogResult.OK, boxes))
            {
                ed.Prop("Z").SetValue(null, "3, 4");
                // Text without a unit is stored exactly as typed.
                Assert.Equal("3, 4", ed.Value("Z"));
                ed.Prop("Z").SetValue(null, "5, 6 V");
            }
            // A bare trailing unit is stored in brackets. No box was shown for either value.
            Assert.Equal("5, 6 [V]", ed.Value("Z"));
            Assert.Empty(boxes);
            // Drawing points and sizes without bound attributes live in memory.
            Assert.False(ed.Prop("DQ").ShouldSerializeValue(null));
            Assert.False(ed.Prop("DZ").ShouldSerializeValue(null));
        }

        var doc = new XmlDocument();
        doc.LoadXml("<r><parameter name='P' min='0' max='10'><value>true</value><choice>1 = Yes</choice><choice>0 = No</choice></parameter><param value='3'>plain</param><code><![CDATA[old]]></code></r>");
        var parameter = (XmlElement)doc.SelectSingleNode("//parameter");
        var param = (XmlElement)doc.SelectSingleNode("//param");
        // The CDATA descriptor replaces the code element's content.
        var cdata = new PropertyDescriptors.XmlDialog.XmlCDataProperty((XmlElement)doc.SelectSingleNode("//code"), parameter);
        cdata.SetValue(null, "new");
        Assert.Equal("new", cdata.GetValue(null));
        // InnerMText reads the element's text "plain", not its value attribute 3.
        Assert.Equal("plain", new PropertyDescriptors.XmlDialog.XmlInnerMTextProperty(param, parameter).GetValue(null));
        // With no data element, the parameter's default true is shown as "Yes".
        Assert.Equal("Yes", new PropertyDescriptors.XmlDialog.XmlAttrBooleanProperty(null, parameter).GetValue(null));

        // A number too large for an integer is refused, as one out of bounds is.
        var integer = new PropertyDescriptors.XmlDialog.XmlPartialIntegerProperty(param, parameter, null);
        using (AnswerBoxes(DialogResult.OK, boxes))
            integer.SetValue(null, "99999999999");
        Assert.Equal("3", integer.GetValue(null));
        Assert.Single(boxes);
    }

    [Fact]
    public void TableEditorWritesTheEditedRowsBack()
    {
        var doc = new XmlDocument();
        // Two declared columns and two rows of two cells each.
        doc.LoadXml("<root><parameter name='TB' type='Table'><column name='x'/><column name='y'/></parameter><param name='TB'><row>1, 2</row><row>3, 4</row></param></root>");
        using (var form = new TableEditorForm((XmlElement)doc.SelectSingleNode("//parameter"), (XmlElement)doc.SelectSingleNode("//param")))
        {
            form.Show();
            var grid = form.Controls.OfType<DataGridView>().Single();
            Assert.Equal(new[] { "x", "y" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            grid.Rows[1].Cells[0].Value = "5";
            // AcceptButton is the OK button, so this runs the write-back.
            form.AcceptButton.PerformClick();
            Assert.Equal(DialogResult.OK, form.DialogResult);
            // Only the edited cell changes, and the cells are rejoined with ", ".
            Assert.Equal("5, 4", doc.SelectNodes("//param/row")[1].InnerText);
        }
    }

    [Fact]
    public void PropertyEditorFormShowsDataSecondaryNodesAndCData()
    {
        var doc = new XmlDocument();
        // T's data value differs from its default, S reads a paramlist attribute, and Body is
        // bound to the code element's CDATA.
        doc.LoadXml("<root><form name='F'><category name='A'><parameter name='T' type='Text'><value>t</value></parameter>" +
                    "<parameter name='S' type='attrText' attribute='s'><value>x</value></parameter>" +
                    "<parameter name='Body' type='InnerMText'><value>v</value></parameter></category></form>" +
                    "<paramlist s='attr'><param name='T' value='data'/></paramlist><extra S='second'/><code><![CDATA[text]]></code></root>");
        var form = (XmlElement)doc.SelectSingleNode("//form");
        var secondary = new[] { (XmlElement)doc.SelectSingleNode("//extra") };
        using (var dlg = new PropertyEditorForm(form, (XmlElement)doc.SelectSingleNode("//paramlist"), null, (XmlElement)doc.SelectSingleNode("//code")))
        {
            var props = dlg.PropertyControl.Categories.Single().Props;
            // The value comes from the paramlist, not the form's default "t".
            Assert.Equal("data", props["T"].GetValue(props));
            Assert.Equal("attr", props["S"].GetValue(props));
            props["Body"].SetValue(props, "new body");
            // Writing Body lands in the code element passed as the fourth argument.
            Assert.Equal("new body", doc.SelectSingleNode("//code").InnerText);
        }
        using (var dlg = new PropertyEditorForm())
        {
            // With no paramlist, T shows the form's own value.
            dlg.create(form, null, secondary);
            dlg.hideComboBox();
            Assert.Equal("t", dlg.PropertyControl.Categories.Single().Props["T"].GetValue(null));
        }
    }

    [Fact]
    public void DataRowBecomesAGridPage()
    {
        var table = new DataTable("Bus");
        table.Columns.Add("Name");
        table.Columns.Add("Volts", typeof(double));
        var row = table.Rows.Add("B1", 11.0);
        using (var ed = new Editor())
        {
            // The row's table becomes an extra category after the form's categories.
            ed.Control.addProperties(row);
            Assert.Equal("Bus Table ", ed.Control.Categories.Last().Name);
            ed.Control.setCategory(ed.Control.Categories.Count() - 1);
            // Only entries with a descriptor are kept, which drops the category headers.
            var rows = ed.Control.propertyGrid.getGridItems().Cast<GridItem>().Where(g => g.PropertyDescriptor != null);
            // The double 11.0 shows as "11".
            Assert.Equal(new[] { "Name = B1", "Volts = 11" }, rows.Select(g => g.Label + " = " + g.Value));
            ed.Commit("Volts", "33");
            // The committed text "33" is stored as the double 33, and Name stays untouched.
            Assert.Equal(33.0, row["Volts"]);
            Assert.Equal("B1", row["Name"]);
        }
    }

    [Fact]
    public void CsvExportImportRoundTrip()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
        try
        {
            using (var ed = new Editor())
            {
                // This makes the import and export buttons available, which Button requires.
                ed.Control.enableImportExport(true);
                ed.Prop("L").SetValue(null, "4 [m]");
                using (Answer(path, "Save"))
                    ed.Button("exportButton").PerformClick();
                // Table rows are written as cells joined by colons, each row ending in a
                // semicolon.
                Assert.Contains("1:2;3:4;", File.ReadAllText(path));

                ed.Prop("L").SetValue(null, "9 [m]");
                ed.Prop("N").SetValue(null, "8");
                ((XmlElement)ed.Paramlist.SelectSingleNode("param[@name='TB']/row")).InnerText = "0, 0";
                using (Answer(path, "Open"))
                    ed.Button("importButton").PerformClick();
                Assert.Equal("4 [m]", ed.Value("L"));
                Assert.Equal("3", ed.Value("N"));
                // The import restores L, N and the table row, which comes back as "1,2" without a
                // space.
                Assert.Equal("1,2", ed.Paramlist.SelectSingleNode("param[@name='TB']/row").InnerText);
            }
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void ImportReadsFontsFillStylesAndLegacyFiles()
    {
        const string form = @"<form name='S'><category name='A'>
  <parameter name='F' type='Font'><value>Tahoma, 9pt</value></parameter>
  <parameter name='FS' type='FillStyle'><value>2</value></parameter>
</category></form>";
        // A fresh temp file is used and removed in finally whatever the asserts do.
        string path = Path.GetTempFileName();
        try
        {
            using (var ed = new Editor(form))
            {
                // The header starts with an empty field. The quoted font keeps its comma inside
                // one cell.
                File.WriteAllLines(path, new[] { ",F,FS", "0,\"Tahoma, 12pt\",4" });
                PropertySerializer.Deserialize(ed.Control.Categories, 0, path);
                // The font's stored form is only checked at its end, the size.
                Assert.EndsWith(", 12pt", ed.Value("F"));
                Assert.Equal("4", ed.Value("FS"));

                // A legacy file for another component, with no blank line before its header, is
                // read from its names line once the user agrees.
                File.WriteAllLines(path, new[] { "Parameters", "[S 5]", "F,FS", "Tahoma; 8pt,1" });
                var boxes = new List<string>();
                using (AnswerBoxes(DialogResult.Yes, boxes))
                    PropertySerializer.Deserialize(ed.Control.Categories, 0, path);
                // Exactly one box is shown, the import prompt, answered with Yes.
                Assert.Equal(new[] { "Import Parameters From File" }, boxes);
                Assert.EndsWith(", 8pt", ed.Value("F"));
                Assert.Equal("1", ed.Value("FS"));
            }
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void HelpDataDescribesTheFormValuesAndTexts()
    {
        using (var ed = new Editor())
        {
            var source = new PropertyHelpDataSource(ed.Control);
            string json = source.GetData().ToString();
            // The JSON carries the form's structure alongside the values.
            Assert.Contains("\"form\":{\"name\":\"Demo\",\"categories\":[{\"name\":\"General\"", json);
            Assert.Contains("\"values\":{\"N\":\"3\"", json);
            // Real values appear as JSON numbers without their unit, while Integer N stays a
            // string.
            Assert.Contains("\"L\":2.5,", json);
            Assert.Contains("\"Mode\":1", json);
            // Choice 3's cond false is evaluated, so it is listed as disabled.
            Assert.Contains("{\"value\":\"3\",\"desc\":\"Never\",\"cond\":\"false\",\"enabled\":false}", json);
            // The query string percent-encodes the space in "a b".
            Assert.Contains("&Extra=a%20b&", source.GetQueryString());

            ed.Prop("Extra").SetValue(null, "line 1\n\"line\" 2");
            var reader = JsonReaderWriterFactory.CreateJsonReader(System.Text.Encoding.UTF8.GetBytes(source.GetData().ToString()), XmlDictionaryReaderQuotas.Max);
            // The newline and quotes survive JSON escaping, as shown by parsing the text back
            // through the JSON reader.
            Assert.Equal("line 1\n\"line\" 2", XDocument.Load(reader).Root.Element("values").Element("Extra").Value);
        }

        // A choice in a disabled category has never been evaluated: its choices count as enabled.
        const string form = @"<form name='H'><category name='A'><parameter name='N' type='Integer'><value>1</value></parameter></category>
  <category name='B'><cond>false</cond><parameter name='M' type='Choice'><value>1</value><choice>1 = One</choice><choice cond='N &gt; 5'>2 = Two</choice></parameter></category></form>";
        using (var ed = new Editor(form))
        {
            var source = new PropertyHelpDataSource(ed.Control);
            string update = null;
            source.Update += (s, e) => update = e.Delta.ToString();
            source.UpdateValue("N");
            // Choice 2 is reported as enabled although N is 1 and its cond N > 5 fails.
            Assert.Contains("{\"value\":\"2\",\"enabled\":true}", update);
        }
    }

    [Fact]
    public void MenuClicksReachTheHostWithTheSelectedParameter()
    {
        using (var ed = new Editor())
        {
            var doc = new XmlDocument();
            doc.LoadXml("<menu name='m'><Button name='copy' desc='Copy'/></menu>");
            PropertyMenuEventArgs args = null;
            ed.Control.XmlMenuClicked += (s, e) => args = e;
            // The custom menu replaces the grid's context menu items.
            ed.Control.SetMenu(doc.DocumentElement);
            ed.Row("Count").Select();
            ed.Menu.Items[0].PerformClick();
            Assert.Equal("copy", args.Menu.GetAttribute("name"));
            Assert.Equal("N", args.Parameter.GetAttribute("name"));
            // The click carries the menu element, the form's parameter and the data's param for
            // the selected row.
            Assert.Equal("3", ((XmlElement)args.Property).GetAttribute("value"));

            ed.Control.SetMenu(null);
            // Clearing the menu restores the default items.
            Assert.Equal("Reset to Default", ed.Menu.Items[0].Text);
        }
    }

    internal class CommandSource : ICommandSource
    {
        public readonly Dictionary<uint, CommandHandler> Handlers = new Dictionary<uint, CommandHandler>();
        /// <summary>
        /// A later registration for the same id replaces the earlier handler.
        /// </summary>
        public void AddCommandHandler(uint id, CommandHandler handler) => Handlers[id] = handler;
    }

    [Fact]
    public void HostCommandsCutAndPasteInTheFocusedEditor()
    {
        using (var ed = new Editor())
        {
            var host = new CommandSource();
            ed.Control.Initialize(host);
            // Initialize registers exactly these four ids with the host.
            Assert.Equal(new uint[] { 33045, 33046, 33047, 33070 }, host.Handlers.Keys.OrderBy(k => k));

            ed.Row("Count").Select();
            var box = (TextBox)ed.Control.propertyGrid.findGridViewEditControl();
            ed.Host.Activate();
            // The host form is activated and the edit box focused before the commands run, as the
            // test's name says they act in the focused editor.
            box.Focus();
            Application.DoEvents();
            box.SelectAll();
            // With the text selected, the 33045 handler empties the box, and the 33070 handler
            // then puts "3" back.
            host.Handlers[33045](33045);
            Assert.Equal("", box.Text);
            host.Handlers[33070](33070);
            Assert.Equal("3", box.Text);
        }
    }

    [Fact]
    public void TabMovesToTheNextEditableRow()
    {
        using (var ed = new Editor())
        {
            ed.Prop("N").SetValue(null, "7");
            // As in ConditionsAreEvaluatedAfterEachChange, this makes Extra read-only.
            ed.Reset("On");
            var grid = ed.Control.propertyGrid;
            ed.Row("Count").Select();
            grid.findGridViewEditControl().Focus();
            grid.findGridViewEditControl().Text = "9";
            // Tab commits the typed 9 and moves past the read-only Extra to Mode.
            Assert.True(grid.processTabKey());
            Assert.Equal("9", ed.Value("N"));
            Assert.Equal("Mode", grid.SelectedGridItem.Label);
            Assert.True(grid.processTabKey());
            Assert.Equal("On", grid.SelectedGridItem.Label);

            grid.RelativeSplitterPosition = 0.5;
            // The tolerance allows for the position being held in whole pixels.
            Assert.InRange(grid.RelativeSplitterPosition, 0.45, 0.55);
            Assert.NotNull(grid.ToolStrip);
            // A splitter set in pixels keeps them when the editor is resized.
            grid.AbsoluteSplitterPosition = 100;
            ed.Control.Width += 200;
            Assert.Equal(100, grid.AbsoluteSplitterPosition);

            grid.SelectedObject = null;
            // With nothing selected, Tab is left unhandled.
            Assert.False(grid.processTabKey());
        }
    }

    [Fact]
    public void PickersStartFromTheirValues()
    {
        // The list keeps its text exactly as given, named and hex colours alike.
        using (var dlg = new ColourListEditor("Red; #ff00ff00"))
            Assert.Equal("Red; #ff00ff00", dlg.Value);
        using (var dlg = new ColourListEditor(""))
            Assert.Single(All(dlg).OfType<ListView>().Single().Items.Cast<ListViewItem>());
        using (var folder = new PropertyDescriptors.FolderDialog())
        {
            folder.Folder = Path.GetTempPath();
            Assert.Equal(Path.GetTempPath(), folder.Folder);
            folder.Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // A folder that does not exist falls back to the current directory.
            Assert.Equal(Environment.CurrentDirectory, folder.Folder);
        }
    }
}
