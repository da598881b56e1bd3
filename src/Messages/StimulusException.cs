/*
 * Defines three error messages, codes 32 to 34, that MessageAdapter.SendStimulusError builds from
 * a StimulusException. The general message carries the text and the code, the simple message
 * carries an inner exception's text, and the trace message holds the full exception string.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.SignalEditor.Messages
{
    public class E_STIMULUS_SIMPLE : BaseMessage
    {
        public E_STIMULUS_SIMPLE(string param1)
            : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 32;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
        }
    }
    public class E_STIMULUS_GENERAL : BaseMessage
    {
        /// <summary>
        /// param1 takes the message text and param2 the exception code as a string, which is the
        /// order in which SendStimulusError passes them.
        /// </summary>
        public E_STIMULUS_GENERAL(string param1, string param2)
            : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 33;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
            AddParameter(param2);
        }
    }
    public class E_STIMULUS_TRACE : BaseMessage
    {
        public E_STIMULUS_TRACE(string param1)
            : base(Severity.Error)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 34;
            DialogFormat = DialogFormat.OkCancel;

            AddParameter(param1);
        }
    }
}
