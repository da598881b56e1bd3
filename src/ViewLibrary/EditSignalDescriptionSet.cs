/*
 * Lets a property grid show and edit the comment of the control's signal set under the General
 * category; each edit runs as a command that goes on the undo list only if it succeeds.
 */
using System.ComponentModel;

namespace torneTec.SignalEditor.ViewLibrary
{
  public class EditSignalDescriptionSet
  {

    private SignalDescriptionSetControl signalSetControl = null;


    public EditSignalDescriptionSet(SignalDescriptionSetControl signalSetControl)
    {
      this.signalSetControl = signalSetControl;
    }

    [Browsable(true), Category("General")]
    public string Comment
    {
      get
      {
        return this.signalSetControl.SignalDescriptionSet.Comment;
      }
      set
      {
        SetSignalSetAttributeCommand command = new SetSignalSetAttributeCommand(signalSetControl.SignalDescriptionSet, value);
       
        if (command.Do())
        {
          CommandManager.Instance.AddUndoCommand(command);
        }
      }
    }
  }
}
