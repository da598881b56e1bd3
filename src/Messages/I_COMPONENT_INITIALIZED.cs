/*
 * Defines the Signal Editor's message types, one BaseMessage subclass per message. Each
 * constructor passes a severity to the base and sets the module name "SignalEditor", main module
 * 69, sub-module 0, a message code and the dialog format. It then appends its arguments as
 * parameters, and the order of the AddParameter calls decides which argument fills %1, %2 and %3
 * in the message text. This file uses codes 1 to 8 and 10 to 17, so a new message needs a code not
 * yet taken under 69/0.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.SignalEditor.Messages
{
    /// <summary>
    /// SEC001:
    /// Signal Editor Component (%1) was initialized successfully.
    /// </summary>
    public class I_COMPONENT_INITIALIZED : BaseMessage
    {
        /// <summary>
        /// Info severity shown non-intrusively; the single argument fills %1, the component name.
        /// </summary>
        public I_COMPONENT_INITIALIZED(string ComponentName) : base(Severity.Info)
        {
            this.ModuleName = "SignalEditor";
            // Every class in this file uses main module 69 and sub-module 0, so MessageCode alone
            // tells these messages apart.
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 1;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(ComponentName);
        }
    }
    /// <summary>
    /// SEC002
    /// Signal Editor: Internal Error in function (%1) with error code (%2).
    /// </summary>
    public class E_VIEWINTERNAL : BaseMessage
    {
        /// <summary>
        /// errorID is added first and fills %1 (the function), and param1 fills %2 (the error
        /// code).
        /// </summary>
        public E_VIEWINTERNAL(string errorID, string param1) : base(Severity.Error)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 2;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(errorID);
            this.AddParameter(param1);
        }
    }
    /// <summary>
    /// SEC003
    /// Signal Editor: %1.
    /// </summary>
    public class I_SIMPLE : BaseMessage
    {
        /// <summary>
        /// Generic info message whose whole text after the module prefix is the one argument, so
        /// callers pass a finished sentence.
        /// </summary>
        public I_SIMPLE(string param1) : base(Severity.Info)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 3;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(param1);
        }
    }
    /// <summary>
    /// SEC004
    /// Signal Editor: Support for measurment system is not installed.
    /// </summary>
    public class E_NOMEASUREMENT : BaseMessage
    {
        /// <summary>
        /// Takes no arguments, so no parameter is added; it is the only message here with
        /// DialogFormat.None.
        /// </summary>
        public E_NOMEASUREMENT() : base(Severity.Error)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 4;
            this.DialogFormat = DialogFormat.None;
        }
    }
    /// <summary>
    /// Signal Editor: The RTT %1 is generated
    /// </summary>
    public class I_RTT_GENERATION_FINISHED : BaseMessage
    {
        public I_RTT_GENERATION_FINISHED(string Name) : base(Severity.Info)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 5;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(Name);
        }
    }
    /// <summary>
    /// Signal Editor: The RTT %1 is executing
    /// </summary>
    public class I_RTT_RUNNING : BaseMessage
    {
        public I_RTT_RUNNING(string Name) : base(Severity.Info)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 6;
            // Running, stopped and paused are the only messages in this file that use
            // DialogFormat.Fading.
            this.DialogFormat = DialogFormat.Fading;
            this.AddParameter(Name);
        }
    }
    /// <summary>
    /// Signal Editor: The RTT %1 is stopped.
    /// </summary>
    public class I_RTT_STOPPED : BaseMessage
    {
        public I_RTT_STOPPED(string Name) : base(Severity.Info)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 7;
            this.DialogFormat = DialogFormat.Fading;
            this.AddParameter(Name);
        }
    }
    /// <summary>
    /// Signal Editor: The RTT %1 is paused.
    /// </summary>
    public class I_RTT_PAUSED : BaseMessage
    {
        public I_RTT_PAUSED(string Name) : base(Severity.Info)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 8;
            this.DialogFormat = DialogFormat.Fading;
            this.AddParameter(Name);
        }
    }
    /// <summary>
    /// Signal Editor: The download project is created with the RTT %1
    /// </summary>
    public class I_RTT_DOWNLOAD : BaseMessage
    {
        public I_RTT_DOWNLOAD(string Name) : base(Severity.Info)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            // Code 10 follows code 8; no class in this file sets code 9.
            this.MessageCode = 10;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(Name);
        }
    }
    /// <summary>
    /// Signal Editor: Some generation steps failed!
    /// </summary>
    public class E_BCGSIGNFAILED : BaseMessage
    {
        /// <summary>
        /// Error with no parameters, so its text is fixed.
        /// </summary>
        public E_BCGSIGNFAILED() : base(Severity.Error)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 11;
            this.DialogFormat = DialogFormat.NonIntrusive;
        }
    }
    /// <summary>
    /// Signal Editor: Error %2 while loading %1.
    /// </summary>
    public class E_LOADERROR : BaseMessage
    {
        /// <summary>
        /// FileName is added first and fills %1, the exception text fills %2, although %2 appears
        /// first in the text.
        /// </summary>
        public E_LOADERROR(string FileName, string ExceptionMessage) : base(Severity.Error)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 12;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(FileName);
            this.AddParameter(ExceptionMessage);
        }
    }

    /// <summary>
    /// Info message, code 13, with the RTT name as its only parameter.
    /// </summary>
    public class I_RTT_FINISHED : BaseMessage
    {
        public I_RTT_FINISHED(string Name)
            : base(Severity.Info)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 13;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(Name);
        }
    }

    /// <summary>
    /// Error message, code 14; Info is added before Name, so Info fills %1 and Name fills %2.
    /// </summary>
    public class E_RTT_ERROR : BaseMessage
    {
        public E_RTT_ERROR(string Info, string Name): base(Severity.Error)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 14;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(Info);
            this.AddParameter(Name);
        }
    }
    /// <summary>
    /// Signal Editor: Error (%1) while saving the file %2. (%3)
    /// </summary>
    public class E_SAVEERROR : BaseMessage
    {
        /// <summary>
        /// Three parameters in order: error ID as %1, file name as %2, exception text as %3.
        /// </summary>
        public E_SAVEERROR(string ErrorID, string FileName, string ExceptionMessage)
            : base(Severity.Error)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 15;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(ErrorID);
            this.AddParameter(FileName);
            this.AddParameter(ExceptionMessage);
        }
    }
    /// <summary>
    /// Signal Editor: Error while renaming the signal. (%1).
    /// </summary>
    public class E_RENAMEERROR:BaseMessage
    {
        /// <summary>
        /// errorCode is added first and ExceptionMessage second, so they are parameters one and
        /// two.
        /// </summary>
        public E_RENAMEERROR(string errorCode, string ExceptionMessage)
            : base(Severity.Error)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 16;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(errorCode);
            this.AddParameter(ExceptionMessage);
        }
     }
    /// <summary>
    /// Signal Editor: Error (%1) importing the file. (%2)
    /// </summary>
    public class E_IMPORTERROR : BaseMessage
    {
        /// <summary>
        /// ErrorCode fills %1 and ExceptionMessage fills %2, as in the text above.
        /// </summary>
        public E_IMPORTERROR(string ErrorCode, string ExceptionMessage)
            : base(Severity.Error)
        {
            this.ModuleName = "SignalEditor";
            this.MainModuleNumber = 69;
            this.SubModuleNumber = 0;
            this.MessageCode = 17;
            this.DialogFormat = DialogFormat.NonIntrusive;
            this.AddParameter(ErrorCode);
            this.AddParameter(ExceptionMessage);
        }
    }
}
