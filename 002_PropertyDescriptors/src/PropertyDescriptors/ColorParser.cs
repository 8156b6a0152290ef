/*
 * Converts a stored color string into a Color, trying in turn "-1" for Transparent, a '#' prefix
 * through the shared ColorConverter, a letters-only name, then an integer as a Win32 color;
 * anything else gives Color.Empty.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace PropertyDescriptors
{
	public class ColorParser
	{
		public ColorParser()
		{
		}

		public static Color convertToColor(string str_color)
        {
            // Checked first because "-1" would otherwise parse as an integer below.
            if (str_color == "-1")
                return Color.Transparent;
            if (str_color.StartsWith("#"))
            {
                return (Color)converter.ConvertFromString(str_color);
            }
            if (rxAZ.IsMatch(str_color))
            {
                return Color.FromName(str_color);
            }
            int iNumber;
            if (int.TryParse(str_color, out iNumber))
            {
                return ColorTranslator.FromWin32(iNumber);
            }
            return Color.Empty;
        }

        #region Private
        private static Regex rxAZ = new Regex(@"^[a-zA-Z]*$", RegexOptions.Compiled);
        private static readonly ColorConverter converter = new ColorConverter();
        #endregion
    }
}
