/*
 * Checks that messages reaching MessageHandlerBase.Submitted through MessageAdapter.Instance carry
 * the module name SignalEditor, main module 69, sub-module 0, and the expected code and parameters
 * in order. The Table constant drives the first test. That test creates every BaseMessage subclass
 * of the messages assembly with placeholder parameters and also compares severity and dialog
 * format. The other tests cover the internal-error and log helpers, stimulus errors with their
 * nested detail messages, and a dialog whose result comes from MessageHandlerBase.Answer.
 */
using System;
using System.Linq;
using HILAPI.torneTec.MAPort.Error;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.DotNetAdapter;
using torneTec.SignalEditor.Messages;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

namespace ViewLibrary.Tests
{
    public class MessageTests
    {
        /// <summary>Class, code, severity, dialog format, number of parameters; one line each.</summary>
        private const string Table = @"I_COMPONENT_INITIALIZED 1 Info NonIntrusive 1
E_VIEWINTERNAL 2 Error NonIntrusive 2
I_SIMPLE 3 Info NonIntrusive 1
E_NOMEASUREMENT 4 Error None 0
I_RTT_GENERATION_FINISHED 5 Info NonIntrusive 1
I_RTT_RUNNING 6 Info Fading 1
I_RTT_STOPPED 7 Info Fading 1
I_RTT_PAUSED 8 Info Fading 1
I_RTT_DOWNLOAD 10 Info NonIntrusive 1
E_BCGSIGNFAILED 11 Error NonIntrusive 0
E_LOADERROR 12 Error NonIntrusive 2
I_RTT_FINISHED 13 Info NonIntrusive 1
E_RTT_ERROR 14 Error NonIntrusive 2
E_SAVEERROR 15 Error NonIntrusive 3
E_RENAMEERROR 16 Error NonIntrusive 2
E_IMPORTERROR 17 Error NonIntrusive 2
E_REMOVEERROR 18 Error OkCancel 2
W_MAPPINGCONFIGWRONG 19 Warning OK 0
W_PLATFORMNOTSUPPORTED 20 Warning OK 0
I_RTT_CONFIGURED 21 Info OK 1
E_PYFILEGENERATEFAILED 22 Error OkCancel 2
E_DOWNLOADFAILED 23 Error OkCancel 2
E_STARTFAILED 24 Error OkCancel 2
E_STOPFAILED 25 Error OkCancel 2
E_PAUSEFAILED 26 Error OkCancel 2
E_SCHEMAFILELOCATION 27 Error OkCancel 2
E_NEWELEMENTERROR 28 Error OkCancel 2
E_ADDSIGNALSTOGENERATORERROR 29 Error OkCancel 2
E_NOVARIABLEINFO 30 Error None 0
Q_RemoveMapping 31 Question YesNoCancel 1
E_STIMULUS_SIMPLE 32 Error OkCancel 1
E_STIMULUS_GENERAL 33 Error OkCancel 2
E_STIMULUS_TRACE 34 Error OkCancel 1
E_RENAME_INVALID_CHARS 35 Error OK 0
E_RENAME_MAXCHARS 36 Error OkCancel 0
E_LICENSE_INVALID 37 Error OkCancel 0
E_RTT_INSTALLATION_INCORRECT 38 Error OkCancel 0
E_LOGFILE_ERROR_INFO 39 Error OpenLogfile 1
W_SIMPLE 40 Warning OkCancel 1
Q_SAVECHANGES 41 Question YesNo 1";

        /// <summary>
        /// params lets callers list the expected parameters inline. The array is compared element
        /// by element, so order matters, and passing no arguments means the message must have no
        /// parameters.
        /// </summary>
        private static void AssertMessage(BaseMessage message, int code, params string[] parameters)
        {
            Assert.Equal("SignalEditor", message.ModuleName);
            Assert.Equal(69, message.MainModuleNumber);
            Assert.Equal(0, message.SubModuleNumber);
            Assert.Equal(code, message.MessageCode);
            Assert.Equal(parameters, message.Parameters);
        }

        [Fact]
        public void EachMessageReachesTheServiceWithModule69ItsCodeAndParametersInOrder()
        {
            Host.Run(form =>
            {
                MessageHandlerBase.Answer = message => DialogResultCode.OK;
                Type[] classes = typeof(Q_RemoveMapping).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(BaseMessage))).ToArray();
                // The row count must equal the class count, so a new message class without a table
                // row, or a leftover row, fails before any message is sent.
                Assert.Equal(Table.Split('\n').Length, classes.Length);
                // Trim drops the carriage return that CRLF line ends leave in the verbatim string.
                // The fields are class name, code, severity, dialog format and parameter count.
                foreach (string[] row in Table.Split('\n').Select(line => line.Trim().Split(' ')))
                {
                    // E_SAVEERROR with count 3 gets %1, %2, %3, while a count of 0 gives an empty
                    // array.
                    string[] parameters = Enumerable.Range(1, int.Parse(row[4])).Select(i => "%" + i).ToArray();
                    Type type = classes.Single(c => c.Name == row[0]);
                    // The string array is passed as the argument list itself, one string per
                    // constructor parameter, so an empty array selects the parameterless
                    // constructor.
                    MessageAdapter.Instance.SendMessage((BaseMessage)Activator.CreateInstance(type, parameters));
                    BaseMessage sent = MessageHandlerBase.Submitted.Last();
                    Assert.IsType(type, sent);
                    AssertMessage(sent, int.Parse(row[1]), parameters);
                    Assert.Equal(row[2], sent.Severity.ToString());
                    Assert.Equal(row[3], sent.DialogFormat.ToString());
                }
            });
        }

        [Fact]
        public void InternalErrorsAndLogEntriesReachTheServiceWithTextAndCode()
        {
            Host.Run(form =>
            {
                MessageHandlerBase.Answer = message => DialogResultCode.OK;
                MessageAdapter.Instance.SendInternalError("Draw failed");
                // The two-argument form takes the code first, yet the message lists the text
                // first. The one-argument form above fills the code with 0000.
                MessageAdapter.Instance.SendInternalError("505", "Set failed");
                MessageAdapter.Instance.SendLogError("at Draw()");
                BaseMessage[] sent = MessageHandlerBase.Submitted.ToArray();
                Assert.Equal(3, sent.Length);
                AssertMessage(sent[0], 2, "Draw failed", "0000");
                AssertMessage(sent[1], 2, "Set failed", "505");
                AssertMessage(sent[2], 39, "at Draw()");
            });
        }

        [Fact]
        public void AStimulusErrorIsSentWithItsDetailsNestedUnderIt()
        {
            Host.Run(form =>
            {
                StimulusException error = new StimulusException(7, "bad value", new Exception("out of range"));
                MessageAdapter.Instance.SendStimulusError(error, false);
                MessageAdapter.Instance.SendStimulusError(error, "Load", true);
                BaseMessage[] sent = MessageHandlerBase.Submitted.ToArray();
                // Seven messages arrive. The first call yields a general error (33) and two
                // details (32). The second call, with a prefix and its flag true, yields the same
                // three plus a trace (34) after its details.
                Assert.Equal(7, sent.Length);
                AssertMessage(sent[0], 33, "bad value", "7");
                AssertMessage(sent[3], 33, "Load bad value", "7");
                foreach (int detail in new[] { 1, 2, 4, 5 })
                    AssertMessage(sent[detail], 32, "out of range");
                Assert.Equal(34, sent[6].MessageCode);
                // Each general error is a root, and every detail or trace points to the general
                // error of its own call.
                Assert.Equal(new[] { null, sent[0], sent[0], null, sent[3], sent[3], sent[3] }, sent.Select(message => message.Parent));
            });
        }

        [Fact]
        public void ADialogReturnsTheUsersAnswer()
        {
            Host.Run(form =>
            {
                // Because Answer returns No, the assertion proves the dialog result is passed
                // through rather than fixed.
                MessageHandlerBase.Answer = message => DialogResultCode.No;
                Assert.Equal(DialogResultCode.No, MessageAdapter.Instance.SendMessageDialog(new Q_RemoveMapping("Model/Engine/Speed")));
                AssertMessage(MessageHandlerBase.Submitted.Single(), 31, "Model/Engine/Speed");
            });
        }
    }
}
