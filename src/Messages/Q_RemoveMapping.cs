/*
 * Defines a question message, code 31, offering Yes, No and Cancel, with the variable path as its
 * only parameter. Sent through MessageAdapter.SendMessageDialog, the answer comes back as a
 * DialogResultCode.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.SignalEditor.Messages
{
    public class Q_RemoveMapping : BaseMessage
    {
        public Q_RemoveMapping(string variablePath)
            : base(Severity.Question)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69; 			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 31;
            DialogFormat = DialogFormat.YesNoCancel;
            AddParameter(variablePath);
        }
    }
}
