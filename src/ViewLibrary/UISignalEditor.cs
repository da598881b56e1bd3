using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
  /// <summary>
  /// Editor for picking a signal from executable. Implemented for using in property grid.
  /// </summary>
  internal class UISignalEditor : UITypeEditor
  {
    #region Private Member Variables

    /// <summary>
    /// Service interface for Win Forms editor.
    /// </summary>
    private IWindowsFormsEditorService editorService;

    #endregion Private Member Variables

    #region Methods

    /// <summary>
    /// Edit value with drop down.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    /// <summary>
    /// Draw a value in property grid value area. Calls base paint.
    /// </summary>
    /// <param name="e"></param>
    public override void PaintValue(PaintValueEventArgs e)
    {
      base.PaintValue(e);
    }

    /// <summary>
    /// Edit value with drop down in property grid.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      if (provider != null)
      {
        // Without this service the method returns the value unchanged and no drop-down opens.
        editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      }
      if (editorService != null)
      {
        ListBox signalBox = new ListBox();
        Array array = context.Instance as Array;
        // The grid passes the selected objects as an array; only the first one decides which
        // signals are valid. context.Instance must be an array here, or this throws.
        EditSignal signal = array.GetValue(0) as EditSignal;

        ISignalDescription[] validSignals;
        if (signal != null)
        {
          validSignals = ViewHelper.GetValidSignalDescriptions(signal.DataSignal);
        }
        else
        {
          validSignals = ViewHelper.GetValidSignalDescriptions(null);
        }
        signalBox.Items.AddRange(validSignals);
        if (value is ISignalDescription)
        {
          // Preselects the current operand so closing the list without a click keeps it.
          signalBox.SelectedItem = value;
        }

        // Closes the drop-down as soon as a signal is picked, so a single click commits it.
        signalBox.SelectedValueChanged += new EventHandler(signalBox_SelectedValueChanged);
        // Blocks until the drop-down closes; the selection read afterwards becomes the new value.
        editorService.DropDownControl(signalBox);
        value = signalBox.SelectedItem;
        signalBox.Dispose();
      }
      return value;
    }

    /// <summary>
    /// Closes property grid drop down list.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void signalBox_SelectedValueChanged(object sender, EventArgs e)
    {
      this.editorService.CloseDropDown();
    }

    #endregion
  }
}
