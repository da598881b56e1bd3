/*
 * Defines two parameterless SignalEditor errors, codes 35 and 36. They differ only in dialog
 * format: OK for the first and OkCancel for the second.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.SignalEditor.Messages
{
    public class E_RENAME_INVALID_CHARS : BaseMessage
    {
        public E_RENAME_INVALID_CHARS()
            : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;		
            MessageCode = 35;
            DialogFormat = DialogFormat.OK;
        }
    }

    public class E_RENAME_MAXCHARS : BaseMessage
    {
        public E_RENAME_MAXCHARS()
            : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 36;
            DialogFormat = DialogFormat.OkCancel;
        }
    }
}
