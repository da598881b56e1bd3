/*
 * Backs the property grid for any signal by pairing the graphic SignalDescriptionControl with its
 * ISignalDescription model and exposing name, comment, caption and display options. Model edits
 * are wrapped in command objects and run by ExecutePropertySetCommand, which adds each successful
 * command to the CommandManager undo list; derived editors use the same method. Display options go
 * straight to the control. The caption is edited through a SignalMacroEditorProvider whose
 * ValueChanged event writes the new caption back as a command and refreshes the grid.
 */
using System;
using System.ComponentModel;
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
  /// <summary>
  /// Class for property grid with all signal common properties.
  /// </summary>
  public class EditSignal
  {
    #region Constants

    /// <summary>
    /// Prefix for category.
    /// </summary>
    public const string cat = "IDS_Category_Signal_";

    /// <summary>
    /// General category.
    /// </summary>
    public const string catGeneral = "IDS_Category_Signal_General";

    /// <summary>
    /// Display category.
    /// </summary>
    public const string catDisplay = "IDS_Category_Signal_Display";

    /// <summary>
    /// Prefix for display.
    /// </summary>
    public const string dispSignal = "IDS_Display_Name_Signal_";

    /// <summary>
    /// Prefix for description.
    /// </summary>
    public const string descrSignal = "IDS_Description_Signal_";

    /// <summary>
    /// Name property.
    /// </summary>
    public const string propName = "Name";

    /// <summary>
    /// Comment property.
    /// </summary>
    public const string propComment = "Comment";

    /// <summary>
    /// Operation category.
    /// </summary>
    public const string catOperation = "IDS_Category_Signal_Operation";

    /// <summary>
    /// Operand property.
    /// </summary>
    public const string propOperand1 = "Operand1";

    /// <summary>
    /// Operand property.
    /// </summary>
    public const string propOperand2 = "Operand2";

    /// <summary>
    /// Operation property.
    /// </summary>
    public const string propOperation = "Operation";

    /// <summary>
    /// Segment representation property.
    /// </summary>
    public const string propShowSegParam = "ShowSegmentParams";

    /// <summary>
    /// Synchronize X axis.
    /// </summary>
    public const string propSyncX = "SyncXAxis";

    /// <summary>
    /// Block or zero order representation
    /// </summary>
    public const string propBlockRepr = "BlockRepr";

    /// <summary>
    /// Show grid
    /// </summary>
    public const string propShowGrid = "ShowGrid";

    /// <summary>
    /// LoopCount property
    /// </summary>
    public const string propLoopCount = "LoopCount";

    /// <summary>
    /// Caption
    /// </summary>
    public const string propCaption = "Caption";

    #endregion Constants

    #region Protected Member Variables

    /// <summary>
    /// Graphical representation of signal.
    /// </summary>
    protected SignalDescriptionControl graphicSignal = null;

    #endregion Protected Member Variables

    #region Private Member Variables

    /// <summary>
    /// Signal model.
    /// </summary>
    ISignalDescription dataSignal = null;

    /// <summary>
    /// One provider per editor, created in the constructor. The Caption getter loads the current
    /// caption into this same instance on every read, and its ValueChanged handler writes edits
    /// back.
    /// </summary>
    private MacroEditorProvider m_MacroEditorProvider = null;

    #endregion Private Member Variables

    #region Internals

    /// <summary>
    /// Get data signal.
    /// </summary>
    [Browsable(false)]
    internal ISignalDescription DataSignal
    {
      get
      {
        // Lets UISignalEditor and derived editors reach the model; Browsable(false) hides it from
        // the grid.
        return dataSignal;
      }
    }

    /// <summary>
    /// Execute command and undo command for undo command.
    /// </summary>
    /// <param name="command"></param>
    /// <returns></returns>
    internal bool ExecutePropertySetCommand(ICommandObject command)
    {
      // Do reports whether the change happened, and only then is the command put on the undo list,
      // so a command returning false leaves the list untouched. The callers in these editors
      // ignore the returned flag.
      bool executed = command.Do();
      if (executed)
      {
        CommandManager.Instance.AddUndoCommand(command);
      }
      return executed;
    }

    #endregion Internals

    #region Methods

    [LocalizableDescriptionAttribute("IDS_Description_Signal_Caption", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [torneTec.Visualization.HelpID(578814002)]
    [OwnerDrawCell(typeof(MacroEditorOwnerDrawCell))]
    [SortOrder(10)]
    [EditControlCell(typeof(MacroEditorControlCell))]
    [LocalizableCategoryAttribute("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]
    [LocalizableDisplayName("IDS_Display_Name_Signal_Caption", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    public MacroEditorProvider Caption
    {
      get
      {
        // Reloads the caption from the model on every read so the editor shows the current value,
        // for example after an undo. The hard cast throws InvalidCastException if the model is not
        // an IDSSignalDescription.
        m_MacroEditorProvider.Value = ((HILAPI.torneTec.Extensions.IDSSignalDescription)dataSignal).Caption;
        return m_MacroEditorProvider;
      }
      // Nothing is stored here; caption changes take effect through the provider's ValueChanged
      // event handled below.
      set
      {
      }
    }

    /// <summary>
    /// Called once from the constructor after dataSignal is set, so the subscription exists before
    /// the grid first edits the caption.
    /// </summary>
    private void InitMacroEditorProvider()
    {
      m_MacroEditorProvider = new SignalMacroEditorProvider();
      m_MacroEditorProvider.ValueChanged += m_MacroEditorProvider_ValueChanged;
    }

    /// <summary>
    /// Works from the provider's current Value rather than the newValue argument. Models that are
    /// not an IDSSignalDescription are ignored. When the caption changes, the command keeps the
    /// current name and comment so only the caption changes.
    /// </summary>
    void m_MacroEditorProvider_ValueChanged(string newValue)
    {
      HILAPI.torneTec.Extensions.IDSSignalDescription dsSignal = dataSignal as HILAPI.torneTec.Extensions.IDSSignalDescription;
      string oldCaption = "";

      if (dsSignal != null)
      {
        oldCaption = dsSignal.Caption;

        //replace spaces within the macros
        m_MacroEditorProvider.Value = (m_MacroEditorProvider.Value).Replace(" ", "_");

        // The comparison runs after spaces became underscores. With a stored "a_b", typing "a b"
        // gives "a_b", which is equal, so no command is created.
        if (oldCaption != m_MacroEditorProvider.Value)
        {
          SetSignalAttibuteCommand command = new SetSignalAttibuteCommand(dataSignal, dataSignal.Name, dataSignal.Comment, m_MacroEditorProvider.Value);
          ExecutePropertySetCommand(command);
          // Refreshes the grid so it shows the caption as stored, underscores included.
          ViewController.Instance.Adapter.Properties.Refresh();
        }
      }
    }

    /// <summary>
    /// Set or get comment.
    /// </summary>
    [LocalizableDescriptionAttribute("IDS_Description_Signal_Comment", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [SortOrder(5)]
    [LocalizableDisplayName("IDS_Display_Name_Signal_Comment", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableCategoryAttribute("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]
    [HelpID(578813952)]
    public string Comment
    {
      get
      {
        return dataSignal.Comment;
      }
      set
      {
        // The command sets name, comment and caption together, so the current name and caption are
        // passed back unchanged and only the comment changes.
        SetSignalAttibuteCommand command = new SetSignalAttibuteCommand(dataSignal, dataSignal.Name,
          value, ((HILAPI.torneTec.Extensions.IDSSignalDescription)dataSignal).Caption);
        ExecutePropertySetCommand(command);
      }
    }

    /// <summary>
    /// Set or get name.
    /// </summary>
    [HelpID(578813953)]
    [SortOrder(10)]
    [LocalizableDisplayName("IDS_Display_Name_Signal_Name", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDescriptionAttribute("IDS_Description_Signal_Name", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableCategoryAttribute("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]
    [ReadOnly(true)]
    public string Name
    {
      get
      {
        return dataSignal.Name;
      }
      set
      {
        // ReadOnly(true) stops the property grid from editing the name; code can still set it,
        // with the comment and caption carried over unchanged.
        SetSignalAttibuteCommand command = new SetSignalAttibuteCommand(dataSignal, value,
          dataSignal.Comment, ((HILAPI.torneTec.Extensions.IDSSignalDescription)dataSignal).Caption);
        ExecutePropertySetCommand(command);
      }
    }

    /// <summary>
    /// Set or get synchronized x axis.
    /// </summary>
    [SortOrder(8)]
    [LocalizableDisplayName("IDS_Display_Name_Signal_SyncXAxis", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDescriptionAttribute("IDS_Description_Signal_SyncXAxis", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [HelpID(578813955)]
    [LocalizableCategoryAttribute("IDS_Category_Signal_Display", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 5)]
    public bool SynchronizedXAxis
    {
      get
      {
        if (graphicSignal == null)
        {
          // With no control the axis counts as synchronized, while the other display options
          // default to false.
          return true;
        }
        return graphicSignal.IsSynchronizedXAxis;
      }
      set
      {
        if (graphicSignal != null)
        {
          try
          {
            // A view-only setting on the control, so there is no command and no undo entry;
            // exceptions are reported, not rethrown.
            graphicSignal.IsSynchronizedXAxis = value;
          }
          catch (Exception ex)
          {
            MessageAdapter.Instance.SendInternalError(ex.ToString());
          }
        }
      }
    }

    /// <summary>
    /// Set or get grid between background bars are enabled.
    /// </summary>
    [LocalizableDescriptionAttribute("IDS_Description_Signal_ShowGrid", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableDisplayName("IDS_Display_Name_Signal_ShowGrid", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
    [LocalizableCategoryAttribute("IDS_Category_Signal_Display", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 5)]
    [HelpID(578813957)]
    [SortOrder(6)]
    public bool ShowGrid
    {
      get
      {
        if (graphicSignal == null)
        {
          return false;
        }
        return graphicSignal.ShowGrid;
      }
      set
      {
        if (graphicSignal != null)
        {
          try
          {
            graphicSignal.ShowGrid = value;
          }
          catch (Exception ex)
          {
            MessageAdapter.Instance.SendInternalError(ex.ToString());
          }
        }
      }
    }

    #endregion Methods

    #region Construction

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="graphicSignal"></param>
    public EditSignal(SignalDescriptionControl graphicSignal)
    {
      // graphicSignal must not be null because the next line reads its model. dataSignal has to be
      // set before InitMacroEditorProvider, since the caption handler reads it.
      this.graphicSignal = graphicSignal;
      dataSignal = graphicSignal.DataSignal;
      InitMacroEditorProvider();
    }

    #endregion Construction

    #region Member Functions

    /// <summary>
    /// Get string for property grid.
    /// </summary>
    /// <returns>string with signal name</returns>
    public override string ToString()
    {
      // The grid shows an editor object by its signal name.
      return Name;
    }
    #endregion Member Functions
  }


  /// <summary>
  /// Macro support for the PG, shows only Signal relevant Macros (not Engine Data).
  /// </summary>
  public class SignalMacroEditorProvider : MacroEditorProvider
  {
    /// <summary>
    /// The only completion entries offered in the caption editor; IntelliSenseList returns this
    /// same array.
    /// </summary>
    string[] macrosList = new string[] { "{%VARIABLE%}", "{%BLOCK%}" };

    public SignalMacroEditorProvider()
      : base()
    {
    }

    public override string[] IntelliSenseList
    {
      get
      {
        return this.macrosList;
      }
    }
  }

}
