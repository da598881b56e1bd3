/*
 * Adds a segment signal's loop count and two display switches to the common signal properties.
 * Loop count edits go through a SetSignalLoopCountCommand and the shared ExecutePropertySetCommand
 * so they can be undone, and only values in range are accepted. The display switches are written
 * straight to the graphic control held by EditSignal, and any exception is reported through
 * MessageAdapter.
 */
using System;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
  /// <summary>
  /// Class for property grid with properties for a segment signal.
  /// </summary>
  public class EditSegmentSignal:EditSignal
  {
    #region Private Member Variables

    /// <summary>
    /// Data signal
    /// </summary>
    private HILAPI.torneTec.Extensions.IDSSegmentSignalDescription dataSignal = null;

    #endregion

    #region Methods

    /// <summary>
    /// Get or set loop count. Values outside the valid range are ignored.
    /// </summary>
    [LocalizableCategoryAttribute("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]
    [LocalizableDisplayName("IDS_Display_Name_Signal_LoopCount", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDescriptionAttribute("IDS_Description_Signal_LoopCount", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [HelpID(578814001)]
    [SortOrder(10)]
    public uint LoopCount
    {
      get
      {
        // Read from the model on each access, so an undone loop count change shows up at the next
        // grid refresh.
        return dataSignal.LoopCount;
      }
      set
      {
        // Accepts 1 through 2147483646. A 0, or any value from int.MaxValue upward, is dropped
        // silently, and the getter then still returns the unchanged model value.
        if (value >= 1 && value < int.MaxValue)
        {
          SetSignalLoopCountCommand command = new SetSignalLoopCountCommand(dataSignal, value);
          ExecutePropertySetCommand(command);
        }
      }
    }

    /// <summary>
    /// Set or get all segment representation.
    /// </summary>
    [LocalizableCategoryAttribute("IDS_Category_Signal_Display", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 5)]
    [SortOrder(10)]
    [HelpID(578813954)]
    [LocalizableDisplayNameAttribute("IDS_Display_Name_Signal_ShowSegmentParams", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDescriptionAttribute("IDS_Description_Signal_ShowSegmentParams", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    public bool ShowSegmentParameters
    {
      get
      {
        // False is returned when no control is attached, the same default BlockRepresentation and
        // ShowGrid use.
        if ( graphicSignal == null )
        {
          return false;
        }
        else
        {
          return graphicSignal.ShowSegmentParameters;
        }
      }
      set
      {
        if ( graphicSignal != null )
        {
          try
          {
            // Changes a display setting of the control only, not the signal model, so no undo
            // command is created.
            graphicSignal.ShowSegmentParameters = value;
          }
          catch (Exception ex)
          {
            // Errors are logged as internal errors and not rethrown, so the grid stays usable.
            MessageAdapter.Instance.SendInternalError(ex.ToString());
          }
        }
      }
    }

    /// <summary>
    /// Set or get block representation.
    /// </summary>
    [LocalizableCategoryAttribute("IDS_Category_Signal_Display", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 5)]
    [SortOrder(7)]
    [LocalizableDisplayNameAttribute("IDS_Display_Name_Signal_BlockRepr", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDescriptionAttribute("IDS_Description_Signal_BlockRepr", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [HelpID(578813956)]
    public bool BlockRepresentation
    {
      get
      {
        if ( graphicSignal == null )
        {
          return false;
        }
        else
        {
          return graphicSignal.BlockRepresentation;
        }
      }
      set
      {
        if ( graphicSignal != null )
        {
          try
          {
            // Same pattern as ShowSegmentParameters: a view-only change with no undo entry.
            graphicSignal.BlockRepresentation = value;
          }
          catch (Exception ex)
          {
            MessageAdapter.Instance.SendInternalError(ex.ToString());
          }
        }
      }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Constructor.
    /// </summary>
    public EditSegmentSignal ( SignalDescriptionControl graphicSignal )
      : base( graphicSignal )
    {
      // Null if the control's model is not this segment type; LoopCount would then throw on
      // access.
      dataSignal = graphicSignal.DataSignal as HILAPI.torneTec.Extensions.IDSSegmentSignalDescription;
    }

    #endregion
  }
}
