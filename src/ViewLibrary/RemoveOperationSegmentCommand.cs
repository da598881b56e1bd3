/*
 * Undoable command that detaches the left or the right segment from an operation segment. Do saves
 * the detached segment, and Undo reattaches it to the same side. Failures are reported through
 * MessageAdapter under the fixed code 513, and the method returns false.
 */
using System;
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;


namespace torneTec.SignalEditor.ViewLibrary
{
    class RemoveOperationSegmentCommand : CommandObject, ICommandObject
    {
        IOperationSegment operationSegment;
        ISignalSegment oldSegment;
        /// <summary>
        /// Chosen once at construction; Do and Undo both branch on it, so they always act on the
        /// same side.
        /// </summary>
        bool removeLeft;

        public RemoveOperationSegmentCommand(IOperationSegment operationSegment, bool removeLeft)
        {
            this.operationSegment = operationSegment;
            this.removeLeft = removeLeft; 
        }
        public bool Do()
        {
            try
            {
                if (removeLeft)             
                {
                    // The segment is saved before the side is set to null, since afterwards the
                    // operation segment no longer holds it.
                    oldSegment = operationSegment.LeftSegment;
                    operationSegment.LeftSegment = null; 
                }
                else
                {
                    oldSegment = operationSegment.RightSegment;
                    operationSegment.RightSegment = null;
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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(513), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                if (removeLeft)
                {
                    operationSegment.LeftSegment = oldSegment;
                    // Dropping the reference after it is restored means a second Undo without a
                    // new Do sets the side to null.
                    oldSegment = null; 
                }
                else
                {
                    operationSegment.RightSegment = oldSegment;
                    oldSegment = null;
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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(513), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
    }
}
