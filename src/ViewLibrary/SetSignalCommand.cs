/*
 * Undoable command that puts a signal description into the left or right slot of an operation
 * signal. Do saves the slot's previous signal, and Undo restores it.
 */
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;


namespace torneTec.SignalEditor.ViewLibrary
{
    class SetSignalCommand : CommandObject, ICommandObject
    {
        IOperationSignalDescription operationSignal;
        bool leftSignal;
        ISignalDescription theSignal;
        ISignalDescription oldSignal;

        public SetSignalCommand(IOperationSignalDescription operationSignal, bool leftSignal, ISignalDescription signal)
        {
            this.theSignal = signal;
            this.operationSignal = operationSignal;
            this.leftSignal = leftSignal; 
        }

        #region ICommandObject Members

        public bool Do()
        {
            // A null operation signal makes both methods do nothing but still return true; with no
            // try block, any exception goes to the caller.
            if (operationSignal != null)
            {
                if (leftSignal)
                {
                    oldSignal = operationSignal.LeftSignal;
                    operationSignal.LeftSignal = theSignal;
                }
                else
                {
                    oldSignal = operationSignal.RightSignal;
                    operationSignal.RightSignal = theSignal;
                }
            }
            return true;
        }

        public bool Undo()
        {
            if (operationSignal != null)
            {
                if (leftSignal)
                {
                    // oldSignal is only set by Do, so Undo before Do writes null into the slot.
                    operationSignal.LeftSignal = oldSignal;
                }
                else
                {
                    operationSignal.RightSignal = oldSignal;
                }
            }
            return true;
        }

        #endregion
    }
}
