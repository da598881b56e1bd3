/*
 * Wraps one MessageHandlerBase, initialised with main module 69, sub module 0 and the name
 * SignalEditor, and sends SignalEditor messages through it. Instance creates an adapter lazily on
 * first access. The constructor initialises the handler and then sets the initialised flag, and
 * every send method checks that flag together with a non-null handler before doing anything.
 * Disconnect destroys and clears the handler, after which all sends do nothing. SendMessage
 * submits without waiting, SendMessageDialog submits and then displays the message to get a
 * DialogResultCode, and SendStimulusError submits a general message followed by detail messages.
 */
using System;
using System.Windows.Forms;
using torneTec.Common.MessageHandler.DotNetAdapter;
using torneTec.Common.MessageHandler;
using torneTec.SignalEditor.Messages;
using HILAPI.torneTec.MAPort.Error;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// This Class is used to send E_VIEWINTERNAL Message to the MessageService when DotNEt-Adapter is provided
    /// At the first call is creating instance of MessageAdapter and the methode Initialize will be used to Start MessageService
    /// </summary>
    public class MessageAdapter
    {
        private static MessageAdapter instance;
        private MessageHandlerBase netMessageHandler;
        /// <summary>
        /// This is check for NetMessageHandler whehter have been initialize.
        /// </summary>
        private bool initialzed;
        

        /// <summary>
        /// This Insatance used to call for all Instances
        /// </summary>
        public static MessageAdapter Instance
        {
            // The first access creates the adapter, and every later access returns that same
            // object. This holds even after Disconnect, which clears the handler but not this
            // field.
            get
            {
                // check if initialized: otherwise create instance
                if (instance == null)
                {
                    instance = new MessageAdapter();
                }
                return instance;
            }
        }

        /// <summary>
        /// The constructor is public, so separate adapters, each with its own handler, can exist
        /// beside the shared Instance. If Initialize throws, no adapter is created and Instance
        /// stays null, so the next access tries again.
        /// </summary>
        public MessageAdapter()
        {
            Initialize();
            initialzed = true;
        }

        public void SendMessage(BaseMessage theMessage)
        {
            if (initialzed && netMessageHandler != null)
            {
                try
                {
                    // No reply is awaited. Any exception is caught and shown in a MessageBox
                    // instead of reaching the caller.
                    netMessageHandler.SubmitAndForgetMessage(theMessage, null);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString(), "Send Message failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// This class is used to send message a message to MessageService and wait the return message/status from MessageService
        /// </summary>
        /// <param name="theMessage">the send Message to MessageService</param>
        /// <returns>Status | Value</returns>
        public DialogResultCode SendMessageDialog(BaseMessage theMessage)
        {
            // Callers get Abort when the adapter is disconnected, or when submitting or displaying
            // the message throws.
            DialogResultCode resultCode = DialogResultCode.Abort;
            if (initialzed && netMessageHandler != null)
            {
                try
                {
                    // SubmitMessage returns the submitted IMessage, which DisplayMessages then
                    // needs in order to show it and return a DialogResultCode.
                    IMessage mResult = netMessageHandler.SubmitMessage(theMessage, null);
                    resultCode = netMessageHandler.DisplayMessages(mResult, null, null);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString(), "Send MessageDialog failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return resultCode;
        }

        public void SendInternalError(string errorText)
        {
            if (initialzed && netMessageHandler != null)
            {
                // Uses the fixed code "0000". E_VIEWINTERNAL takes the text first and the code
                // second.
                BaseMessage msg = new E_VIEWINTERNAL(errorText, "0000");
                SendMessage(msg);
            }
        }
        public void SendInternalError(string errorCode , string errorText )
        {
            if (initialzed && netMessageHandler != null)
            {
                // This overload receives errorCode first, but E_VIEWINTERNAL takes errorText
                // first, so the arguments are passed in reverse order.
                BaseMessage msg = new E_VIEWINTERNAL(errorText, errorCode);
                SendMessage(msg);
            }
        }
        public void SendLogError(string errorText)
        {
            if (initialzed && netMessageHandler != null)
            {
                // Wraps the text in E_LOGFILE_ERROR_INFO, whose dialog format is OpenLogfile.
                BaseMessage msg = new E_LOGFILE_ERROR_INFO(errorText);
                SendMessage(msg);
            }
        }

        public void SendStimulusError(StimulusException ex, bool showTrace)
        {
            if (initialzed && netMessageHandler != null)
            {
                // The general message is submitted with null as its second argument. Its returned
                // IMessage m0 is then passed as the second argument for each detail message. With
                // Inner and InnerException both set and showTrace true, four messages are
                // submitted in total. Unlike SendMessage, nothing here catches exceptions, and
                // nothing calls DisplayMessages.
                IMessage m0 = netMessageHandler.SubmitMessage(new E_STIMULUS_GENERAL(ex.Message, ex.Code.ToString()), null);
                // Inner and InnerException are checked separately, so both texts are added when
                // both exist.
                if (ex.Inner != null)
                {
                    netMessageHandler.SubmitMessage(new E_STIMULUS_SIMPLE(ex.Inner.Message), m0);
                }
                if (ex.InnerException != null)
                {
                    netMessageHandler.SubmitMessage(new E_STIMULUS_SIMPLE(ex.InnerException.Message), m0);
                }
                if (showTrace)
                {
                    netMessageHandler.SubmitMessage(new E_STIMULUS_TRACE(ex.ToString()), m0);
                }
            }
        }

        public void SendStimulusError(StimulusException ex, string additionalInfo, bool showTrace)
        {
            if (initialzed && netMessageHandler != null)
            {
                // additionalInfo is joined to the exception text with one space: "Import" and "bad
                // file" give "Import bad file". A null additionalInfo concatenates as empty, which
                // leaves a leading space.
                IMessage m0 = netMessageHandler.SubmitMessage(new E_STIMULUS_GENERAL(additionalInfo + " " + ex.Message, ex.Code.ToString()), null);
                if (ex.Inner != null)
                {
                    netMessageHandler.SubmitMessage(new E_STIMULUS_SIMPLE(ex.Inner.Message), m0);
                }
                if (ex.InnerException != null)
                {
                    netMessageHandler.SubmitMessage(new E_STIMULUS_SIMPLE(ex.InnerException.Message), m0);
                }
                if (showTrace)
                {
                    netMessageHandler.SubmitMessage(new E_STIMULUS_TRACE(ex.ToString()), m0);
                }
            }
        }

        /// <summary>
        /// This Methode used to Initialize the MessageHandler to start MessageService
        /// </summary>
        private void Initialize()
        {
            netMessageHandler = new MessageHandlerBase();
            // These module numbers and this name match the values that each SignalEditor message
            // sets on itself.
            netMessageHandler.InitializeMessageHandler(69, 0, "SignalEditor");//Parameter (MainModuleNumber=69,SubModuleNumber=0,Module="SignalEditor")
        }

        internal void Disconnect()
        {
            // Expects a live handler. Once this runs, the field is null, so the guard in every
            // Send method fails and they return without doing anything.
            netMessageHandler.DestroyMessageHandler();
            netMessageHandler = null;
            initialzed = false;
        }
    }
}
