// Stand-in for the macro editor of torneTec.Visualization.PropertyGrid: a text value with a list
// of macros ({%NAME%}) offered while typing. The host's grid draws and edits it with the two cell
// classes; a standard PropertyGrid edits it as text through MacroEditorConverter.
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.Visualization.PropertyGrid
{
    [TypeConverter(typeof(MacroEditorConverter))]
    public class MacroEditorProvider
    {
        /// <summary>The text. Setting it from code does not raise ValueChanged.</summary>
        public string Value { get; set; }

        /// <summary>Raised after an edit has been committed (Value already holds the new text).</summary>
        public event Action<string> ValueChanged;

        /// <summary>The macros offered while editing.</summary>
        public virtual string[] IntelliSenseList
        {
            get { return new string[0]; }
        }

        /// <summary>What an edit cell does on commit: sets Value, then raises ValueChanged.</summary>
        public void Commit(string value)
        {
            Value = value;
            Action<string> handler = ValueChanged;
            if (handler != null)
            {
                handler(value);
            }
        }

        public override string ToString()
        {
            return Value ?? "";
        }
    }

    /// <summary>Marks the cell that draws a MacroEditorProvider in the host's grid.</summary>
    public class MacroEditorOwnerDrawCell { }

    /// <summary>Marks the cell that edits a MacroEditorProvider in the host's grid.</summary>
    public class MacroEditorControlCell { }

    /// <summary>
    /// Lets a standard PropertyGrid show a MacroEditorProvider as its text and commit typed text to
    /// the provider of each edited object (the grid then calls the property setter with it).
    /// </summary>
    public class MacroEditorConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            MacroEditorProvider edited = null;
            if (context != null && context.Instance != null && context.PropertyDescriptor != null)
            {
                object[] instances = context.Instance as object[] ?? new object[] { context.Instance };
                foreach (object instance in instances)
                {
                    PropertyDescriptor property = TypeDescriptor.GetProperties(instance)[context.PropertyDescriptor.Name];
                    MacroEditorProvider provider = property == null ? null : property.GetValue(instance) as MacroEditorProvider;
                    if (provider != null)
                    {
                        provider.Commit(text);
                        edited = provider;
                    }
                }
            }
            if (edited == null)
            {
                edited = new MacroEditorProvider();
                edited.Value = text;
            }
            return edited;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            MacroEditorProvider provider = value as MacroEditorProvider;
            if (destinationType == typeof(string) && provider != null)
            {
                return provider.Value ?? "";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
