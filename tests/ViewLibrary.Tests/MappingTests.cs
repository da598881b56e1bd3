/*
 * Checks what happens when a host variable or a measurement is dropped onto a signal row. The
 * tests cover the variable mapping, the mapping options, the bold axis title and tooltip, the link
 * to the variable browser, and the undo and redo of each change. Drop builds the drag data and a
 * point on the row and hands them to Host.Drop, which runs the row's DragOver and DragDrop
 * handlers. DropVariable wraps Drop, and Options wraps the model's mapping options for the
 * assertions. MessageHandlerBase.Answer supplies answers to prompts, and Submitted records the
 * messages, which the tests check by code.
 */
using System.Linq;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using SignalEditorExample;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.DotNetAdapter;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;
using ZedGraph;

namespace ViewLibrary.Tests
{
    public class MappingTests
    {
        /// <summary>
        /// A drop behind the licence gate: the drag data as DragEnter fills it, the pointer moved
        /// over the row (onto the segment, else onto the left of the row), then the drop.
        /// </summary>
        private static void Drop(HostForm form, string signal, string format, object data, ISignalSegment onto = null)
        {
            SignalDescriptionControl row = form.Row(signal);
            System.Drawing.PointF at = System.Drawing.PointF.Empty;
            if (onto != null)
            {
                // The point is the middle of the segment in x, half way up the chart; a segment
                // drawn from 1 to 3 gives x = 2. Without a segment the point stays at 0,0, the
                // row's left edge.
                GraphicSegment graphic = row.SignalPane.GetAssociatedSegment(onto);
                at = row.SignalPane.GeneralTransform((graphic.FirstXValue + graphic.LastXValue) / 2, 0.5, CoordType.XScaleYChartFraction);
            }
            Host.Drop(row, new DataObject(format, data), at);
        }

        private static void DropVariable(HostForm form, string signal, string path, string device)
        {
            // The variable is stored in the DataObject under the full name of its type as the data
            // format.
            Drop(form, signal, typeof(HostVariable).FullName, new HostVariable(path, device));
        }

        private static string Options(HostForm form)
        {
            // Joins the options as key=value pairs with commas, for example AllOptions. With no
            // options it gives the empty string.
            return string.Join(",", form.Model.GetMappingOptions(form.Generator).Select(option => option.Key + "=" + option.Value));
        }

        /// <summary>
        /// The options that a drop of a Platform variable leaves on the generator.
        /// </summary>
        private const string AllOptions = "Device=Platform,PlatformType=Offline,VariableDescription=Platform.sdf";

        [Fact]
        public void AVariableDroppedOnARowMapsTheSignalAndCtrlBSelectsItInTheBrowser()
        {
            Host.Run(form =>
            {
                DropVariable(form, "Signal_2", "Model/Engine/Speed", "Platform");
                Assert.Equal("Model/Engine/Speed", form.Generator.Assignments["Signal_2"]);
                Assert.Equal(AllOptions, Options(form));
                SignalPane pane = form.Row("Signal_2").SignalPane;
                Assert.True(pane.YAxis.Title.FontSpec.IsBold);
                // The tooltip begins with the variable, the device and the platform type, each on
                // its own line.
                Assert.StartsWith("Variable: Model/Engine/Speed\nPlatform Specific: Platform\nPlatform Type: Offline", pane.GetMappingTooltip());
                // After the drop the grid shows the generator's property proxy as its first
                // selected object.
                Assert.IsType<SignalGeneratorPropertyProxy>(((object[])form.Grid.SelectedObject)[0]);

                CurrentContext.Instance.Clear();
                CurrentContext.Instance.AddElement(form.Row("Signal_2"));
                // Ctrl+B on the selected row sends its mapped variable to the browser in the form
                // device:path.
                form.Row("Signal_2").Key(Keys.Control | Keys.B);
                Assert.Equal("Platform:Model/Engine/Speed", form.Adapter.SelectedVariableID);
                string variableID;
                // Without a generator, the lookup for Signal_2 gives false.
                Assert.False(ViewHelper.GetVariableID(null, "Signal_2", out variableID));
            });
        }

        [Theory]
        [InlineData("Platform", "Model/Engine/Torque")]
        [InlineData("Bench", null)]
        public void AFurtherVariableIsMappedOnlyFromTheSameVariableDescription(string device, string link)
        {
            Host.Run(form =>
            {
                // A refused mapping raises a message, which is answered OK here.
                MessageHandlerBase.Answer = message => DialogResultCode.OK;
                DropVariable(form, "Signal_2", "Model/Engine/Speed", "Platform");
                // Signal_3 gets a variable either from Platform, the device of the first drop, or
                // from Bench, a different one.
                DropVariable(form, "Signal_3", "Model/Engine/Torque", device);
                string mapped;
                form.Generator.Assignments.TryGetValue("Signal_3", out mapped);
                Assert.Equal(link, mapped);
                Assert.Equal(AllOptions, Options(form));
                // Only the refused case submits a message, one with code 19. Either way the
                // options stay those of the first drop.
                Assert.Equal(link == null ? new[] { 19 } : new int[0], MessageHandlerBase.Submitted.Select(m => m.MessageCode));
            });
        }

        [Fact]
        public void TheLinkAndTheOptionsOfAMappingAreUndoneAndRedone()
        {
            Host.Run(form =>
            {
                // A caption with a variable macro leaves the name as it is.
                form.Signal("Signal_2").Caption = "{%VARIABLE%}";
                DropVariable(form, "Signal_2", "Model/Engine/Speed", "Platform");
                // Four undo steps take back the whole drop here: the link, the options, the mapped
                // ID and the bold title.
                for (int i = 0; i < 4; i++)
                    CommandManager.Instance.Undo();
                Assert.Empty(form.Generator.Assignments);
                Assert.Equal("", Options(form));
                Assert.Null(form.Signal("Signal_2").MappedVariableID);
                Assert.False(form.Row("Signal_2").SignalPane.YAxis.Title.FontSpec.IsBold);
                // Four redo steps bring all of it back, with the mapped ID in the form
                // device:path.
                for (int i = 0; i < 4; i++)
                    CommandManager.Instance.Redo();
                Assert.Equal("Model/Engine/Speed", form.Generator.Assignments["Signal_2"]);
                Assert.Equal(AllOptions, Options(form));
                Assert.Equal("Platform:Model/Engine/Speed", form.Signal("Signal_2").MappedVariableID);
                Assert.True(form.Row("Signal_2").SignalPane.YAxis.Title.FontSpec.IsBold);
            });
        }

        [Theory]
        [InlineData(DialogResultCode.Yes, 3)]
        [InlineData(DialogResultCode.No, 1)]
        public void DeletingAMappedSignalRemovesTheMappingOnlyWhenTheUserAgrees(DialogResultCode answer, int commands)
        {
            Host.Run(form =>
            {
                // The answer given to the question on deleting the mapped signal decides how much
                // is removed.
                MessageHandlerBase.Answer = message => answer;
                DropVariable(form, "Signal_2", "Model/Engine/Speed", "Platform");
                // The drop's messages are cleared so that only those of the delete are checked.
                MessageHandlerBase.Submitted.Clear();
                CurrentContext.Instance.Clear();
                CurrentContext.Instance.AddElement(form.Row("Signal_2"));
                CurrentContext.Instance.DoCommand(CommandIDs.Delete);
                Assert.False(form.Generator.SignalDescriptionSet.Contains("Signal_2"));
                Assert.Empty(CurrentContext.Instance.GetSelectionObject());
                // The message with code 31 carries the variable path as its only parameter.
                Assert.Equal(new[] { "Model/Engine/Speed" }, MessageHandlerBase.Submitted.Single(m => m.MessageCode == 31).Parameters);
                Assert.Equal(answer == DialogResultCode.Yes ? "" : AllOptions, Options(form));
                Assert.Equal(answer == DialogResultCode.Yes ? 0 : 1, form.Generator.Assignments.Count);
                // With Yes the delete also removes the options and the assignment and takes three
                // undo steps to reverse; with No it takes one. After those steps the mapping is
                // back in full.
                for (int i = 0; i < commands; i++)
                    CommandManager.Instance.Undo();
                Assert.Equal("Model/Engine/Speed", form.Generator.Assignments["Signal_2"]);
                Assert.Equal(AllOptions, Options(form));
                Assert.True(form.Row("Signal_2").SignalPane.YAxis.Title.FontSpec.IsBold);
            });
        }

        [Fact]
        public void AMeasurementDroppedOnARowBecomesANewSignalValueSegment()
        {
            Host.Run(form =>
            {
                // An empty measurement is refused and adds nothing.
                MessageHandlerBase.Answer = message => DialogResultCode.OK;
                // An empty measurement yields message 4, and Signal_2 keeps its five segments.
                Drop(form, "Signal_2", typeof(ISignalValue).FullName, form.Model.CreateSignalValue(new double[0], new double[0]));
                Assert.Equal(5, form.Signal("Signal_2").Count);
                Assert.Equal(new[] { 4 }, MessageHandlerBase.Submitted.Select(m => m.MessageCode));
                ISignalValue measurement = form.Model.CreateSignalValue(new double[] { 0, 1, 2 }, new double[] { 5, 6, 7 });
                // Dropped at the row's left edge, the measurement becomes the new first segment
                // and holds the same object. Its last drawn y value is 7.
                Drop(form, "Signal_2", typeof(ISignalValue).FullName, measurement);
                ISignalValueSegment added = (ISignalValueSegment)form.Signal("Signal_2")[0];
                Assert.Same(measurement, added.SignalValue);
                Assert.Equal(7, form.Row("Signal_2").SignalPane.GetAssociatedSegment(added).YValues.Last());
                // Undo takes the added segment out again.
                CommandManager.Instance.Undo();
                Assert.Equal(5, form.Signal("Signal_2").Count);
            });
        }

        [Theory]
        [InlineData(3, true)]
        [InlineData(0, false)]
        public void AMeasurementDroppedOnASignalValueSegmentReplacesItsDataUnlessItIsEmpty(int length, bool replaced)
        {
            Host.Run(form =>
            {
                MessageHandlerBase.Answer = message => DialogResultCode.OK;
                ISignalValueSegment target = (ISignalValueSegment)form.Signal("Signal_2")[4];
                ISignalValue before = target.SignalValue;
                // Length 3 gives values 5, 6, 7 at times 0, 1, 2; length 0 gives empty vectors.
                double[] values = new double[] { 5, 6, 7 }.Take(length).ToArray();
                ISignalValue measurement = form.Model.CreateSignalValue(values.Select((v, i) => (double)i).ToArray(), values);
                // Dropped onto segment 4, the measurement replaces that segment's data rather than
                // adding a segment, so the count stays 5. An empty measurement is refused with
                // message 4.
                Drop(form, "Signal_2", typeof(ISignalValue).FullName, measurement, target);
                Assert.Equal(5, form.Signal("Signal_2").Count);
                Assert.Same(replaced ? measurement : before, target.SignalValue);
                Assert.Equal(replaced ? new int[0] : new[] { 4 }, MessageHandlerBase.Submitted.Select(m => m.MessageCode));
                // After undo, and in the case where nothing was replaced, the original SignalValue
                // is in place.
                CommandManager.Instance.Undo();
                Assert.Same(before, target.SignalValue);
            });
        }
    }
}
