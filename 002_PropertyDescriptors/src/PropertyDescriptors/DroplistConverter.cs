using System.ComponentModel;

namespace PropertyDescriptors
{
    /// <summary>
    /// Offers a fixed list of names as the drop-down values of a string property. When editable
    /// is set, text that is not in the list may be typed as well.
    /// </summary>
    public class DroplistConverter : StringConverter
    {
        private string[] aNames;
        private bool bEditable;

        public DroplistConverter(string[] names, bool editable)
        {
            this.aNames = names;
            this.bEditable = editable;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return !this.bEditable;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(this.aNames);
        }
    }
}
