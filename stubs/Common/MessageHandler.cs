// Stand-in for torneTec.Common.MessageHandler (the host's message service types): severities,
// dialog formats, answers and the message base class that src/Messages derives from.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace torneTec.Common.MessageHandler
{
    public enum Severity { Info, Warning, Error, Question }

    public enum DialogFormat { None, OK, OkCancel, YesNo, YesNoCancel, NonIntrusive, Fading, OpenLogfile }

    /// <summary>The user's answer to a displayed message. Abort also means "no answer".</summary>
    public enum DialogResultCode { Abort, Yes, No, OK, Cancel }

    /// <summary>Handle of a submitted message.</summary>
    public interface IMessage { }

    /// <summary>
    /// A message for the service, identified by module numbers, module name and code; the texts
    /// live in the service, so only the parameters travel with it.
    /// </summary>
    public class BaseMessage : IMessage
    {
        private readonly List<string> parameters = new List<string>();
        internal readonly List<BaseMessage> Children = new List<BaseMessage>();

        protected BaseMessage(Severity severity)
        {
            Severity = severity;
        }

        public Severity Severity { get; private set; }
        public string ModuleName { get; protected set; }
        public int MainModuleNumber { get; protected set; }
        public int SubModuleNumber { get; protected set; }
        public int MessageCode { get; protected set; }
        public DialogFormat DialogFormat { get; protected set; }

        /// <summary>The parameters %1, %2, ... in the order they were added.</summary>
        public ReadOnlyCollection<string> Parameters { get { return parameters.AsReadOnly(); } }

        /// <summary>The message this one was submitted under, or null.</summary>
        public BaseMessage Parent { get; internal set; }

        protected void AddParameter(string value)
        {
            parameters.Add(value);
        }

        /// <summary>The text shown for the message, e.g. "SignalEditor 69.0 Error 18: a | b".</summary>
        public override string ToString()
        {
            return string.Format("{0} {1}.{2} {3} {4}: {5}", ModuleName, MainModuleNumber, SubModuleNumber,
                Severity, MessageCode, string.Join(" | ", parameters));
        }
    }
}
