/*
 * Property descriptors that show a value tied to a DataRow column in a property grid: a color, a
 * hatch style, a dash style and a line weight. The last three have custom UITypeEditors that paint
 * a preview instead of opening an editor. Choice is a described option whose availability is
 * decided by a condition string, and DropListTextConverter is a drop list that also takes free
 * text. Each descriptor keeps its value in a field, returns it from GetValue whatever component is
 * passed, and sets Modified on SetValue, which ShouldSerializeValue reports. Only ColorDescriptor
 * writes back to the row, inside its Modified setter.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using Microsoft.Win32;

namespace PropertyDescriptors
{
	#region Choice
    /// <summary>
    /// One selectable option: Description is shown, Value is stored, and Cond decides through
    /// isEnabled whether the option is offered.
    /// </summary>
    public class Choice
    {
		// the ToString() override is needed for table testing (refreshing a Modified ParamBaseProperty)
        public override string ToString()
        {
            return this.Description;
        }

        /// <summary>
        /// An empty Cond or a literal true counts as enabled and a literal false as disabled, in
        /// either spelling, without calling eval. Any other text goes to the evaluator.
        /// </summary>
        public bool isEnabled(XmlProperty.Evaluater eval)
        {
            if (string.IsNullOrWhiteSpace(this.Cond)) return true;
            if (this.Cond.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
            if (this.Cond.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
            if (this.Cond.Equals(".true.", StringComparison.OrdinalIgnoreCase)) return true;
            if (this.Cond.Equals(".false.", StringComparison.OrdinalIgnoreCase)) return false;
            // eval is only dereferenced on this line, so a null evaluator works as long as Cond is
            // empty or one of the literals above.
            return eval.Evaluate(this.Cond);
        }

        public string Description { get; set; }
        public string Value { get; set; }
        public string Cond { get; set; }
    }
	#endregion

	#region DropListTextConverter
    /// <summary>
    /// The same drop list as its base, but it reports the list as non-exclusive, so the grid also
    /// accepts typed text that is not in the list.
    /// </summary>
    public class DropListTextConverter : DroplistConverter
    {
        public DropListTextConverter(string[] sa)
            : base(sa, false)
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
    }
	#endregion

	 #region ColorDescriptor
	/// <summary>
	/// 	/// Application: Color Manipulation
	///		/// Class:	   ColorDescriptor.
	///		/// Data Type:	Color
	///		/// </summary>
	public class ColorDescriptor : System.ComponentModel.PropertyDescriptor
	{
        
		private System.Data.DataRow cDataRow; // the datarow is assumed to be columns of strings
		private string sDescription;			// table colors will start work with the [A=n,R=n,G=n,B=n] format which is parsed at the start into the Color type
		private string sDisplayName;
		private string sColumnName;
		private bool bModified;
		private Color cColor = Color.FromKnownColor(KnownColor.Control); // output is a color that will be used to write back to table string with
  		
		/// <summary>
		/// ColorDescriptor Constructor
		/// Parameters:
		///				DataRow, DataColumn
		/// </summary>
		public ColorDescriptor(System.Data.DataRow datarow, System.Data.DataColumn col) : base(col.ColumnName, new Attribute[0])
		{
			try
			{
				cDataRow = datarow;
				sColumnName = col.ColumnName;
				sDisplayName = col.Caption;
				sDescription = "The background color of the data table.";
				// The stored text is parsed once here; afterwards the descriptor works from cColor
				// and does not re-read the row.
				string colorRGB = cDataRow[sColumnName].ToString();
                if (colorRGB.StartsWith("Color [A="))
                {
					// Splitting on '=', ',' and ']' puts the numbers at odd indexes. For example,
					// "Color [A=255, R=10, G=20, B=30]" yields "Color [A","255"," R","10","
					// G","20"," B","30","" so indexes 1, 3, 5 and 7 hold A, R, G and B.
					string[] sColors = colorRGB.Split(new char[] {'=', ',', ']'});  
					int nA = Convert.ToInt32(sColors[1]);
					int nR = Convert.ToInt32(sColors[3]);
					int nG = Convert.ToInt32(sColors[5]);
					int nB = Convert.ToInt32(sColors[7]);
					cColor = Color.FromArgb(nA,nR,nG,nB);
                }
                else
                {
					// Any text not in the ARGB form is treated as a color name.
					cColor = Color.FromName(colorRGB);
                }
			}
			catch (System.Exception x)
			{
                    // Rethrows as a plain Exception whose message is the full text of the
                    // original, so callers see only the base type.
                    throw new Exception(x.ToString());
			}
		}
 
		public override void SetValue(object component, object value) 
		{ 
			// Setting Modified is what pushes the new color into the DataRow, through the
			// property's setter.
			cColor = (Color) value; Modified = true; ; // sets the ourput of the color
		}
  
		public override object GetValue(object component) 
		{ 
			return cColor;  
		}

		public override Type PropertyType 
		{ 
			get { return typeof(Color); } 
		}

		public override Type ComponentType 
		{ 
			get { return typeof(DataRow); } 
		}

		public override string Category 
		{ 
			get { return "Attribute"; } 
		}

		public override string Description 
		{ 
			get { return sDescription; } 
		}

		public override string DisplayName 
		{ 
			get { return "Color Demo"; } 
		}

		public override bool CanResetValue(object component) 
		{ 
			return true; 
		}

		public override void ResetValue(object component) 
		{ }

		public override bool ShouldSerializeValue(object component) 
		{ 
			return Modified; 
		}

		public override bool IsReadOnly 
		{ 
			get { return false; } 
		}

		/// <summary>
		/// The setter writes cColor to the row whatever value is assigned, including false. Named
		/// colors are stored as their KnownColor value, and other colors as the Color itself. A
		/// Color's ToString form, such as "Color [A=255, R=10, G=20, B=30]", is the form the
		/// constructor and parseColor read.
		/// </summary>
		public bool Modified
		{
			set { bModified = value;
                // need to save value back to datarow here
                if (cColor.IsKnownColor)
                {
                    cDataRow[sColumnName] = cColor.ToKnownColor();
                }
				else
				{
					cDataRow[sColumnName] = cColor;
				}
			}
			get { return bModified; } // Modified
		}

		/// <summary>
		/// Uses the same parsing as the constructor, but as a static helper. Malformed numbers
		/// throw FormatException, and too few fields throw IndexOutOfRangeException.
		/// </summary>
		public static Color parseColor(string str)
		{
			if (str.StartsWith("Color [A="))
			{
				string[] sColors = str.Split(new char[] {'=', ',', ']'});  
				int nA = Convert.ToInt32(sColors[1]);
				int nR = Convert.ToInt32(sColors[3]);
				int nG = Convert.ToInt32(sColors[5]);
				int nB = Convert.ToInt32(sColors[7]);
				return Color.FromArgb(nA,nR,nG,nB);
			}
			else
			{
				return Color.FromName(str);
			}
		} // parseColor
	} // ColorDescriptor
	#endregion ColorDescriptor

	#region	HatchStyleDescriptor
	/// <summary>
	/// PropertyDescriptor which returns non-standard value HatchStyle
	/// </summary>
	[Editor(typeof(HatchStyleTypeEditor), typeof(UITypeEditor))]
	public class HatchStyleDescriptor : PropertyDescriptor
	{
		private System.Data.DataRow cDataRow;
		private string sDescription;
		private string sDisplayName;
		private string sColumnName;
		private bool bModified;

        private HatchStyleTypeEditor oEditor;

		/// <summary>
		/// Public so that HatchStyleTypeEditor can read these colors when it paints the swatch.
		/// </summary>
		public Color cForegroundColor = Color.Khaki;
		public Color cBackgroundColor = Color.Gray;
        private System.Drawing.Drawing2D.HatchStyle oHatchStyle = System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;

		public HatchStyleDescriptor(DataRow datarow, DataColumn col)
			: base(col.ColumnName, new Attribute[0])
		{
            try
            {
                cDataRow = datarow;
                sColumnName = col.ColumnName;
                sDisplayName = col.Caption;
                sDescription = "Specifies a hatch fill pattern for a graphic object.";

                // The editor gets this descriptor so that its PaintValue can read the foreground
                // and background colors.
                oEditor = new HatchStyleTypeEditor(this);
            }
            catch (Exception x)
            {
                throw new Exception(x.ToString());
            }
		}

		public override void SetValue(object component, object value) 
		{ 
			// The cast throws if value is not a HatchStyle. Here Modified only sets a flag;
			// nothing is written to the row.
			oHatchStyle = (System.Drawing.Drawing2D.HatchStyle)value; Modified = true;
		}
  
		public override object GetValue(object component) 
		{
			return oHatchStyle;
		}

		public override Type PropertyType 
		{ 
			get { return typeof(System.Drawing.Drawing2D.HatchStyle); } 
		}

		public override Type ComponentType 
		{ 
			get { return typeof(DataRow); } 
		}

		public override string Category 
		{ 
			get { return "Attribute"; } 
		}

		public override string Description 
		{ 
			get { return sDescription; } 
		}

		public override string DisplayName 
		{ 
			get { return "Hatch Style Demo"; } 
		}

		public override bool CanResetValue(object component) 
		{ 
			return true; 
		}

		public override void ResetValue(object component) 
		{ }

		public override bool ShouldSerializeValue(object component) 
		{ 
			return Modified; 
		}

		public override bool IsReadOnly 
		{ 
			get { return false; } 
		}

        /// <summary>
        /// Returns this instance's editor for UITypeEditor requests and passes every other editor
        /// type to the base class.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            if (editorBaseType == typeof(UITypeEditor) && 
				oEditor != null)
            {
				return this.oEditor;
            }
            return base.GetEditor(editorBaseType);
        }

		public bool Modified
		{
			set { 
				bModified = value; 
			} // HatchStyleDescriptor
			get { return bModified; }
		} // Modified
	}

    /// <summary>
    /// Edit style None means the grid opens no drop-down or dialog; this editor only paints the
    /// value box.
    /// </summary>
    public class HatchStyleTypeEditor : UITypeEditor
    {
        private HatchStyleDescriptor oHatchDescriptor;
        public HatchStyleTypeEditor(HatchStyleDescriptor obj)
        {
            this.oHatchDescriptor = obj;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            System.Drawing.Drawing2D.HatchStyle hs = (System.Drawing.Drawing2D.HatchStyle)e.Value;
            System.Drawing.Graphics g = e.Graphics;
            

            Color fgColor = this.oHatchDescriptor.cForegroundColor;
            Color bgColor = this.oHatchDescriptor.cBackgroundColor;

            // The using block disposes the brush after it fills the whole value rectangle with the
            // hatch in the descriptor's colors.
            using (System.Drawing.Drawing2D.HatchBrush hatch = new System.Drawing.Drawing2D.HatchBrush(hs, fgColor, bgColor))
                g.FillRectangle(hatch, e.Bounds);

        }

    }
#endregion

#region LineStyleDescriptor
    [Editor(typeof(LineStyleTypeEditor), typeof(UITypeEditor))]
    public class LineStyleDescriptor : PropertyDescriptor
    {
        #region Enums
        /// <summary>
        /// Its members share their numbers, 0 to 3, with the first four
        /// System.Drawing.Drawing2D.DashStyle members, which is the type the editor casts the value
        /// to.
        /// </summary>
        enum DashStyle { Solid, Dash, Dot, DashDot };
        #endregion
        private System.Data.DataRow cDataRow;
        private string sDescription;
        private string sDisplayName;
        private string sColumnName;
        private bool bModified;

        /// <summary>
        /// Starts as Solid, the enum's zero value.
        /// </summary>
        private DashStyle oDashStyle;

        private LineStyleTypeEditor oEditor;

        public LineStyleDescriptor(DataRow datarow, DataColumn col)
            : base(col.ColumnName, new Attribute[0])
        {
            try
            {
                cDataRow = datarow;
                sColumnName = col.ColumnName;
                sDisplayName = col.Caption;
                sDescription = "Specifies line style format for a graphic object.";

                oEditor = new LineStyleTypeEditor(this);
            }
            catch (Exception x)
            {
                throw new Exception(x.ToString());
            }

        }

        public override void SetValue(object component, object value)
        {
            oDashStyle = (DashStyle)value; Modified = true;
        }

        public override object GetValue(object component)
        {
            return oDashStyle;
        }

        public override Type PropertyType
        {
            get { return typeof(DashStyle); }
        }

        public override Type ComponentType
        {
            get { return typeof(DataRow); }
        }

        public override string Category
        {
            get { return "Attribute"; }
        }

        public override string Description
        {
            get { return sDescription; }
        }

        public override string DisplayName
        {
            get { return "Line Style Demo"; }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override void ResetValue(object component)
        { }

        public override bool ShouldSerializeValue(object component)
        {
            return Modified;
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            if (editorBaseType == typeof(UITypeEditor) &&
                oEditor != null)
            {
                return this.oEditor;
            }
            return base.GetEditor(editorBaseType);
        }

        public bool Modified
        {
            set
            {
                bModified = value;
            } // LineStyleDescriptor
            get { return bModified; }
        } // Modified
    } // LineStyleDescriptor

    public class LineStyleTypeEditor : UITypeEditor
    {
        private LineStyleDescriptor oLineDescriptor;
        public LineStyleTypeEditor(LineStyleDescriptor obj)
        {
            this.oLineDescriptor = obj;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            System.Drawing.Drawing2D.DashStyle ds = (System.Drawing.Drawing2D.DashStyle)e.Value;
            System.Drawing.Rectangle r = e.Bounds;
            // The line is drawn at the vertical middle using integer division. For example, Y=2
            // and Height=15 give lineY = 2 + 7 = 9.
            int lineY = r.Y + r.Height / 2;
            Point p = new Point(r.Left, lineY);
            Point d = new Point(r.Right, lineY);
            Pen pen = new Pen(SystemColors.WindowText);

            pen.DashStyle = ds;
            pen.Width = 2.0f;
            Brush b = new SolidBrush(SystemColors.Window);
            e.Graphics.FillRectangle(b, r);

            // Draw the line

            e.Graphics.DrawLine(pen, p, d);
            pen.Dispose();
            b.Dispose();
        }
    }
#endregion

#region LineWeightDescriptor
    [Editor(typeof(LineWeightTypeEditor), typeof(UITypeEditor))]
    public class LineWeightDescriptor : PropertyDescriptor
    {
        private System.Data.DataRow cDataRow;
        private string sDescription;
        private string sDisplayName;
        private string sColumnName;
        private bool bModified;

        private LineWeightTypeEditor oEditor;
        /// <summary>
        /// Order matters: LineWeightTypeEditor maps each label to a pen width by its position in
        /// this array.
        /// </summary>
        string[] saLineWeight = new string[] {"0.2pt", "0.4pt", "0.6pt", "0.8pt","1.0pt","1.2pt","1.4pt", "ByNodeType" };

        /// <summary>
        /// Starts as the first list entry, which the editor paints as a 1-pixel line.
        /// </summary>
        string oLineWeight = "0.2pt";

        public LineWeightDescriptor(DataRow datarow, DataColumn col)
            : base(col.ColumnName, new Attribute[0])
        {
            try
            {
                cDataRow = datarow;
                sColumnName = col.ColumnName;
                sDisplayName = col.Caption;
                sDescription = "Specifies line style format for a graphic object.";

                // The editor receives this same array, so its position checks line up with the
                // converter's list.
                oEditor = new LineWeightTypeEditor(saLineWeight);
            }
            catch (Exception x)
            {
                throw new Exception(x.ToString());
            }

        }

        public override void SetValue(object component, object value)
        {
            oLineWeight = (string)value; Modified = true;
        }

        public override object GetValue(object component)
        {
            return oLineWeight;
        }

        public override Type PropertyType
        {
            get { return oEditor.GetType(); }
        }

        public override Type ComponentType
        {
            get { return typeof(DataRow); }
        }

        public override string Category
        {
            get { return "Attribute"; }
        }

        public override string Description
        {
            get { return sDescription; }
        }

        public override string DisplayName
        {
            get { return "Line Weight Demo"; }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override void ResetValue(object component)
        { }

        public override bool ShouldSerializeValue(object component)
        {
            return Modified;
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

		/// <summary>
		/// Builds a new converter over the same weight list on every access.
		/// </summary>
		public override TypeConverter Converter
		{
			get { return new DroplistConverter(saLineWeight, false); }
		} // Converter

        public override object GetEditor(Type editorBaseType)
        {
            if (editorBaseType == typeof(UITypeEditor) &&
                oEditor != null)
            {
                return this.oEditor;
            }
            return base.GetEditor(editorBaseType);
        }

        public bool Modified
        {
            set
            {
                bModified = value;
            } // LineWeightDescriptor
            get { return bModified; }
        } // Modified
    } // LineWeightDescriptor

    public class LineWeightTypeEditor : UITypeEditor
    {
        string[] saList;

        public LineWeightTypeEditor(string[] list)
        {
            saList = list;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            string ds = (string)e.Value;
            Rectangle r = e.Bounds;
            int lineY = r.Y + r.Height / 2;
            Point p = new Point(r.Left, lineY);
            // Rectangle.Right is X + Width, one past the last pixel, so Right - 1 keeps the line
            // end inside the bounds.
            Point d = new Point(r.Right-1, lineY);
            Pen pen = new Pen(SystemColors.WindowText);
            // The first seven labels map to a width of 1 + 0.5 × index, so "0.8pt" at index 3
            // gives 2.5. "ByNodeType" or any unknown text falls to the final else and gets width
            // 1.
            if (ds == saList[0])
            {
				pen.Width = 1f;
			}
			else if (ds == saList[1])
			{
				pen.Width = 1.5f;
			}
			else if (ds == saList[2])
			{
				pen.Width = 2.0f;
			}
			else if (ds == saList[3])
			{
				pen.Width = 2.5f;
			}
			else if (ds == saList[4])
			{
				pen.Width = 3.0f;
			} else if (ds == saList[5])
			{
				pen.Width = 3.5f;
			} else if (ds == saList[6])
			{
				pen.Width = 4.0f;
			}
			else
			{
				pen.Width = 1f; 
			}
            Brush b = new SolidBrush(SystemColors.Window);
            e.Graphics.FillRectangle(b, r);

            // Draw the line

            e.Graphics.DrawLine(pen, p, d);
            pen.Dispose();
            b.Dispose();
        }
    }
    #endregion LineWeightDescriptor
}
