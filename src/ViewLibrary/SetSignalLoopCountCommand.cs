/*
 * Undoable command that changes the loop count of a segment signal description. The old count is
 * read at construction. Do and Undo each write only when the two counts differ. Failures are
 * reported under the fixed code 515, and the method returns false.
 */
using System;
using HILAPI.torneTec.Extensions;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;


namespace torneTec.SignalEditor.ViewLibrary
{
    class SetSignalLoopCountCommand : CommandObject, ICommandObject
    {
        uint newLoopCount;
        uint oldLoopCount;
        IDSSegmentSignalDescription signal;

        public SetSignalLoopCountCommand(IDSSegmentSignalDescription signal, uint loopCount)
        {
            this.signal = signal;
            // Saved at construction, not in Do, so a count changed in between is replaced by this
            // value on Undo.
            this.oldLoopCount = signal.LoopCount;
            this.newLoopCount = loopCount; 
        }
        public bool Do()
        {
            try
            {
                // Equal counts make both Do and Undo succeed without touching the signal; for
                // example, old 3 and new 3 writes nothing, while old 3 and new 5 writes 5 in Do
                // and 3 in Undo.
                if (oldLoopCount != newLoopCount)
                {
                    signal.LoopCount = newLoopCount;
                }
                return true;
            }
            catch (StimulusException sex)
            {
                MessageAdapter.Instance.SendInternalError(sex.Code.ToString(), sex.Message);
                if (sex.InnerException != null)
                {
                    MessageAdapter.Instance.SendLogError(sex.InnerException.ToString());
                }
            }
            catch (System.Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(515), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                if (oldLoopCount != newLoopCount)
                {
                    signal.LoopCount = oldLoopCount;
                }
                return true;
            }
            catch (StimulusException sex)
            {
                MessageAdapter.Instance.SendInternalError(sex.Code.ToString(), sex.Message);
                if (sex.InnerException != null)
                {
                    MessageAdapter.Instance.SendLogError(sex.InnerException.ToString());
                }
            }
            catch (System.Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(515), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
    }
}
