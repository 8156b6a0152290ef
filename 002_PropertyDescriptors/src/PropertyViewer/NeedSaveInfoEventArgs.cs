/*
 * Holds a save request's file name, CSV flag, grid name and header text, and normalizes the
 * header's line endings to CRLF when it is set.
 */
using System;
using System.Text.RegularExpressions;


namespace PropertyViewer
{
public class NeedSaveInfoEventArgs : EventArgs
{
    public NeedSaveInfoEventArgs(string filename, Boolean csv, string grid)
    {
        CSV = csv;
        FileName = filename;
        CurrentGrid = grid;
    }

    public Boolean CSV { get; protected set; }
    public String  FileName { get; protected set; }
    public String  CurrentGrid { get; protected set; }
    public String  Header { 
        get
        {
            return sHeader;
        }
        set
        {
            // The lookbehind converts only bare line feeds, so "a\nb" becomes "a\r\nb" while an
            // existing "\r\n" stays unchanged.
            sHeader = oNewlineReplacer.Replace(value, "\r\n");
        }
    }

    public static readonly Regex oNewlineReplacer = new Regex(@"(?<!\r)\n");
    public String  sHeader = "";
}
}
