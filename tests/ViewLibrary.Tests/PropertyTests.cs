/*
 * Edits model objects through the host form's property grid and checks the model, the undo history
 * and the redrawn rows. Selecting a row, clicking the table background or selecting the generator
 * decides which edit object the grid holds. SetInGrid and Edit then change a property, and the
 * value must arrive in the signal, the set, the generator or the model's mapping options. Shown
 * reads the first grid object, Points measures redrawing by counting curve points, and the
 * theories pin the ranges applied to loop counts, plot resolutions and generator names. The last
 * theory drives each kind of property command through CommandManager.Instance undo and redo.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using HILAPI.torneTec.Extensions;
using SignalEditorExample;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.DotNetAdapter;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

namespace ViewLibrary.Tests
{
    public class PropertyTests
    {
        private static object Shown(HostForm form)
        {
            // The grid's SelectedObject holds an array of edit objects even for a single
            // selection, and index 0 is the first.
            return ((object[])form.Grid.SelectedObject)[0];
        }

        private static int Points(HostForm form, string signal)
        {
            // Totals the points over every curve of the row's pane. Tests compare it before and
            // after an edit to see that the row was recomputed.
            return form.Row(signal).SignalPane.CurveList.Sum(curve => curve.Points.Count);
        }

        private static void ClickTableBackground(HostForm form)
        {
            // The true argument searches nested controls. Index 0 throws if no panel of that name
            // exists.
            Control table = form.SetControl.Controls.Find("tableLayoutPanel1", true)[0];
            table.Mouse("Down", MouseButtons.Left, new System.Drawing.Point(5, 5));
        }

        [Fact]
        public void EditingASignalInTheGridChangesItAndRedrawsTheSignalsThatUseIt()
        {
            Host.Run(form =>
            {
                IDSSegmentSignalDescription signal = form.Signal("Signal_1");
                // Both counts are taken before editing, because Signal_4 is expected to be redrawn
                // too as it is computed from Signal_1.
                int own = Points(form, "Signal_1"), sum = Points(form, "Signal_4");
                Host.Select(form.Row("Signal_1"));
                Assert.IsType<EditSegmentSignal>(Shown(form));
                form.SetInGrid("LoopCount", 2u);
                form.SetInGrid("Comment", "Speed profile");
                form.SetInGrid("ShowSegmentParameters", true);
                ((EditSignal)Shown(form)).Caption.Commit("{%BLOCK%} {%VARIABLE%}");
                Assert.Equal(2u, signal.LoopCount);
                Assert.Equal("Speed profile", signal.Comment);
                Assert.True(signal.ShowParameters);
                // The caption is committed with a space between the placeholders and stored with
                // an underscore instead.
                Assert.Equal("{%BLOCK%}_{%VARIABLE%}", signal.Caption);
                // Loop count 2 draws Signal_1 a second time, so its point count grows, and
                // Signal_4 grows with it.
                Assert.True(Points(form, "Signal_1") > own);
                Assert.True(Points(form, "Signal_4") > sum);
            });
        }

        [Fact]
        public void AnOperandPickedInTheSignalEditorIsUsedByTheOperationSignal()
        {
            Host.Run(form =>
            {
                IOperationSignalDescription sum = (IOperationSignalDescription)form.Generator.SignalDescriptionSet.GetByName("Signal_4");
                int points = Points(form, "Signal_4");
                Host.Select(form.Row("Signal_4"));
                // No category shares its text with a property: Mono's grid would nest the one under the other.
                PropertyDescriptor[] rows = TypeDescriptor.GetProperties(form.Grid.SelectedObject).Cast<PropertyDescriptor>().ToArray();
                Assert.Empty(rows.Select(row => row.Category).Intersect(rows.Select(row => row.DisplayName)));
                object[] candidates = null;
                form.Edit("RightSignal", control =>
                {
                    candidates = ((ListBox)control).Items.Cast<object>().ToArray();
                    ((ListBox)control).SelectedItem = form.Signal("Signal_2");
                });
                // The candidates are the other signals in set order; Signal_4 is not offered as
                // its own operand.
                Assert.Equal(new object[] { form.Signal("Signal_1"), form.Signal("Signal_2"), form.Signal("Signal_3") }, candidates);
                Assert.Same(form.Signal("Signal_2"), sum.RightSignal);
                Assert.NotEqual(points, Points(form, "Signal_4"));
                // One Undo restores the fixture operand Signal_3, so the pick is a single command.
                CommandManager.Instance.Undo();
                Assert.Same(form.Signal("Signal_3"), sum.RightSignal);
            });
        }

        /// <summary>
        /// A refused value leaves Signal_3 at its loop count of 1. Both 0 and 2147483647 are
        /// refused here, while 3 is stored as given.
        /// </summary>
        [Theory]
        [InlineData(0u, 1u)]
        [InlineData(3u, 3u)]
        [InlineData(2147483647u, 1u)]
        public void ASignalLoopCountOutsideOneToIntMaxIsIgnored(uint value, uint stored)
        {
            Host.Run(form =>
            {
                Host.Select(form.Row("Signal_3"));
                form.SetInGrid("LoopCount", value);
                Assert.Equal(stored, form.Signal("Signal_3").LoopCount);
            });
        }

        [Fact]
        public void TheSetAndTheGeneratorAreEditedInTheGridAndAResolutionRedrawsEveryRow()
        {
            Host.Run(form =>
            {
                int[] points = { Points(form, "Signal_1"), Points(form, "Signal_2"), Points(form, "Signal_4") };
                ClickTableBackground(form);
                Assert.IsType<SignalDescriptionSetPropertyProxy>(Shown(form));
                bool repainted = false;
                // Invalidated on the Signal_2 row shows that a repaint was requested, not only a
                // recalculation of points.
                form.Row("Signal_2").Invalidated += delegate { repainted = true; };
                form.SetInGrid("PlotResolution", 0.1);
                // A resolution of 0.1 draws fewer points than the fixture's setting in every row,
                // including the operation signal.
                Assert.True(Points(form, "Signal_1") < points[0] && Points(form, "Signal_2") < points[1] && Points(form, "Signal_4") < points[2]);
                Assert.True(repainted);

                CurrentContext.Instance.SelectSignalGenerator(form.Generator);
                Assert.IsType<SignalGeneratorPropertyProxy>(Shown(form));
                form.SetInGrid("Name", "Bench");
                form.SetInGrid("Comment", "Engine runs");
                form.Edit("ConnectedDevice", control =>
                {
                    // Tall enough to show its device.
                    Assert.True(control.Height >= ((ListBox)control).ItemHeight);
                    ((ListBox)control).SelectedItem = "Platform";
                });
                Assert.Equal("Bench", form.Generator.Name);
                // The Comment edited on the generator is stored on its signal description set.
                Assert.Equal("Engine runs", form.Generator.SignalDescriptionSet.Comment);
                // The device chosen in the ListBox lands in the model's mapping options under the
                // key Device.
                Assert.Equal("Platform", form.Model.GetMappingOptions(form.Generator).GetByName("Device"));
            });
        }

        [Theory]
        [InlineData("Bench_2", 1, 0)]
        [InlineData("x", 126, 0)]
        [InlineData("x", 127, 36)]
        [InlineData("a.b", 1, 35)]
        [InlineData(" ", 1, 35)]
        [InlineData("", 1, 35)]
        public void AGeneratorNameWithBadCharactersOrTooLongIsRefused(string part, int times, int refusal)
        {
            Host.Run(form =>
            {
                MessageHandlerBase.Answer = message => DialogResultCode.OK;
                // The name repeats the part, so x times 127 gives a 127-character name. Up to 126
                // characters pass, 127 is refused with 36, and a dot, a blank or an empty name is
                // refused with 35.
                string name = string.Concat(Enumerable.Repeat(part, times));
                CurrentContext.Instance.SelectSignalGenerator(form.Generator);
                form.SetInGrid("Name", name);
                // A refused name keeps the fixture name Stimulus and submits exactly one message
                // with the refusal code; an accepted name submits none.
                Assert.Equal(refusal == 0 ? name : "Stimulus", form.Generator.Name);
                Assert.Equal(refusal == 0 ? new int[0] : new[] { refusal }, MessageHandlerBase.Submitted.Select(m => m.MessageCode));
            });
        }

        /// <summary>
        /// 0.1 is kept, 0.01 and -1 are both stored as 0, and 1e-9 is raised to 1e-6, whether the
        /// value is edited on the set or on the generator.
        /// </summary>
        [Theory]
        [InlineData(false, 0.1, 0.1)]
        [InlineData(false, 0.01, 0)]
        [InlineData(false, -1, 0)]
        [InlineData(false, 1e-9, 1e-6)]
        [InlineData(true, 1e-9, 1e-6)]
        public void APlotResolutionIsStoredAsZeroForTheDefaultAndAtLeastOneMicrosecond(bool generator, double value, double stored)
        {
            Host.Run(form =>
            {
                if (generator)
                    CurrentContext.Instance.SelectSignalGenerator(form.Generator);
                else
                    ClickTableBackground(form);
                form.SetInGrid("PlotResolution", value);
                // The resolution is read from the set in both cases, so an edit made on the
                // generator must reach its set.
                Assert.Equal(stored, ((IDSSignalDescriptionSet)form.Generator.SignalDescriptionSet).PlotResolution);
            });
        }

        [Theory]
        [InlineData("segment symbol")]
        [InlineData("segment parameter")]
        [InlineData("signal attribute")]
        [InlineData("signal loop count")]
        [InlineData("set attribute")]
        [InlineData("mapping option")]
        public void EachPropertyCommandIsUndoneAndRedone(string command)
        {
            Host.Run(form =>
            {
                IConstSegment constant = (IConstSegment)form.Signal("Signal_1")[0];
                IDSLoopSegment loop = (IDSLoopSegment)form.Signal("Signal_3")[0];
                IDSSegmentSignalDescription signal = form.Signal("Signal_1");
                // read returns the value a case changes and edit performs the change. The shared
                // tail after the switch checks the value before and after, then Undo and Redo.
                Func<object> read = null;
                Action edit = null;
                switch (command)
                {
                    case "segment symbol":
                        read = () => ((IConstSymbol)constant.Value).Value;
                        edit = () =>
                        {
                            // Scrolling a segment into view also selects it alone, so the grid
                            // shows its edit object.
                            ViewController.Instance.ScrollSegmentToView(constant);
                            EditSymbol value = ((EditConstSegment)Shown(form)).Value;
                            // The symbol editor gets the new value 3.0 and is handed back whole as
                            // the Value property.
                            value.ResultObject = 3.0;
                            form.SetInGrid("Value", value);
                        };
                        break;
                    case "segment parameter":
                        read = () => loop.LoopCount;
                        edit = () => { ViewController.Instance.ScrollSegmentToView(loop); form.SetInGrid("LoopCount", 5u); };
                        break;
                    case "signal attribute":
                        read = () => signal.Comment;
                        edit = () => { Host.Select(form.Row("Signal_1")); form.SetInGrid("Comment", "Speed profile"); };
                        break;
                    case "signal loop count":
                        read = () => signal.LoopCount;
                        edit = () => { Host.Select(form.Row("Signal_1")); form.SetInGrid("LoopCount", 4u); };
                        break;
                    case "set attribute":
                        read = () => form.Generator.SignalDescriptionSet.Comment;
                        // This case bypasses the grid and sets Comment on a new set edit object,
                        // yet Undo below still has to revert it.
                        edit = () => form.SetControl.CreateEditSignalDescriptionSet().Comment = "Cold start";
                        break;
                    case "mapping option":
                        read = () => form.Model.GetMappingOptions(form.Generator).GetByName("Device");
                        edit = () =>
                        {
                            CurrentContext.Instance.SelectSignalGenerator(form.Generator);
                            form.Edit("ConnectedDevice", control => ((ListBox)control).SelectedItem = "Platform");
                        };
                        break;
                }
                object before = read();
                edit();
                object after = read();
                // An edit that changed nothing would let Undo and Redo pass trivially, so a change
                // is asserted first.
                Assert.NotEqual(before, after);
                // A single Undo and a single Redo must cover the whole edit, so each case is
                // expected to record one command.
                CommandManager.Instance.Undo();
                Assert.Equal(before, read());
                CommandManager.Instance.Redo();
                Assert.Equal(after, read());
            });
        }
    }
}
