/*
 * Undoable command that changes the comment of a signal description set. The old comment is read
 * at construction. Do and Undo each write only when the old and new comments differ. Failures are
 * reported under the fixed code 500, and the method returns false.
 */
using System;
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;


namespace torneTec.SignalEditor.ViewLibrary
{
    class SetSignalSetAttributeCommand: CommandObject, ICommandObject
    {
        string oldComment;
        string newComment;

        ISignalDescriptionSet set;

        public SetSignalSetAttributeCommand(ISignalDescriptionSet set, string comment)
        {
            this.set = set;
            // Read at construction, so Undo restores this comment even if the set changed before
            // Do ran.
            this.oldComment = set.Comment;
            this.newComment = comment; 
        }

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // String != compares text, so the same comment given again causes no write.
                if (oldComment != newComment)
                {
                    set.Comment = newComment;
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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(500), ex.Message);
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
                    set.Comment = oldComment;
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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(500), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        #endregion
    }
}
