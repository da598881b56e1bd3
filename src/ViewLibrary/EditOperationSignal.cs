/*
 * Exposes an operation signal's two operands and its operation type as property grid entries, on
 * top of the common signal properties from EditSignal. The constructor keeps the control's model
 * as an IOperationSignalDescription. The operand setters wrap each change in a SetSignalCommand
 * and run it through ExecutePropertySetCommand, so a successful change becomes undoable. The
 * operation setter writes to the model directly.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
  /// <summary>
  /// Class for property grid with properties for an operation signal.
  /// </summary>
  public class EditOperationSignal:EditSignal
  {
    #region Private Member Variables

    /// <summary>
    /// Data signal
    /// </summary>
    private IOperationSignalDescription dataSignal = null;

    #endregion

    #region Methods

    /// <summary>
    /// Get or set left signal.
    /// </summary>
    [Editor(typeof(UISignalEditor), typeof(UITypeEditor))]
    [SortOrder(10)]
    [LocalizableCategoryAttribute("IDS_Category_Signal_Operation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 8)]
    [LocalizableDisplayName("IDS_Display_Name_Signal_Operand1", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDescriptionAttribute("IDS_Description_Signal_Operand1", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [HelpID(578813958)]
    public object LeftSignal
    {
      get
      {
        // Reads straight from the model, so the grid shows the current operand, including after an
        // undo.
        return dataSignal.LeftSignal;
      }
      set
      {
        try
        {
          // A value that is not an ISignalDescription becomes null here; true selects the left
          // operand, matching false in RightSignal.
          SetSignalCommand command = new SetSignalCommand(dataSignal, true, value as ISignalDescription);
          ExecutePropertySetCommand(command);
        }
        catch (Exception ex)
        {
          // Any exception from building or running the command is reported as an internal error
          // instead of reaching the property grid.
          MessageAdapter.Instance.SendInternalError(ex.ToString());
        }
      }
    }

    /// <summary>
    /// Get or set right signal.
    /// </summary>
    [LocalizableCategoryAttribute("IDS_Category_Signal_Operation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 8)]
    [SortOrder(9)]
    [Editor(typeof(UISignalEditor), typeof(UITypeEditor))]
    [LocalizableDisplayName("IDS_Display_Name_Signal_Operand2", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDescriptionAttribute("IDS_Description_Signal_Operand2", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [HelpID(578813959)]
    public object RightSignal
    {
      get
      {
        return dataSignal.RightSignal;
      }
      set
      {
        try
        {
          // Same as LeftSignal, but false makes the command target the right operand.
          SetSignalCommand command = new SetSignalCommand(dataSignal, false, value as ISignalDescription);
					ExecutePropertySetCommand(command);
        }
        catch (Exception ex)
        {
          MessageAdapter.Instance.SendInternalError(ex.ToString());
        }
      }
    }

    /// <summary>
    /// Set or get signal operation.
    /// </summary>
    [SortOrder(8)]
    [HelpID(578813960)]
    [LocalizableCategoryAttribute("IDS_Category_Signal_Operation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 8)]
    [LocalizableDisplayName("IDS_Display_Name_Signal_Operation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDescriptionAttribute("IDS_Description_Signal_Operation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    public LocalizableOperationTypes SignalOperation
    {
      get
      {
        // Enum casts keep the numeric value, so this relies on LocalizableOperationTypes and the
        // model's OperationTypes sharing values member by member.
        return (LocalizableOperationTypes)dataSignal.Operation;
      }
      set
      {
        // Writes to the model without a command, so this change is not put on the undo list,
        // unlike the operand changes.
        dataSignal.Operation = (ASAM.HILAPI.Interfaces.Common.Signal.Enum.OperationTypes)value;
      }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Constructor.
    /// </summary>
    public EditOperationSignal ( SignalDescriptionControl graphicSignal )
      : base( graphicSignal )
    {
      // Null when the control's model is not an operation signal; the getters above would then
      // throw a NullReferenceException.
      dataSignal = graphicSignal.DataSignal as IOperationSignalDescription;
    }

    #endregion
  }
}
