/*
 * Shows a folder picker. On Windows version 6 or later it drives the Windows Forms
 * OpenFileDialog's internal Vista dialog through reflection with the pick-folders option set;
 * otherwise it falls back to a FolderBrowserDialog. The static constructor looks up the internal
 * types, the option flag and seven methods once, and sets bIsSupported only when every lookup
 * succeeds. Each instance then creates one of the two dialogs based on that flag. ShowDialog
 * builds the native dialog, applies options, hooks an events object, shows the dialog and unhooks
 * it, while Title and Folder route to whichever dialog exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

namespace PropertyDescriptors
{
	public class FolderDialog : Component
	{
		/// <summary>
		/// Nested VistaDialogEvents type of FileDialog; ShowDialog constructs an instance of it
		/// with the OpenFileDialog and passes it to Advise.
		/// </summary>
		private static Type oDialogEventTypes = null;
        private static MethodInfo oGetOptions = null;
        private static MethodInfo oSetOptions = null;
        private static MethodInfo oCreateVistaDialog = null;
        private static MethodInfo oOnBeforeVistaDialog = null;
        private static MethodInfo oAdvise = null;
        private static MethodInfo oUnadvise = null;
        private static MethodInfo oShow = null;
        /// <summary>
        /// Read from the internal FOS enum; if the lookup never reaches it, it stays 0 and OR-ing
        /// it into the options changes nothing.
        /// </summary>
        private static uint FOS_PICKFOLDERS = 0;

        /// <summary>
        /// Set to true only as the last step of the static constructor; the instance constructor
        /// uses it to choose between the Vista path and FolderBrowserDialog.
        /// </summary>
        private static bool bIsSupported = false;

        static FolderDialog()
        {
            // Any reflection failure here, such as a failed load or an invalid cast, is swallowed,
            // which leaves bIsSupported false so instances fall back to FolderBrowserDialog.
            try
            {
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    Assembly asWinForms = null;

                    // Matches the referenced assembly by name prefix, so the version and key parts
                    // of the full name do not affect the match.
                    AssemblyName[] rasn = Assembly.GetExecutingAssembly().GetReferencedAssemblies();
                    foreach (AssemblyName an in rasn)
                    {
                        if (an.FullName.StartsWith("System.Windows.Forms"))
                        {
                            asWinForms = Assembly.Load(an);
                            break;
                        }
                    }
                    // Every early return from here on leaves bIsSupported false.
                    if (asWinForms == null)
                        return;

                    Type oFileDialogType = typeof(FileDialog);
                    Type oOpenFileDialogType = typeof(OpenFileDialog);
                    // FileDialogNative is not public, so it is fetched by name from the loaded
                    // assembly rather than with typeof.
                    Type oFileDialogNative = asWinForms.GetType("System.Windows.Forms.FileDialogNative");
                    if (oFileDialogNative == null)
						return;
                    Type oIFileDialog = oFileDialogNative.GetNestedType("IFileDialog", BindingFlags.Public | BindingFlags.NonPublic);
                    if (oIFileDialog == null)
						return;
                    // Assigned before later checks that can still fail, but it is only used in
                    // ShowDialog's Vista branch, which runs only when bIsSupported was set.
                    oDialogEventTypes = oFileDialogType.GetNestedType("VistaDialogEvents", BindingFlags.NonPublic | BindingFlags.Public);
                    if (oDialogEventTypes == null)
						return;
                    Type oFOS = oFileDialogNative.GetNestedType("FOS", BindingFlags.Public | BindingFlags.NonPublic);
                    if (oFOS == null)
						return;

                    FieldInfo oFP_PICKFOLDERS = oFOS.GetField("FOS_PICKFOLDERS");
                    if (oFP_PICKFOLDERS == null)
						return;
                    // GetValue(null) reads the static enum field. The cast unboxes to uint, which
                    // requires the enum's underlying type to be uint; otherwise the
                    // InvalidCastException lands in the outer catch.
                    FOS_PICKFOLDERS = (uint)oFP_PICKFOLDERS.GetValue(null);

                    BindingFlags bfFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
                    // GetOptions is taken from the managed FileDialog, while SetOptions, Advise,
                    // Unadvise and Show come from the native IFileDialog interface. ShowDialog
                    // reads the managed options and writes them to the native object.
                    oGetOptions = oFileDialogType.GetMethod("GetOptions", bfFlags);
                    oSetOptions = oIFileDialog.GetMethod("SetOptions", bfFlags);
                    oCreateVistaDialog = oOpenFileDialogType.GetMethod("CreateVistaDialog", bfFlags);
                    oOnBeforeVistaDialog = oOpenFileDialogType.GetMethod("OnBeforeVistaDialog", bfFlags);
                    oAdvise = oIFileDialog.GetMethod("Advise", bfFlags);
                    oUnadvise = oIFileDialog.GetMethod("Unadvise", bfFlags);
                    oShow = oIFileDialog.GetMethod("Show", bfFlags);

                    if ((oGetOptions == null) ||
                        (oSetOptions == null) ||
                        (oSetOptions == null) ||
                        (oCreateVistaDialog == null) ||
                        (oOnBeforeVistaDialog == null) ||
                        (oAdvise == null) ||
                        (oUnadvise == null) ||
                        (oShow == null)
                        )
                    {
                        return;
                    }

                    bIsSupported = true;
                }
            }
            catch (Exception)
            {
            }
        }

		 /// <summary>
		 /// Invokes the instance method on dlg and unboxes its result; it returns 0 if the method
		 /// was not resolved.
		 /// </summary>
		 private static uint GetOptions(FileDialog dlg)
        {
            if (oGetOptions != null)
                return (uint)oGetOptions.Invoke(dlg, new object[] { });
            return 0;
        }

        /// <summary>
        /// dlg here is the native dialog object returned by CreateVistaDialog, not the
        /// OpenFileDialog; the call does nothing if the method was not resolved.
        /// </summary>
        private static void SetOptions(object dlg, uint options)
        {
            if (oSetOptions != null)
                oSetOptions.Invoke(dlg, new object[] { options });
        }

        private static object CreateVistaDialog(OpenFileDialog dlg)
        {
            if (oCreateVistaDialog != null)
                return oCreateVistaDialog.Invoke(dlg, new object[] { });
            return 0;
        }

        private static void OnBeforeVistaDialog(OpenFileDialog dlg, object dlg2)
        {
            if (oOnBeforeVistaDialog != null)
                oOnBeforeVistaDialog.Invoke(dlg, new object[] { dlg2 });
        }

        /// <summary>
        /// The second parameter is an out argument. Reflection writes it back into the args array,
        /// so the cookie is read from args[1] after Invoke. For example, args starts as {events,
        /// 0u}, and after the call args[1] holds the cookie that ShowDialog later passes to
        /// Unadvise.
        /// </summary>
        private static uint Advise(object dlg, object events)
        {
            if (oAdvise != null)
            {
                uint num = 0;
                object[] args = new object[] { events, num };
                oAdvise.Invoke(dlg, args);
                return (uint)args[1];
            }
            return 0;
        }

        private static void Unadvise(object dlg, uint num)
        {
            if (oUnadvise != null)
                oUnadvise.Invoke(dlg, new object[] { num });
        }

        /// <summary>
        /// Passes a zero owner window. A result of 0 maps to OK, 1 or the cancelled HRESULT that
        /// the dialog gives when the user cancels maps to Cancel, and any other HRESULT maps to
        /// None.
        /// </summary>
        private static DialogResult Show(object dlg)
        {
            if (oShow != null)
            {
                int iResult = (int)oShow.Invoke(dlg, new object[] { new IntPtr(0) });
                switch (iResult)
                {
                    case 0:
                        return DialogResult.OK;

                    case 1:
                    // unchecked is needed because the hex literal exceeds int.MaxValue; it
                    // reinterprets those bits as the negative int that the boxed result will hold.
                    case unchecked((int)0x800704C7):
                        return DialogResult.Cancel;
                }
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Tries only the public constructors, in the order reflection returns them. It gives the
        /// first instance whose constructor accepts the arguments without throwing, and returns
        /// null if none does.
        /// </summary>
        private static object Create(Type type, params object[] parameters)
        {
            foreach (ConstructorInfo ci in type.GetConstructors())
            {
                object oRetval = null;
                try
                {
                    oRetval = ci.Invoke(parameters);
                }
                catch
                {
                    continue;
                }
                return oRetval;
            }
            return null;
        }
        
		/// <summary>
		/// The constructor sets at most one of these two. Every member checks the OpenFileDialog
		/// first, and if both are null the members return None or an empty string.
		/// </summary>
		private OpenFileDialog oOpenFileDialog = null;
        private FolderBrowserDialog oDefaultDialog = null;
        public FolderDialog()
        {
            try
            {
                // Chooses the dialog from the flag the static constructor computed once for the
                // process.
                if (bIsSupported)
                {
                    oOpenFileDialog = new OpenFileDialog();
                    // Not really thrilled about this but there really
                    // isn't a better way
                    oOpenFileDialog.Filter = "Folders|";
                    // Uses the current directory as it is when this instance is built, not when it
                    // is shown.
                    oOpenFileDialog.InitialDirectory = Environment.CurrentDirectory;
                    oOpenFileDialog.AddExtension = false;
                    // Turned off so that a chosen folder path is not rejected as a missing file.
                    oOpenFileDialog.CheckFileExists = false;
                    oOpenFileDialog.DereferenceLinks = true;
                    oOpenFileDialog.Multiselect = false;
                }
                else
                {
                    oDefaultDialog = new FolderBrowserDialog();
                }
                
            }
            catch (Exception x)
            {
                // Failures are only traced. That can leave both dialogs null, in which case
                // ShowDialog returns None.
                Trace.WriteLine(x.Message);
            }
        }

        public DialogResult ShowDialog()
        {
            if (oOpenFileDialog != null)
            {
                // The order matters: the native dialog must exist before OnBeforeVistaDialog is
                // given it, the options are written after that call, and events are advised before
                // Show and unadvised after it.
                object dlg2 = CreateVistaDialog(oOpenFileDialog);
                OnBeforeVistaDialog(oOpenFileDialog, dlg2);
                uint num = GetOptions(oOpenFileDialog);
                // OR keeps every flag GetOptions returned and adds the pick-folders flag.
                num |= FOS_PICKFOLDERS;
                SetOptions(dlg2, num);
                // Create can return null if no public constructor accepts the OpenFileDialog; that
                // null is then passed to Advise.
                object events = Create(oDialogEventTypes, oOpenFileDialog);
                uint unum = Advise(dlg2, events);

                DialogResult retval = DialogResult.None;

                try
                {
                    retval = Show(dlg2);
                }
                finally
                {
                    Unadvise(dlg2, unum);
                    GC.KeepAlive(events);
                }

                return retval;
            }
            if (oDefaultDialog != null)
            {
                return oDefaultDialog.ShowDialog();
            }
            return DialogResult.None;
        }

        /// <summary>
        /// The DefaultValue attribute is only metadata; nothing in this class assigns that text to
        /// either dialog.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Title")]
        [Description("The title of the dialog")]
        [DefaultValue("Select a Folder")]
        public string Title
        {
            get
            {
                if (oOpenFileDialog != null)
                {
                    return oOpenFileDialog.Title;
                }
                else if (oDefaultDialog != null)
                {
                    return oDefaultDialog.Description;
                }
                else
                {
                    return "";
                }
            }
            // Writes to whichever dialog exists and does nothing if neither was created.
            set
            {
                if (oOpenFileDialog != null)
                {
                    oOpenFileDialog.Title = value;
                }
                if (oDefaultDialog != null)
                {
                    oDefaultDialog.Description = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Folder Path")]
        [Description("The selected folder of the dialog")]
        [DefaultValue("")]
        public string Folder
        {
            get
            {
                if (oOpenFileDialog != null)
                {
                    return oOpenFileDialog.FileName;
                }
                else if (oDefaultDialog != null)
                {
                    return oDefaultDialog.SelectedPath;
                }
                else
                {
                    return "";
                }
            }
            // A path that does not exist is replaced by the current directory. For example,
            // setting a missing folder stores Environment.CurrentDirectory instead.
            // Directory.Exists is false for null or empty input, so those cases get the current
            // directory too.
            set
            {
                string s = value;
                if (false == Directory.Exists(s))
                {
                    s = Environment.CurrentDirectory;
                }

                if (oOpenFileDialog != null)
                {
                    oOpenFileDialog.FileName = s;
                }
                if (oDefaultDialog != null)
                {
                    oDefaultDialog.SelectedPath = s;
                }
            }
        }
	}
}
