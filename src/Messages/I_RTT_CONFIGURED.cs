/*
 * Defines an informational message, code 21, shown with an OK dialog and carrying the given Name
 * as its single parameter.
 */
using torneTec.Common.MessageHandler;


namespace torneTec.SignalEditor.Messages
{
    public class I_RTT_CONFIGURED : BaseMessage
    {
        public I_RTT_CONFIGURED(string Name): base(Severity.Info)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69; 			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 21;
            DialogFormat = DialogFormat.OK;

            AddParameter(Name);
        }
    }
}
