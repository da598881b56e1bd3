/*
 * Defines four SignalEditor messages with codes 37 to 40. Two are parameterless errors, one is an
 * error carrying a single text parameter with the OpenLogfile dialog format, and one is a warning
 * carrying a single text parameter. Each base constructor call sets the severity, and the
 * constructor body then assigns module identity, code and dialog format.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.SignalEditor.Messages
{
    public class E_LICENSE_INVALID : BaseMessage
    {
        public E_LICENSE_INVALID()
            : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 37;
            DialogFormat = DialogFormat.OkCancel;
        }
    }
    public class E_RTT_INSTALLATION_INCORRECT : BaseMessage
    {
        public E_RTT_INSTALLATION_INCORRECT()
            : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 38;
            DialogFormat = DialogFormat.OkCancel;
        }
    }
    public class E_LOGFILE_ERROR_INFO : BaseMessage
    {
        public E_LOGFILE_ERROR_INFO(string param1) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 39;
            // OpenLogfile sets this apart from the OkCancel errors. MessageAdapter.SendLogError
            // builds this message from its errorText.
            DialogFormat = DialogFormat.OpenLogfile;
            AddParameter(param1);
        }
    }
    public class W_SIMPLE : BaseMessage
    {
        /// <summary>
        /// This warning has a single free-text parameter and code 40, so any caller-supplied text
        /// can be carried at warning level.
        /// </summary>
        public W_SIMPLE(string param1) : base(Severity.Warning)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 40;
            DialogFormat = DialogFormat.OkCancel;
            AddParameter(param1);
        }
    }
}
