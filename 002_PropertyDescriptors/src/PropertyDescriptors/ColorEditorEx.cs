/*
 * Extends the Windows Forms colour property editor by reaching, through reflection, into its
 * non-public ColorUI and ColorPalette nested types. ColorEditorEx.EditValue wraps the current
 * colour in a ColourUIEx, removes Transparent from the common list, optionally inserts extra named
 * colours, then hosts the picker in a panel with a custom-colour button and an optional alpha
 * track bar and shows it as a drop-down. ColourUIEx resolves the hidden members once in its
 * constructor; Start, End, Value and the list edits check Valid first. Start runs before the
 * drop-down, Value is read after it closes, then End.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace PropertyDescriptors
{
    public class ColorEditorEx : ColorEditor
    {
        /// <summary>
        /// Both flags are fixed at construction: bTransparency adds the alpha slider and applies
        /// its value, and bIncludeTypes adds the extra named colours.
        /// </summary>
        private bool bTransparency;
        private bool bIncludeTypes;

        public ColorEditorEx(bool trans, bool types) : base()
        {
            bTransparency = trans;
            bIncludeTypes = types;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // With no editor service there is nothing to drop down into, so value is returned
            // unchanged.
            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (svc != null)
            {
                // The unboxing cast assumes value is a boxed Color; any other type throws here.
                Color current_value = (Color)value;


                // current_value becomes the first of the palette's custom colours, so the index 0
                // dialog opened by the button starts from it.
                ColourUIEx oPicker = new ColourUIEx(this, current_value);
                if (!oPicker.Valid)
                {
                    // If any reflected member is missing, the stock editor handles the edit
                    // instead.
                    return base.EditValue(context, provider, value);
                }

                oPicker.RemoveTransparency();

                if (bIncludeTypes)
                {
                    oPicker.AddTypeColours();
                }

                // Disposing the panel also disposes the controls added to it, including the
                // picker, so End is called inside this block.
                using (Panel panel=new Panel())
                {
                    // With docking, layout overrides these locations and sizes: the fill-docked
                    // picker takes the space that the top-docked button and track bar leave.
                    panel.Size = new System.Drawing.Size(210, 450);

                    oPicker.Control.Dock = DockStyle.Fill;
                    oPicker.Control.Location = new Point(0, 45);
                    oPicker.Control.Size = new Size(210, 405);
                    panel.Controls.Add(oPicker.Control);

                    Button btnCustom = new Button();
                    btnCustom.Name = "btnCustom";
                    btnCustom.Text = "Define Custom Colour";
                    btnCustom.Dock = DockStyle.Top;
                    btnCustom.Click += (object sender, EventArgs args) =>
                    {
                        oPicker.LaunchDialog(0);
                    };
                    panel.Controls.Add(btnCustom);

                    TrackBar tb = null;
                    if (bTransparency)
                    {
                        tb = new TrackBar();
                        tb.BeginInit();
                        tb.Dock = DockStyle.Top;
                        tb.Location = new Point(0, 0);
                        tb.Maximum = 255;
                        tb.Minimum = 0;
                        tb.TabIndex = 1;
                        tb.TickStyle = TickStyle.None;
                        tb.AutoSize = false;
                        tb.Size = new Size(210, 25);
                        // The slider covers the full alpha range 0 to 255 and starts at the
                        // current alpha.
                        tb.Value = current_value.A;
                        tb.EndInit();
                        panel.Controls.Add(tb);
                    }

                    // The picker receives an opaque copy so alpha is handled only by the slider;
                    // for example ARGB(128,255,0,0) is passed as ARGB(255,255,0,0).
                    oPicker.Start(svc, Color.FromArgb(255, current_value));

                    svc.DropDownControl(panel);

                    // Color.Empty means no choice was read, so the original value, alpha included,
                    // is returned; otherwise slider 128 with picked red gives ARGB(128,255,0,0).
                    if ((Color)oPicker.Value != Color.Empty)
                    {
                        if (tb != null)
                        {
                            value = Color.FromArgb(tb.Value, (Color)oPicker.Value);
                        }
                        else
                        {
                            // Without the slider the result is always fully opaque.
                            value = Color.FromArgb(255, (Color)oPicker.Value);
                        }
                    }
                    oPicker.End();

                }
            }
            return value;
        }
    }

    /// <summary>
    /// Wraps the editor's non-public ColorUI control and its palette, exposing the reflected
    /// members as ordinary calls.
    /// </summary>
    public class ColourUIEx
    {
        private MethodInfo oStartMethod;
        private MethodInfo oEndMethod;
        private PropertyInfo oValueProperty;
        private FieldInfo oCommonListboxField;
        private MethodInfo oPaletteLaunchDialog;

        /// <summary>
        /// Builds a Color that carries its own Name through a non-public Color constructor; rgb
        /// comes from ToArgb, so alpha is 255. Returns Color.Empty when that constructor is not
        /// found.
        /// </summary>
        private static Color MakeNamedColour(string name, int r, int g, int b)
        {
            long rgb = Color.FromArgb(r, g, b).ToArgb();
            short state = 10;
            var ctor = typeof(Color).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(long), typeof(short), typeof(string), typeof(KnownColor) }, null);
            if (ctor != null)
            {
                return (Color)ctor.Invoke(new object[] { rgb, state, name, default(KnownColor) });
            }

            // Caller will interpret empty as failure
            return Color.Empty;
        }

        /// <summary>
        /// Copies default_custom over the leading slots of the palette's custom colour array, up to
        /// the shorter length; passing one colour replaces only slot 0.
        /// </summary>
        public ColourUIEx(ColorEditor parent, params Color[] default_custom)
        {
            Parent = parent;
            ControlType = null;
            Control = null;
            
            // Lookups by name return null when absent, which leaves Valid false rather than
            // throwing.
            ControlType = typeof(ColorEditor).GetNestedType("ColorUI", BindingFlags.NonPublic | BindingFlags.CreateInstance);
            if (ControlType != null)
            {
                Control = System.Activator.CreateInstance(ControlType, new object [] {Parent}) as Control;
                oStartMethod = ControlType.GetMethod("Start");
                oEndMethod = ControlType.GetMethod("End");
                oValueProperty = ControlType.GetProperty("Value");
                oCommonListboxField = ControlType.GetField("lbCommon", BindingFlags.Instance | BindingFlags.NonPublic);
                var palField = ControlType.GetField("pal", BindingFlags.Instance | BindingFlags.NonPublic);
                if (palField != null)
                {
                    Palette = palField.GetValue(Control) as Control;
                }
            }

            // Overide the default custom colours
            PaletteType = typeof(ColorEditor).GetNestedType("ColorPalette", BindingFlags.NonPublic | BindingFlags.CreateInstance);
            // Palette setup is skipped unless both the palette type and the palette instance were
            // found.
            if (PaletteType != null && Palette != null)
            {
                oPaletteLaunchDialog = PaletteType.GetMethod("LaunchDialog", BindingFlags.Instance | BindingFlags.NonPublic);
                var fldCustomColors = PaletteType.GetField("customColors", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fldCustomColors != null)
                {
                    Color[] current_colours = fldCustomColors.GetValue(Palette) as Color[];
                    if (current_colours != null)
                    {
                        // Pre-populate custom with our default values
                        int num = Math.Min(default_custom.Length, current_colours.Length);
                        for (int index = 0; index < num; index++)
                        {
                            // The array is the one held by the palette, so the writes change its
                            // custom colours directly.
                            current_colours[index] = default_custom[index];
                        }
                    }
                }
            }
        }


        public void Start(IWindowsFormsEditorService svc, Object value)
        {
            if(this.Valid)
            {
                oStartMethod.Invoke(this.Control, new object[] {svc, value});
            }
        }

        public void End()
        {
            if (this.Valid)
            {
                oEndMethod.Invoke(this.Control, EmtyArgs);
            }
        }


        /// <summary>
        /// Shared empty argument array for invoking the parameterless End.
        /// </summary>
        private static object[] EmtyArgs = new object[] { };

        public void RemoveTransparency()
        {
            if(this.Valid)
            {
                var lb = oCommonListboxField.GetValue(this.Control) as ListBox;
                if (lb != null)
                {
                    // Removal uses Color equality and does nothing if Transparent is not in the
                    // list.
                    lb.Items.Remove(Color.Transparent);
                }
            }
        }

        /// <summary>
        /// Each colour is inserted at index 0, so they appear in reverse: Electrical Node first and
        /// Complex Signal fifth, above the existing common colours.
        /// </summary>
        public void AddTypeColours()
        {
            if (this.Valid)
            {
                var lb = oCommonListboxField.GetValue(this.Control) as ListBox;
                if (lb != null)
                {
                    AddColour(lb, "Complex Signal", 255, 117, 56);
                    AddColour(lb, "Real Signal", 23, 128, 109);
                    AddColour(lb, "Integer Signal", 31, 117, 254);
                    AddColour(lb, "Logical Signal", 128, 0, 128);
                    AddColour(lb, "Electrical Node", 0, 0, 0);
                }
            }
        }

        private void AddColour(ListBox lb, string name, int r, int g, int b)
        {
            var c = MakeNamedColour(name, r, g, b);
            // Skips colours whose construction failed and returned Color.Empty.
            if (lb != null && c != Color.Empty)
            {
                lb.Items.Insert(0, c);
            }
        }

        public void LaunchDialog(int index)
        {
            if(oPaletteLaunchDialog != null && Palette != null)
            {
                oPaletteLaunchDialog?.Invoke(this.Palette, new object[] { index });
            }
        }

        /// <summary>
        /// True only when the control and the Start, End, Value and lbCommon members all resolved;
        /// the palette and its LaunchDialog are not required.
        /// </summary>
        public bool Valid
        {
            get
            {
                if(this.Control == null
                    || ControlType == null
                    || oStartMethod == null
                    || oEndMethod == null
                    || oValueProperty == null
                    || oCommonListboxField == null
                    )
                {
                    return false;
                }
                return true;
            }
        }

        public ColorEditor Parent { get; protected set; }
        public Control Control { get; protected set; }
        public Control Palette { get; protected set; }
        public Type ControlType { get; protected set; }
        public Type PaletteType { get; protected set; }

        /// <summary>
        /// Returns Color.Empty when invalid, which EditValue treats as no colour chosen.
        /// </summary>
        public Object Value
        {
            get
            {
                if(this.Valid)
                {
                    return this.oValueProperty.GetValue(this.Control, new object[] { });
                }
                return Color.Empty;
            }
        }
    }

}
