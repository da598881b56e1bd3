/*
 * Defines the removal error message, code 18 of the SignalEditor module, with Error severity and
 * an OkCancel dialog. The error code is added as the first parameter and the exception text as the
 * second.
 */
using torneTec.Common.MessageHandler;


namespace torneTec.SignalEditor.Messages
{
    public class E_REMOVEERROR : BaseMessage
    {
        public E_REMOVEERROR(string ErrorCode, string ExceptionMessage) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 18;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(ErrorCode);
            AddParameter(ExceptionMessage);
        }
    }
}
