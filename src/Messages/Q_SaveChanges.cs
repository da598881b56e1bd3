/*
 * Defines a Yes/No question message, code 41, with one text parameter. Unlike Q_RemoveMapping, it
 * offers no Cancel choice.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.SignalEditor.Messages
{
    public class Q_SAVECHANGES : BaseMessage
    {
        public Q_SAVECHANGES(string param1)
            : base(Severity.Question)
        {
            ModuleName = "SignalEditor";
            MainModuleNumber = 69;
            SubModuleNumber = 0;
            MessageCode = 41;
            DialogFormat = DialogFormat.YesNo;
            AddParameter(param1);
        }
    }
}
