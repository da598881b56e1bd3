using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Type converter of EditSymbol: the property grid shows the symbol's value text
    /// (ViewHelper.GetValueString); the value itself is changed through UISymbolEditor only.
    /// </summary>
    public class SymbolConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            EditSymbol symbol = value as EditSymbol;
            if (destinationType == typeof(string) && symbol != null)
            {
                return ViewHelper.GetValueString(symbol.DisplayObject);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
