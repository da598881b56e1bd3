using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace SignalEditorExample
{
    /// <summary>
    /// The host's property grid shows the selection itself, the object[] that the library hands to
    /// IProperties.SelectObjects: editors and converters get it as context.Instance, each property
    /// is read from and written to every selected object, and what a drop-down editor returns is
    /// always written back, also when it is the same object that it was given; a null (nothing
    /// picked among differing values) is not.
    /// </summary>
    public class SelectionDescriptor : TypeDescriptionProvider
    {
        private readonly PropertyGrid grid;

        public SelectionDescriptor(PropertyGrid grid)
        {
            this.grid = grid;
        }

        public void Show(object[] selection)
        {
            if (selection == null || selection.Length == 0)
            {
                grid.SelectedObject = null;
                return;
            }
            TypeDescriptor.AddProvider(this, selection);
            grid.SelectedObject = selection;
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return new Descriptor((object[])instance, grid);
        }

        private class Descriptor : CustomTypeDescriptor
        {
            private readonly object[] selection;
            private readonly PropertyGrid grid;

            public Descriptor(object[] selection, PropertyGrid grid)
            {
                this.selection = selection;
                this.grid = grid;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(null);
            }

            /// <summary>The properties that all selected objects have.</summary>
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection result = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(selection[0], attributes))
                {
                    if (Array.TrueForAll(selection, o => TypeDescriptor.GetProperties(o, attributes)[property.Name] != null))
                        result.Add(new SelectionProperty(property, selection, grid));
                }
                return result;
            }
        }

        private class SelectionProperty : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;
            private readonly object[] selection;
            private readonly PropertyGrid grid;

            public SelectionProperty(PropertyDescriptor inner, object[] selection, PropertyGrid grid)
                : base(inner)
            {
                this.inner = inner;
                this.selection = selection;
                this.grid = grid;
            }

            public override Type ComponentType { get { return typeof(object[]); } }
            public override bool IsReadOnly { get { return inner.IsReadOnly; } }
            public override Type PropertyType { get { return inner.PropertyType; } }
            public override TypeConverter Converter { get { return inner.Converter; } }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }

            /// <summary>The value of one selected object, or the one shared by all of them, else null.</summary>
            public override object GetValue(object component)
            {
                if (!(component is object[]))
                    return Own(component).GetValue(component);
                object value = inner.GetValue(selection[0]);
                return Array.TrueForAll(selection, o => Equals(Own(o).GetValue(o), value)) ? value : null;
            }

            public override void SetValue(object component, object value)
            {
                foreach (object o in selection)
                    Own(o).SetValue(o, value);
            }

            /// <summary>The object's own descriptor of this property: selected objects may differ in type.</summary>
            private PropertyDescriptor Own(object o)
            {
                return TypeDescriptor.GetProperties(o)[inner.Name];
            }

            public override object GetEditor(Type editorBaseType)
            {
                UITypeEditor editor = inner.GetEditor(editorBaseType) as UITypeEditor;
                return editor == null ? null : new CommittingEditor(editor, this);
            }

            private class CommittingEditor : UITypeEditor
            {
                private readonly UITypeEditor editor;
                private readonly SelectionProperty property;

                public CommittingEditor(UITypeEditor editor, SelectionProperty property)
                {
                    this.editor = editor;
                    this.property = property;
                }

                public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
                {
                    return editor.GetEditStyle(context);
                }

                public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
                {
                    object result = editor.EditValue(context, provider, value);
                    if (result != null)
                        property.SetValue(context.Instance, result);
                    property.grid.Refresh();
                    // Mono's drop-down gives no control the focus back, so keys reach no window.
                    property.grid.Focus();
                    // The value as it is now, so that the grid has nothing left to write.
                    return property.GetValue(context.Instance);
                }
            }
        }
    }
}
