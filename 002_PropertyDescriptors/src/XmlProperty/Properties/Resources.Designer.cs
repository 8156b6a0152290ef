namespace XmlProperty.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx, the images and icons of the property editor and
    /// the message list.
    /// </summary>
    internal static class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("XmlProperty.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap categorize => (System.Drawing.Bitmap)ResourceManager.GetObject("categorize");
        internal static System.Drawing.Bitmap alphabetical => (System.Drawing.Bitmap)ResourceManager.GetObject("alphabetical");
        internal static System.Drawing.Bitmap viewProperties => (System.Drawing.Bitmap)ResourceManager.GetObject("viewProperties");
        internal static System.Drawing.Bitmap param_export2 => (System.Drawing.Bitmap)ResourceManager.GetObject("param_export2");
        internal static System.Drawing.Bitmap param_import2 => (System.Drawing.Bitmap)ResourceManager.GetObject("param_import2");
        internal static System.Drawing.Bitmap error2 => (System.Drawing.Bitmap)ResourceManager.GetObject("error2");
        internal static System.Drawing.Bitmap warning2 => (System.Drawing.Bitmap)ResourceManager.GetObject("warning2");
        internal static System.Drawing.Bitmap message2 => (System.Drawing.Bitmap)ResourceManager.GetObject("message2");
        internal static System.Drawing.Bitmap collapse => (System.Drawing.Bitmap)ResourceManager.GetObject("collapse");
        internal static System.Drawing.Bitmap expand => (System.Drawing.Bitmap)ResourceManager.GetObject("expand");

        internal static System.Drawing.Icon message_icon => (System.Drawing.Icon)ResourceManager.GetObject("message_icon");
        internal static System.Drawing.Icon warning_icon => (System.Drawing.Icon)ResourceManager.GetObject("warning_icon");
        internal static System.Drawing.Icon error_icon => (System.Drawing.Icon)ResourceManager.GetObject("error_icon");
        internal static System.Drawing.Icon file_icon => (System.Drawing.Icon)ResourceManager.GetObject("file_icon");
    }
}
