/*
 * Undoable command that changes a signal description's name and comment, and its caption when the
 * signal is an IDSSignalDescription. The constructor saves the current values. Do and Undo write
 * only the attributes whose old and new values differ. A caption change also calls the adapter's
 * UpdateSignalNameByVariableMacros. Failures are reported under the fixed code 506, and the method
 * returns false.
 */
using System;
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;
using HILAPI.torneTec.Extensions;

namespace torneTec.SignalEditor.ViewLibrary
{
    class SetSignalAttibuteCommand : CommandObject, ICommandObject
    {
        string oldname;
        string newName;
        string oldComment;
        string newComment;
        string oldCaption;
        string newCaption;

        ISignalDescription signal;

        public SetSignalAttibuteCommand(ISignalDescription signal, string name, string comment, string caption)
        {
            this.signal = signal;
            this.oldname = signal.Name;
            this.oldComment = signal.Comment;
            this.newName = name;
            this.newComment = comment;

            // A signal that is not an IDSSignalDescription has no caption, so the empty string
            // stands as its old value.
            this.oldCaption = "";
            IDSSignalDescription dsSignal = this.signal as IDSSignalDescription;
            if (dsSignal != null)
            {
                this.oldCaption = dsSignal.Caption;
            }
            this.newCaption = caption;
        }

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // String != compares text, so an unchanged attribute is never written; a non-empty
                // caption on a plain signal still fails the cast below and is skipped.
                if (oldComment != newComment)
                {
                    signal.Comment = newComment;
                }

                if (oldname != newName)
                {
                    signal.Name = newName;
                }

                if (oldCaption != newCaption)
                {
                    IDSSignalDescription dsSignal = this.signal as IDSSignalDescription;
                    if (dsSignal != null)
                    {
                        dsSignal.Caption = newCaption;
                        // Called after the caption is written so the update sees the new caption.
                        ViewController.Instance.Adapter.Data.UpdateSignalNameByVariableMacros(dsSignal);
                    }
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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(506), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                if (oldComment != newComment)
                {
                    signal.Comment = oldComment;
                }

                // Undo restores in the same order as Do: comment, then name, then caption.
                if (oldname != newName)
                {
                    signal.Name = oldname;
                }

                if (oldCaption != newCaption)
                {
                    IDSSignalDescription dsSignal = this.signal as IDSSignalDescription;
                    if (dsSignal != null)
                    {
                        dsSignal.Caption = oldCaption;
                        // Called again so the update reflects the restored caption.
                        ViewController.Instance.Adapter.Data.UpdateSignalNameByVariableMacros(dsSignal);
                    }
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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(506), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
   
        }

        #endregion
    }
}
