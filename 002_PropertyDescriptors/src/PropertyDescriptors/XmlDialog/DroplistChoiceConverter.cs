using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace PropertyDescriptors.XmlDialog
{
    /// <summary>
    /// Offers the Choice objects of a choice property as its drop-down values. A choice is shown by
    /// its description and converted back from that text, or else from its value.
    /// </summary>
    public class DroplistChoiceConverter : TypeConverter
    {
        private List<Choice> oChoices;
        private XmlBaseChoiceProperty oProperty;

        public DroplistChoiceConverter(List<Choice> choices, XmlBaseChoiceProperty property)
        {
            this.oChoices = choices;
            this.oProperty = property;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(this.oChoices);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            return this.oChoices.Find(c => c.ToString() == text) ?? this.oProperty.parse(text) ?? text;
        }
    }
}
