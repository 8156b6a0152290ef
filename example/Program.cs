using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using XmlProperty;

namespace Example
{
    /// <summary>
    /// Opens the property editor on sample.xml's form description and paramlist, and prints the
    /// paramlist when the editor closes. With --auto the editor closes itself once it has shown.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.xml"));
            XmlElement form = (XmlElement)doc.SelectSingleNode("/sample/form");
            XmlElement paramlist = (XmlElement)doc.SelectSingleNode("/sample/paramlist");

            Application.EnableVisualStyles();
            using (PropertyEditorForm editor = new PropertyEditorForm(form, paramlist))
            {
                editor.PropertyControl.ObjectUpdate += (sender, e) => Console.WriteLine("changed: " + e.Node?.OuterXml);
                if (Array.IndexOf(args, "--auto") >= 0)
                    editor.Shown += (sender, e) => editor.BeginInvoke(new Action(editor.Close));
                Application.Run(editor);
            }
            Console.WriteLine(paramlist.OuterXml);
        }
    }
}
