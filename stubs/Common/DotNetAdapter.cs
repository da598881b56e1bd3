// Stand-in for torneTec.Common.MessageHandler.DotNetAdapter: the client of the host's message
// service. Here every message is logged to Console.Error; dialogs are shown with a MessageBox.
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace torneTec.Common.MessageHandler.DotNetAdapter
{
    public class MessageHandlerBase
    {
        /// <summary>Every message submitted by any handler, in order (for tests).</summary>
        public static readonly List<BaseMessage> Submitted = new List<BaseMessage>();

        /// <summary>If set, answers displayed messages instead of a MessageBox (for tests).</summary>
        public static Func<BaseMessage, DialogResultCode> Answer;

        private bool destroyed;

        public void InitializeMessageHandler(int mainModule, int subModule, string module)
        {
            destroyed = false;
        }

        public IMessage SubmitMessage(BaseMessage msg, IMessage parent)
        {
            if (destroyed || msg == null)
            {
                return msg;
            }
            BaseMessage parentMessage = parent as BaseMessage;
            if (parentMessage != null)
            {
                msg.Parent = parentMessage;
                parentMessage.Children.Add(msg);
            }
            lock (Submitted)
            {
                Submitted.Add(msg);
            }
            Console.Error.WriteLine((parentMessage != null ? "  " : "") + "[message] " + msg);
            return msg;
        }

        /// <summary>Submits; a message with buttons is also shown, its answer is dropped.</summary>
        public void SubmitAndForgetMessage(BaseMessage msg, IMessage parent)
        {
            SubmitMessage(msg, parent);
            if (!destroyed && msg != null && parent == null && Buttons(msg.DialogFormat) != null)
            {
                DisplayMessages(msg, null, null);
            }
        }

        /// <summary>Shows the message (with its children) and waits for the user's answer.</summary>
        public DialogResultCode DisplayMessages(IMessage msg, object a2, object a3)
        {
            BaseMessage message = msg as BaseMessage;
            if (destroyed || message == null)
            {
                return DialogResultCode.Abort;
            }
            Func<BaseMessage, DialogResultCode> answer = Answer;
            if (answer != null)
            {
                return answer(message);
            }
            StringBuilder text = new StringBuilder(message.ToString());
            foreach (BaseMessage child in message.Children)
            {
                text.AppendLine().Append(child.ToString());
            }
            DialogResult result = MessageBox.Show(text.ToString(), message.ModuleName,
                Buttons(message.DialogFormat) ?? MessageBoxButtons.OK, Icon(message.Severity));
            switch (result)
            {
                case DialogResult.Yes: return DialogResultCode.Yes;
                case DialogResult.No: return DialogResultCode.No;
                case DialogResult.OK: return DialogResultCode.OK;
                case DialogResult.Cancel: return DialogResultCode.Cancel;
                default: return DialogResultCode.Abort;
            }
        }

        public void DestroyMessageHandler()
        {
            destroyed = true;
        }

        /// <summary>The buttons of a modal format, or null for a format that only logs.</summary>
        private static MessageBoxButtons? Buttons(DialogFormat format)
        {
            switch (format)
            {
                case DialogFormat.OK: return MessageBoxButtons.OK;
                case DialogFormat.OkCancel: return MessageBoxButtons.OKCancel;
                case DialogFormat.YesNo: return MessageBoxButtons.YesNo;
                case DialogFormat.YesNoCancel: return MessageBoxButtons.YesNoCancel;
                case DialogFormat.OpenLogfile: return MessageBoxButtons.OK;
                default: return null;
            }
        }

        private static MessageBoxIcon Icon(Severity severity)
        {
            switch (severity)
            {
                case Severity.Error: return MessageBoxIcon.Error;
                case Severity.Warning: return MessageBoxIcon.Warning;
                case Severity.Question: return MessageBoxIcon.Question;
                default: return MessageBoxIcon.Information;
            }
        }
    }
}
