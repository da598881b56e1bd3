/*
 * Drives the signal editor's property editors as a user would, then checks the model, the drawn
 * segments and the undo stack. Each test runs through Host.Run on the shared UI thread with a
 * fresh example window and scrolls a segment into view. It then opens a property's editor with
 * Edit, whose callback sets the editor's controls and clicks OK. The last test skips the editor
 * and writes an EditSymbol straight through the grid's property descriptor to probe range checks.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using HILAPI.torneTec.Extensions;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.DotNetAdapter;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

namespace ViewLibrary.Tests
{
    public class EditTests
    {
        [Fact]
        public void AConstantTypedIntoTheSymbolEditorChangesAndRedrawsTheSegment()
        {
            Host.Run(form =>
            {
                ISignalSegment constant = form.Signal("Signal_1")[0];
                // Edit reads the property from form.Grid.SelectedObject, and in these tests the
                // segment is always scrolled into view before its property is edited.
                ViewController.Instance.ScrollSegmentToView(constant);
                form.Edit("Value", control =>
                {
                    // The decimal 2.5M typed here is read back below as the double 2.5, the first
                    // plotted y value of the segment.
                    control.Find<NumericUpDown>("constUpDown").Value = 2.5M;
                    control.Find<Button>("bOK").PerformClick();
                });
                GraphicSegment graphic = form.Row("Signal_1").SignalPane.GetAssociatedSegment(constant);
                Assert.Equal(2.5, graphic.YValues[0]);
                // One undo takes the constant back to its starting value 1.0. The graphic is
                // looked up again rather than reusing the earlier reference.
                CommandManager.Instance.Undo();
                Assert.Equal(1.0, form.Row("Signal_1").SignalPane.GetAssociatedSegment(constant).YValues[0]);

                // A pulse and an exp segment selected together: each takes the duration through its own editor object.
                SignalDescriptionControl row = form.Row("Signal_2");
                row.ClickAt(row.At(0.1, 0.5));
                // With Control held, the second click adds the segment at 0.4 to the selection
                // instead of replacing it, so the grid edits both.
                Input.Holding(Keys.Control, () => row.ClickAt(row.At(0.4, 0.5)));
                form.Edit("Duration", control =>
                {
                    control.Find<NumericUpDown>("constUpDown").Value = 2;
                    control.Find<Button>("bOK").PerformClick();
                });
                // Both of the first two segments of Signal_2 must now be 2.0 long.
                Assert.Equal(new[] { 2.0, 2.0 }, new[] { form.Signal("Signal_2")[0], form.Signal("Signal_2")[1] }.Select(s => form.Model.GetSegmentLength(s)));
            });
        }

        [Fact]
        public void AnAliasASignalReferenceOrAWatcherChosenInTheSymbolEditorBecomesTheParameter()
        {
            Host.Run(form =>
            {
                // Segment 1 of Signal_1 is a ramp and segment 2 a ramp slope; these casts fail the
                // test if the example data holds other segment types.
                IRampSegment ramp = (IRampSegment)form.Signal("Signal_1")[1];
                ViewController.Instance.ScrollSegmentToView(ramp);
                form.Edit("Start", control =>
                {
                    // With the string option the combo box text is taken as a name, so Start
                    // becomes a string symbol holding Gain, which is checked below.
                    control.Find<RadioButton>("rbString").Checked = true;
                    control.Find<ComboBox>("cbSignals").Text = "Gain";
                    control.Find<Button>("bOK").PerformClick();
                });
                object[] candidates = null;
                form.Edit("Stop", control =>
                {
                    control.Find<RadioButton>("rbSignal").Checked = true;
                    ComboBox signals = control.Find<ComboBox>("cbSignals");
                    // The items are copied while the editor is still open, before OK closes it.
                    // Index 1 picks Signal_3, which the later Assert.Same confirms.
                    candidates = signals.Items.Cast<object>().ToArray();
                    signals.SelectedIndex = 1;
                    control.Find<Button>("bOK").PerformClick();
                });
                // The signal itself and Signal_4, which uses it, are no candidates.
                Assert.Equal(new object[] { form.Signal("Signal_2"), form.Signal("Signal_3") }, candidates);
                // A ramp needs a known duration; the ramp slope, which keeps its slope, takes a watcher.
                IRampSlopeSegment rampSlope = (IRampSlopeSegment)form.Signal("Signal_1")[2];
                ViewController.Instance.ScrollSegmentToView(rampSlope);
                form.Edit("Duration", control =>
                {
                    control.Find<RadioButton>("rbWatcher").Checked = true;
                    control.Find<TextBox>("tbWatcher").Text = "speed > 3";
                    // The checked timeout box makes the value 4 the watcher's Timeout, asserted as
                    // 4.0.
                    control.Find<CheckBox>("cBTimeout").Checked = true;
                    control.Find<NumericUpDown>("timeoutUpDown").Value = 4;
                    control.Find<Button>("bOK").PerformClick();
                });
                Assert.Equal("Gain", ((IStringSymbol)ramp.Start).Value);
                Assert.Same(form.Signal("Signal_3"), ((ISignalSymbol)ramp.Stop).Signal);
                Assert.Equal("speed > 3", ((IWatcherSymbol)rampSlope.Duration).Watcher.Condition);
                Assert.Equal(4.0, ((IWatcherSymbol)rampSlope.Duration).Watcher.Timeout);
            });
        }

        [Fact]
        public void AWatcherWithABadConditionIsRefusedWithAWarning()
        {
            Host.Run(form =>
            {
                // Any message the editor raises is answered OK at once; Host.Run resets Answer
                // after the test.
                MessageHandlerBase.Answer = message => DialogResultCode.OK;
                IConstSegment constant = (IConstSegment)form.Signal("Signal_1")[0];
                ViewController.Instance.ScrollSegmentToView(constant);
                form.Edit("Duration", control =>
                {
                    control.Find<RadioButton>("rbWatcher").Checked = true;
                    control.Find<TextBox>("tbWatcher").Text = "speed >";
                    control.Find<Button>("bOK").PerformClick();
                });
                // The refused watcher leaves the duration a constant 2.0. Host.Run cleared
                // Submitted before the test, so Single proves exactly one message, with code 19.
                Assert.Equal(2.0, ((IConstSymbol)constant.Duration).Value);
                Assert.Equal(19, MessageHandlerBase.Submitted.Single().MessageCode);
            });
        }

        [Theory]
        [InlineData("Signal_1", 0, "Value", -1e9, 0, true)]
        [InlineData("Signal_1", 0, "Duration", 0.01, 0, false)]
        [InlineData("Signal_1", 0, "Duration", 0.02, 0, true)]
        [InlineData("Signal_1", 0, "Duration", 0.1, 0.1, false)]
        [InlineData("Signal_1", 3, "Phase", 1.5, 0, false)]
        [InlineData("Signal_1", 3, "Period", 0.3, 0.2, false)]
        [InlineData("Signal_1", 4, "DutyCycle", 1.2, 0, false)]
        [InlineData("Signal_2", 1, "Tau", 0, 0, false)]
        [InlineData("Signal_2", 2, "Seed", 2147483646, 0, false)]
        public void AValueOutsideItsAllowedRangeIsRefused(string signal, int index, string property, double value, double resolution, bool accepted)
        {
            // Each case picks a segment and property, sets the plot resolution first, writes the
            // value and expects it kept or refused. For example, with resolution 0 a duration of
            // 0.01 is refused and 0.02 kept, while with resolution 0.1 a duration of 0.1 is
            // refused.
            Host.Run(form =>
            {
                ((IDSSignalDescriptionSet)form.Generator.SignalDescriptionSet).PlotResolution = resolution;
                ISignalSegment segment = form.Signal(signal)[index];
                ViewController.Instance.ScrollSegmentToView(segment);
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(form.Grid.SelectedObject)[property];
                EditSymbol symbol = (EditSymbol)descriptor.GetValue(form.Grid.SelectedObject);
                ISymbol before = (ISymbol)segment.GetType().GetProperty(property).GetValue(segment);
                // The symbol read from the grid gets the new value and is written back through the
                // same descriptor, as a committed grid cell would.
                symbol.ResultObject = value;
                descriptor.SetValue(form.Grid.SelectedObject, symbol);
                IConstSymbol after = (IConstSymbol)segment.GetType().GetProperty(property).GetValue(segment);
                // An accepted value puts a new symbol on the segment, so after differs from before
                // by reference. A refused one keeps the old symbol and its old value.
                Assert.Equal(accepted, after != before);
                Assert.Equal(accepted ? value : ((IConstSymbol)before).Value, after.Value);
            });
        }
    }
}
