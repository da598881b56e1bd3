/*
 * Defines nine error messages for the SignalEditor module. Each is a BaseMessage subclass whose
 * constructor passes Severity.Error to the base and then assigns the module name, the main and sub
 * module numbers, a message code and a dialog format. Codes run from 22 to 30 in declaration
 * order. Any of them can be passed to MessageAdapter.SendMessage or SendMessageDialog, which take
 * a BaseMessage. Constructors with arguments add them as parameters in the order they are
 * received.
 */
using torneTec.Common.MessageHandler;


namespace torneTec.SignalEditor.Messages
{
    public class E_PYFILEGENERATEFAILED : BaseMessage
    {
        /// <summary>
        /// ExceptionText is added first and ErrorID second, so swapping these calls swaps their
        /// positions in the message's parameter list.
        /// </summary>
        public E_PYFILEGENERATEFAILED(string ExceptionText, string ErrorID) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            // No two classes in this file share a code; each takes one value from 22 to 30. A new
            // message needs a code not already used with these module numbers.
            MessageCode = 22;
            // Every error in this file uses OkCancel except E_NOVARIABLEINFO, which uses None.
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(ExceptionText);
            AddParameter(ErrorID);
        }
    }

    public class E_DOWNLOADFAILED : BaseMessage
    {
        public E_DOWNLOADFAILED(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 23;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
            AddParameter(param2);
        }
    }

    public class E_STARTFAILED : BaseMessage
    {
        public E_STARTFAILED(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 24;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
            AddParameter(param2);
        }
    }

    public class E_STOPFAILED : BaseMessage
    {
        public E_STOPFAILED(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 25;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
            AddParameter(param2);
        }
    }

    public class E_PAUSEFAILED : BaseMessage
    {
        public E_PAUSEFAILED(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 26;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
            AddParameter(param2);
        }
    }

    public class E_SCHEMAFILELOCATION : BaseMessage
    {
        public E_SCHEMAFILELOCATION(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 27;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
            AddParameter(param2);
        }
    }

    public class E_NEWELEMENTERROR : BaseMessage
    {
        public E_NEWELEMENTERROR(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 28;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
            AddParameter(param2);
        }
    }

    public class E_ADDSIGNALSTOGENERATORERROR : BaseMessage

    {
        /// <summary>
        /// The parameter order is ErrorCode first and Message second, so callers must pass the code
        /// before the text.
        /// </summary>
        public E_ADDSIGNALSTOGENERATORERROR(string ErrorCode, string Message)
                                    : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 29;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(ErrorCode);
            AddParameter(Message);
        }
    }

    public class E_NOVARIABLEINFO : BaseMessage
    {
        /// <summary>
        /// Takes no arguments and adds no parameters. It is the only message in this file whose
        /// DialogFormat is None rather than OkCancel.
        /// </summary>
        public E_NOVARIABLEINFO() : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69; 			// from common.h of the DotNet-Mh
            SubModuleNumber = 0;
            MessageCode = 30;
            DialogFormat = DialogFormat.None;
        }
    }
}
