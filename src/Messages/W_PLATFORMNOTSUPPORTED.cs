/*
 * Defines a parameterless warning, code 20, shown with an OK dialog, the same format as
 * W_MAPPINGCONFIGWRONG.
 */
using torneTec.Common.MessageHandler;


namespace torneTec.SignalEditor.Messages
{
    public class W_PLATFORMNOTSUPPORTED : BaseMessage
    {
        public W_PLATFORMNOTSUPPORTED() : base(Severity.Warning)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69; 			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 20;
            DialogFormat = DialogFormat.OK;
        }
    }
}
