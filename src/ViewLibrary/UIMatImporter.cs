using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using torneTec.CSMatIO.Io;
using torneTec.CSMatIO.Types;

namespace torneTec.SignalEditor.ViewLibrary
{
  /// <summary>
  /// Editor for importing the signal value of a signal-value segment from a MAT file. Implemented
  /// for using in property grid.
  /// </summary>
  internal class UIMatImporter : UITypeEditor
  {
    /// <summary>
    /// Edit value with a modal dialog.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    /// <summary>
    /// Runs the import wizard. On Finish the chosen time and data vectors become the signal value
    /// of a new EditParameter; on Cancel the value is returned unchanged.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      IWindowsFormsEditorService editorService = null;
      if (provider != null)
      {
        editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      }
      EditParameter parameter = value as EditParameter;
      if (editorService != null && parameter != null)
      {
        try
        {
          using (FileImportWizard wizard = new FileImportWizard(FileTypes.Mat))
          {
            wizard.AddPage(new SelectFilePage());
            wizard.AddPage(new SelectVectorsPage());
            wizard.HelpRequestedID += delegate(int helpID)
            {
              ViewController.Instance.Adapter.HelpAccess.DisplayHelp(helpID, wizard.Handle.ToInt32());
            };

            if (editorService.ShowDialog(wizard) == DialogResult.OK)
            {
              MatFileReader reader = new MatFileReader(wizard.ResultInfo["FileName"]);
              double[] time = GetVector(reader, wizard.ResultInfo["TimeVector"]);
              double[] data = GetVector(reader, wizard.ResultInfo["DataVector"]);
              ISignalValue signalValue = ViewController.Instance.StimulusAccess.CreateSignalValue(time, data);
              return new EditParameter(signalValue, parameter.DisplayObject, parameter.ParentSegment);
            }
          }
        }
        catch (Exception e)
        {
          MessageAdapter.Instance.SendInternalError(e.ToString());
        }
      }
      return value;
    }

    /// <summary>
    /// A single row is taken as the vector; otherwise the first column of every row is used, as
    /// SelectVectorsPage checks it.
    /// </summary>
    private static double[] GetVector(MatFileReader reader, string name)
    {
      MLDouble array = (MLDouble)reader.GetMLArray(name);
      double[][] values = array.GetArray();
      if (array.M == 1)
      {
        return values[0];
      }
      double[] vector = new double[array.M];
      for (int i = 0; i < array.M; i++)
      {
        vector[i] = values[i][0];
      }
      return vector;
    }
  }
}
