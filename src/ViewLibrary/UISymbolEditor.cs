/*
 * Supplies a drop-down property-grid editor for EditSymbol values. EditValue uses the value itself
 * if it is an EditSymbol; otherwise it reads the edited property from each selected EditSegment
 * until one yields an EditSymbol. It then shows a SymbolEditControl through the
 * IWindowsFormsEditorService. On OK, the control's result is stored in the symbol's ResultObject
 * and that symbol is returned; in any other case the original value comes back. The service is
 * kept in a field so the button handler can close the drop-down.
 */
using System;
using System.Windows.Forms;

using torneTec.SignalEditor.ViewLibrary;
using torneTec.SignalEditor.Messages;

namespace torneTec.SignalEditor.ViewLibrary
{
    class UISymbolEditor : System.Drawing.Design.UITypeEditor
    {
        private System.Windows.Forms.Design.IWindowsFormsEditorService editorService = null;

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
        }

        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            base.PaintValue(e);
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                this.editorService = provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Design.IWindowsFormsEditorService;
            }

            if (editorService != null)
            {
                EditSymbol symbol = null;

                try
                {
                    if (value is EditSymbol)
                    {
                        symbol = (EditSymbol)value;
                    }
                    else if (context != null)
                    {
                        // context.Instance is cast to an object array, which covers several
                        // selected segments; the first segment whose property holds an EditSymbol
                        // wins.
                        object[] instances = (object[])(context.Instance);
                        foreach (EditSegment segment in instances)
                        {
                            object valueFromProperty = context.PropertyDescriptor.GetValue(segment);
                            symbol = valueFromProperty as EditSymbol;
                            if (symbol != null)
                            {
                                break;
                            }
                        }
                    }

                    if (symbol != null)
                    {
                        SymbolEditControl control = new SymbolEditControl(symbol);
                        control.ButtonClicked += new EventHandler(symbolEditControl_ButtonClicked);

                        // Does not return until the drop-down closes, either through the control's
                        // button and the handler below or through the grid itself.
                        editorService.DropDownControl(control);

                        if (control.Result == DialogResult.OK)
                        {
                            symbol.ResultObject = control.GetResultObject();
                            control.Dispose();
                            return symbol;
                        }
                        control.Dispose();
                    }
                }
                catch (Exception e)
                {
                    // Any exception is reported as an internal error, and the unchanged value is
                    // returned below.
                    MessageAdapter.Instance.SendInternalError(e.ToString());
                }
            }
            return value;
        }

        private void symbolEditControl_ButtonClicked(object sender, EventArgs e)
        {
            if (editorService != null)
            {
                editorService.CloseDropDown();
            }
        }
    }
}
