/*
 * Drives structural edits of a signal set by drops, clipboard commands and the grid, and checks
 * the model and the drawn rows together. Tool and Selection build drag data from a toolbox node or
 * from the current selection. At and Box locate times and drawn segments in a row, and the
 * Describe overloads with Rows and Snapshot turn model and rows into text, so one string
 * comparison covers both. The Jobs region tests single operations. The Rules region tests which
 * drops are accepted, how new signal names are numbered and, through the Commands table, that undo
 * and redo restore model and rows exactly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using HILAPI.torneTec.Extensions;
using SignalEditorExample;
using torneTec.Common.MessageHandler.DotNetAdapter;
using torneTec.SignalEditor.ViewLibrary;
using torneTec.Visualization.Layouter;
using Xunit;
using ZedGraph;

namespace ViewLibrary.Tests
{
    /// <summary>
    /// Adding, removing, copying and moving signals and segments and the undo and redo of their
    /// commands. The licence stand-in keeps the editor read-only, so the drags start behind the
    /// gate: with the drag data the source would carry, filled by ViewHelper.FillDragData, and the
    /// drop handling of the row or of the stimulus.
    /// </summary>
    public class StructureTests
    {
        /// <summary>Drops the data onto the stimulus outside the rows, at the given signal position (-1 = end).</summary>
        private static void DropOnStimulus(HostForm form, IDataObject data, int position, int keyState = 0)
        {
            DragEventArgs e = Host.DragArgs(data, keyState, Point.Empty);
            // The insertion point is set before the drop handling runs. A value of -1 appends
            // after the last signal, as the append test shows.
            ViewController.Instance.SetSignalInsertionPoint(position);
            // keyState 8 is the Ctrl bit of a drag's KeyState and is passed as the copy flag; 0
            // moves.
            Host.Call(form.SetControl, "HandleDragDrop", e, keyState == 8);
        }

        private static DataObject Tool(string node)
        {
            // The node text names the toolbox entry, such as Exp or Segment Signal, under the
            // toolbox's drag format.
            return new DataObject(SignalEditorToolBox.FormatString, node);
        }

        private static DataObject Selection(string format)
        {
            // Wraps whatever is selected now, so callers select first.
            return new DataObject(format, CurrentContext.Instance.GetSelectionObject());
        }

        /// <summary>The point of the row at time x and height y (chart fraction from the top).</summary>
        private static PointF At(SignalDescriptionControl row, double x, double y = 0.5)
        {
            // x is a time on the X scale and y a fraction of the chart height from the top.
            // Operation boxes are hit at y 0.15 for the first operand and 0.5 for the second.
            return row.SignalPane.GeneralTransform(x, y, CoordType.XScaleYChartFraction);
        }

        private static GraphicSegment Box(HostForm form, string signal, int index)
        {
            // index counts top-level segments only; loop children and operands are found with
            // GetAssociatedSegment on the inner segment.
            return form.Row(signal).SignalPane.GetAssociatedSegment(form.Signal(signal)[index]);
        }

        private static string Describe(ISignalSegment segment)
        {
            if (segment == null)
                return "-";
            IDSLoopSegment loop = segment as IDSLoopSegment;
            // A loop prints its count and its children, e.g. Loop3(Ramp,Const).
            if (loop != null)
                return "Loop" + loop.LoopCount + "(" + string.Join(",", loop.Select(Describe)) + ")";
            IOperationSegment operation = segment as IOperationSegment;
            // An empty operand prints as -, e.g. Operation(-,Ramp).
            if (operation != null)
                return "Operation(" + Describe(operation.LeftSegment) + "," + Describe(operation.RightSegment) + ")";
            // Any other segment must be an IDSSignalSegment and prints its type name.
            return ((IDSSignalSegment)segment).SegmentType.ToString();
        }

        /// <summary>The segments with the loop children and operands inside them.</summary>
        private static IEnumerable<ISignalSegment> All(IEnumerable<ISignalSegment> segments)
        {
            // Walks depth first, each segment before its children. Null operands are skipped, and
            // a segment that is neither an operation nor enumerable adds nothing.
            foreach (ISignalSegment segment in segments.Where(s => s != null))
            {
                yield return segment;
                IOperationSegment operation = segment as IOperationSegment;
                IEnumerable<ISignalSegment> inner = operation != null ? new[] { operation.LeftSegment, operation.RightSegment } : segment as IEnumerable<ISignalSegment>;
                foreach (ISignalSegment child in All(inner ?? new ISignalSegment[0]))
                    yield return child;
            }
        }

        private static string Describe(ISignalDescription signal)
        {
            IOperationSignalDescription operation = signal as IOperationSignalDescription;
            // An operation signal prints its operand names joined by +, with - for a missing one,
            // e.g. Signal_2+-.
            if (operation != null)
                return (operation.LeftSignal == null ? "-" : operation.LeftSignal.Name) + "+" + (operation.RightSignal == null ? "-" : operation.RightSignal.Name);
            IDSSegmentSignalDescription segments = (IDSSegmentSignalDescription)signal;
            // A segment signal lists its segments and appends x3 for a loop count of 3; a count of
            // 1 adds nothing.
            return string.Join(",", segments.Select(Describe)) + (segments.LoopCount > 1 ? " x" + segments.LoopCount : "");
        }

        private static string Describe(HostForm form, string signal)
        {
            return Describe(form.Generator.SignalDescriptionSet.GetByName(signal));
        }

        /// <summary>The rows from top to bottom.</summary>
        private static string[] Rows(HostForm form)
        {
            // Rows are ordered by their screen height, so the result is the order the user sees
            // rather than the dictionary's order.
            return form.SetControl.SignalDict.Values.OrderBy(r => r.Parent.PointToScreen(r.Location).Y).Select(r => r.DataSignal.Name).ToArray();
        }

        /// <summary>The model, and what the rows show of it: their order and their drawn segments.</summary>
        private static string Snapshot(HostForm form)
        {
            // Pending window messages run first, so the rows reflect the last change before they
            // are read.
            Application.DoEvents();
            // The model part and the row part are joined by a bar. Each row lists the segments its
            // pane draws, so an undo that restores the model but not the drawing still changes the
            // text.
            return string.Join("; ", form.Generator.SignalDescriptionSet.Select(s => s.Name + "=" + Describe(s)))
                + " | " + string.Join("; ", Rows(form).Select(name => name + "=" + string.Join(",", form.Row(name).SignalPane.SegmentDict.Keys.Select(Describe))));
        }

        #region Jobs

        [Fact]
        public void ASegmentSignalDroppedOnTheLowerHalfOfARowIsInsertedBelowItAndSelected()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                // The drop lands near the row's bottom edge, in its lower half, so the new signal
                // goes below Signal_1. It takes Signal_0, the first free number.
                Host.Drop(row, Tool("Segment Signal"), new PointF(300, row.Height - 10));
                Application.DoEvents();
                Assert.Equal(new[] { "Signal_1", "Signal_0", "Signal_2", "Signal_3", "Signal_4" }, form.Generator.SignalDescriptionSet.Select(s => s.Name));
                Assert.Equal(new[] { "Signal_1", "Signal_0", "Signal_2", "Signal_3", "Signal_4" }, Rows(form));
                Assert.Equal(0, form.Signal("Signal_0").Count);
                Assert.Same(form.Row("Signal_0"), CurrentContext.Instance.GetSelectionObject().Single());
            });
        }

        [Fact]
        public void AnOperationSignalDroppedOnTheStimulusIsAppended()
        {
            Host.Run(form =>
            {
                DropOnStimulus(form, Tool("Operation Signal"), -1);
                ISignalDescription added = form.Generator.SignalDescriptionSet.Last();
                Assert.Equal("Signal_0", added.Name);
                Assert.True(added is IOperationSignalDescription);
                Assert.Equal("Signal_0", Rows(form).Last());
                Assert.Same(form.SetControl.SignalDict[added], CurrentContext.Instance.GetSelectionObject().Single());
            });
        }

        /// <summary>
        /// Each case gives the row, the drop time and height fraction, the description afterwards
        /// and the X axis start afterwards. The last case replaces the first operand Sin with Exp.
        /// </summary>
        [Theory]
        [InlineData("Signal_1", 4.0, 0.5, "Const,Ramp,Exp,RampSlope,Sin,Saw", 0)] // on the insertion point after Ramp
        [InlineData("Signal_1", 10.2, 0.5, "Const,Ramp,RampSlope,Sin,Saw,Exp", 7)] // beside the plot: appended and scrolled to
        [InlineData("Signal_3", 1.5, 0.5, "Loop3(Ramp,Const,Exp),Operation(Sin,RampSlope)", 0)] // into the loop area
        [InlineData("Signal_3", 6.5, 0.15, "Loop3(Ramp,Const),Operation(Exp,RampSlope)", 0)] // on the first operand box
        public void ASegmentTypeDroppedOnARowIsCreatedWithDefaultsWhereItFalls(string signal, double x, double y, string expected, double viewStart)
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row(signal);
                Host.Drop(row, Tool("Exp"), At(row, x, y));
                Assert.Equal(expected, Describe(form, signal));
                ISignalSegment exp = All(form.Signal(signal)).Single(s => ((IDSSignalSegment)s).SegmentType == ExtendedSegmentTypes.Exp);
                // A new Exp segment gets the default length of 5 s wherever it is dropped.
                Assert.Equal(5.0, form.Model.GetSegmentLength(exp));
                // true is passed here, as for inner segments elsewhere, since the Exp may sit in a
                // loop or an operation.
                Assert.NotNull(row.SignalPane.GetAssociatedSegment(exp, true));
                // Only the drop beside the plot moves the view, which then starts at 7 and brings
                // the appended Exp into view.
                Assert.Equal(viewStart, row.SignalPane.XAxis.Scale.Min);
            });
        }

        [Fact]
        public void CopiedSegmentsArePastedInOrderAndCutSignalsMoveToTheClickedPosition()
        {
            Host.Run(form =>
            {
                // Ramp and RampSlope of Signal_1 are copied, then pasted with the row Signal_2
                // selected, which appends them.
                Host.Select(Box(form, "Signal_1", 1), Box(form, "Signal_1", 2));
                ViewController.Instance.OnCommand(CommandIDs.Copy);
                Host.Select(form.Row("Signal_2"));
                ViewController.Instance.OnCommand(CommandIDs.Paste);
                Assert.Equal("Pulse,Exp,Noise,Idle,SignalValue,Ramp,RampSlope", Describe(form, "Signal_2"));
                // Paste inserts copies, not the original instances.
                Assert.NotSame(form.Signal("Signal_1")[1], form.Signal("Signal_2")[5]);

                Host.Select(Box(form, "Signal_1", 3));
                ViewController.Instance.OnCommand(CommandIDs.Delete);
                // Delete removes the Sin at index 3.
                Assert.Equal("Const,Ramp,RampSlope,Saw", Describe(form, "Signal_1"));

                Host.Select(form.Row("Signal_2"), form.Row("Signal_1"));
                ViewController.Instance.OnCommand(CommandIDs.Cut);
                Assert.Equal(new[] { "Signal_3", "Signal_4" }, Rows(form));
                // A click on the stimulus between its two rows, then paste: the copies get new names.
                ViewController.Instance.SetSignalInsertionPoint(1);
                CurrentContext.Instance.SelectSignalDescriptionSet(form.SetControl.SignalDescriptionSet);
                ViewController.Instance.OnCommand(CommandIDs.Paste);
                // The cut signals return at position 1 in set order, not click order, and take the
                // first free names. The old Signal_1 becomes Signal_0, and the old Signal_2
                // becomes Signal_1.
                Assert.Equal(new[] { "Signal_3", "Signal_0", "Signal_1", "Signal_4" }, Rows(form));
                Assert.Equal("Const,Ramp,RampSlope,Saw", Describe(form, "Signal_0"));
                Assert.Equal("Pulse,Exp,Noise,Idle,SignalValue,Ramp,RampSlope", Describe(form, "Signal_1"));
            });
        }

        /// <summary>
        /// keyState 0 moves and 8 copies. The strings give Signal_1 and Signal_2 after the second
        /// and third drops.
        /// </summary>
        [Theory]
        [InlineData(0, "RampSlope,Const,Ramp,Sin,Saw", "Pulse,Exp,Noise,Idle,SignalValue,RampSlope,Const")]
        [InlineData(8, "Const,Ramp,RampSlope,Const,Ramp,Sin,Saw", "Pulse,Exp,Noise,Idle,SignalValue,Const,Ramp")]
        public void DraggedSegmentsMoveOrWithCtrlCopyInTheirOrder(int keyState, string signal1, string signal2)
        {
            Host.Run(form =>
            {
                Host.Select(Box(form, "Signal_1", 1), Box(form, "Signal_1", 0));
                Host.Drop(form.Row("Signal_3"), Selection(SignalSelection.SegmentFormatString), At(form.Row("Signal_3"), 0.5), 8);
                // The Ctrl copy into the loop inserts Const, Ramp in signal order, although Ramp
                // was selected first. The pair lands ahead of the loop's own Ramp and Const.
                Assert.Equal("Loop3(Const,Ramp,Ramp,Const),Operation(Sin,RampSlope)", Describe(form, "Signal_3"));
                Host.Select(Box(form, "Signal_1", 1), Box(form, "Signal_1", 0));
                Host.Drop(form.Row("Signal_1"), Selection(SignalSelection.SegmentFormatString), At(form.Row("Signal_1"), 6.0), keyState);
                // Dropped at 6 s, the pair moves to after RampSlope or, with Ctrl, is copied there
                // while the originals stay.
                Assert.Equal(signal1, Describe(form, "Signal_1"));
                Host.Select(Box(form, "Signal_1", 0), Box(form, "Signal_1", 1));
                SignalDescriptionControl row2 = form.Row("Signal_2");
                // A drop near the right edge appends. The pair copied is whatever now sits at
                // indices 0 and 1 of Signal_1.
                Host.Drop(row2, Selection(SignalSelection.SegmentFormatString), new PointF(row2.Width - 25, 100), 8);
                Assert.Equal(signal2, Describe(form, "Signal_2"));
            });
        }

        /// <summary>
        /// Signal_2 and Signal_1 are selected in that order. A move below Signal_3 keeps set order,
        /// and copies get the names Signal_0 and Signal_5 in the orders shown.
        /// </summary>
        [Theory]
        [InlineData(0, false, "Signal_3,Signal_1,Signal_2,Signal_4", ",a,b,")]
        [InlineData(8, false, "Signal_1,Signal_2,Signal_3,Signal_5,Signal_0,Signal_4", "a,b,,a,b,")]
        [InlineData(8, true, "Signal_1,Signal_2,Signal_3,Signal_4,Signal_0,Signal_5", "a,b,,,a,b")]
        public void DraggedSignalsMoveOrWithCtrlCopyInTheirOrder(int keyState, bool ontoStimulus, string expected, string comments)
        {
            Host.Run(form =>
            {
                form.Signal("Signal_1").Comment = "a";
                form.Signal("Signal_2").Comment = "b";
                // The assignment keyed by Signal_1's name must survive the move or copy.
                form.Generator.Assignments["Signal_1"] = "Platform:Model/Engine/Speed";
                Host.Select(form.Row("Signal_2"), form.Row("Signal_1"));
                SignalDescriptionControl row3 = form.Row("Signal_3");
                if (ontoStimulus)
                    DropOnStimulus(form, Selection(SignalSelection.SignalFormatString), -1, keyState);
                else
                    Host.Drop(row3, Selection(SignalSelection.SignalFormatString), new PointF(300, row3.Height - 10), keyState);
                Assert.Equal(expected, string.Join(",", Rows(form)));
                Assert.Equal(expected, string.Join(",", form.Generator.SignalDescriptionSet.Select(s => s.Name)));
                // Comments show which row is which, since copies carry a and b like their sources.
                Assert.Equal(comments, string.Join(",", form.Generator.SignalDescriptionSet.Select(s => s.Comment)));
                Assert.True(form.Generator.Assignments.ContainsKey("Signal_1"));
                Assert.Empty(MessageHandlerBase.Submitted);
            });
        }

        [Fact]
        public void LoopChildrenLieInsideTheLoopAndSignalRepetitionsAreDrawnGrey()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row3 = form.Row("Signal_3");
                IDSLoopSegment loop = (IDSLoopSegment)form.Signal("Signal_3")[0];
                ViewController.Instance.ScrollSegmentToView(loop);
                // With count 5, each pass of a 1 s Ramp and a 1 s Const makes the loop span 0..10.
                // The Const of the first pass lies at 1..2.
                form.SetInGrid("LoopCount", 5u);
                GraphicSegment drawn = row3.SignalPane.GetAssociatedSegment(loop);
                Assert.Equal(new[] { 0.0, 10.0 }, new[] { drawn.FirstXValue, drawn.LastXValue });
                GraphicSegment constChild = (GraphicSegment)row3.SignalPane.GetAssociatedSegment(loop[1], true);
                Assert.Equal(new[] { 1.0, 2.0 }, new[] { constChild.FirstXValue, constChild.LastXValue });
                // A loop that cannot be evaluated whole is laid out from its children, from its own start.
                form.Signal("Signal_3").Insert(form.Model.CreateConstSegment(2, 0), 0);
                ((IConstSegment)loop[1]).Duration = form.Model.CreateWatcherSymbol(form.Model.CreateWatcher("speed > 3"));
                drawn = row3.SignalPane.GetAssociatedSegment(loop);
                // From 2, five passes of 1 s ramp and the watcher's 5 s stand-in length end at 32.
                Assert.Equal(new[] { 2.0, 32.0, 32.0 }, new[] { drawn.FirstXValue, drawn.LastXValue, row3.SignalPane.GetAssociatedSegment(form.Signal("Signal_3")[2]).FirstXValue });

                SignalDescriptionControl row1 = form.Row("Signal_1");
                Host.Select(row1);
                form.SetInGrid("LoopCount", 3u);
                // Three passes of a 12 s signal end at 36 s.
                Assert.Equal(36.0, row1.MaxXValue);
                CurveItem repetitions = row1.SignalPane.CurveList.OfType<LoopLine>().Single();
                Assert.Equal(Color.Gray, repetitions.Color);
                // The grey LoopLine covers the repetitions, from the end of the first pass at 12
                // to 36.
                Assert.Equal(new[] { 12.0, 36.0 }, new[] { repetitions.Points[0].X, repetitions.Points[repetitions.Points.Count - 1].X });
                // It starts at the height where the first segment starts, so each repetition
                // begins like the original.
                Assert.Equal(row1.SignalPane.CurveList.OfType<SegmentLine>().First().Points[0].Y, repetitions.Points[0].Y);
            });
        }

        [Fact]
        public void AnOperationSegmentComputesItsCurveFromTheOperandsDroppedOnItsBoxes()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                // The Operation dropped at 2 s lands at index 1 with both operands empty.
                Host.Drop(row, Tool("Operation"), At(row, 2.0));
                IOperationSegment operation = (IOperationSegment)form.Signal("Signal_1")[1];
                Assert.Equal("Operation(-,-)", Describe(operation));
                // Height 0.15 hits the first operand box and 0.5 the second, so Const becomes the
                // left operand and Ramp the right.
                Host.Drop(row, Tool("Const"), At(row, 2.5, 0.15));
                Host.Drop(row, Tool("Ramp"), At(row, 2.5, 0.5));
                Assert.Equal("Operation(Const,Ramp)", Describe(operation));
                double[] y = row.SignalPane.GetAssociatedSegment(operation).YValues;
                Assert.Equal(1.0, y[0], 6); // Const 1 + Ramp 0 .. 1
                // The end value is checked to 2 decimal places only, the start to 6.
                Assert.Equal(2.0, y[y.Length - 1], 2);

                Host.Select(row.SignalPane.GetAssociatedSegment(operation.LeftSegment, true));
                ViewController.Instance.OnCommand(CommandIDs.Delete);
                // Deleting the selected operand empties its slot and keeps the operation with its
                // other operand.
                Assert.Equal("Operation(-,Ramp)", Describe(operation));
            });
        }

        [Fact]
        public void TheLicenceGateBlocksTheToolboxDragAndTheDeleteKey()
        {
            Host.Run(form =>
            {
                string before = Snapshot(form);
                ToolBox toolBox = form.Toolbox.Controls.OfType<ToolBox>().Single();
                ViewController.Instance.IsDragging = true;
                // No element is hot, so a drag past the gate fails here instead of waiting for the mouse.
                Host.Call(toolBox, "StartDrag");
                Assert.True(ViewController.Instance.IsDragging); // StartDrag returned before it started a drag

                Host.Select(Box(form, "Signal_1", 1));
                // The row's key handler is called with Delete directly. The unchanged snapshot,
                // the single selection and the disallowed Delete command show that nothing was
                // removed.
                Host.Call(form.Row("Signal_1"), "SignalDescriptionControl_Key", form.Row("Signal_1"), new KeyEventArgs(Keys.Delete));
                Assert.Equal(before, Snapshot(form));
                Assert.Single(CurrentContext.Instance.GetSelectionObject());
                Assert.False(ViewController.Instance.IsCommandAllowed(CommandIDs.Delete));
            });
        }

        #endregion

        #region Rules

        [Fact]
        public void OnlyLoopsOperationsAndSignalValueSegmentsTakeDropsOfTheirKind()
        {
            Host.Run(form =>
            {
                // One drawn box per target kind: a Const, the SignalValue of Signal_2, and the
                // loop and the operation of Signal_3.
                var targets = new Dictionary<string, GraphicSegment>
                {
                    { "Const", Box(form, "Signal_1", 0) }, { "SignalValue", Box(form, "Signal_2", 4) },
                    { "Loop", Box(form, "Signal_3", 0) }, { "Operation", Box(form, "Signal_3", 1) }
                };
                var table = new[]
                {
                    // dragged, target, accepted
                    Tuple.Create("Sin", "Loop", true), Tuple.Create("Operation", "Loop", true), Tuple.Create("Loop", "Loop", false),
                    Tuple.Create("Measurement", "Loop", false), Tuple.Create("Sin", "Operation", true), Tuple.Create("Operation", "Operation", false),
                    Tuple.Create("Loop", "Operation", false), Tuple.Create("Measurement", "SignalValue", true), Tuple.Create("Sin", "SignalValue", false),
                    Tuple.Create("Sin", "Const", false), Tuple.Create("Measurement", "Const", false),
                };
                foreach (var row in table)
                {
                    DragData data = new DragData();
                    // A measurement drag is set up as a signal value, not as a new segment; the
                    // loop and operation flags of other drags come from ViewHelper's own
                    // classification of the name.
                    if (row.Item1 == "Measurement")
                        data.SetSignalValue();
                    else
                        data.SetNewSegment(row.Item1, ViewHelper.IsOperationSegment(row.Item1), ViewHelper.IsLoopSegment(row.Item1));
                    SegmentBox target = new SegmentBox(targets[row.Item2], 0, 1, new Fill(Color.Beige), true);
                    // On failure the message names the pair. Loops take plain segments and
                    // operations, operations take plain segments only, a SignalValue takes only a
                    // measurement, and a Const takes nothing.
                    Assert.True(row.Item3 == ViewHelper.IsDropable(data, target), row.Item1 + " on " + row.Item2);
                }
            });
        }

        [Fact]
        public void NewSignalNamesTakeTheFirstFreeNumber()
        {
            Host.Run(form =>
            {
                ISignalDescriptionSet set = form.Generator.SignalDescriptionSet;
                // Signal_1 to Signal_4 exist, so 0 is the first free number. Once Signal_0 is
                // added, the next free one is 5.
                Assert.Equal("Signal_0", ViewHelper.GenerateNewSignalName(set));
                set.Add(form.Model.CreateSegmentSignal("Signal_0"));
                Assert.Equal("Signal_5", ViewHelper.GenerateNewSignalName(set));
                Assert.StartsWith("Signal_", ViewHelper.GenerateNewSignalName(null));
                // Without a set, the suffix is a 36-character GUID after the 7-character prefix
                // Signal_.
                Assert.Equal(36 + 7, ViewHelper.GenerateNewSignalName(null).Length); // a GUID without a set
                Assert.Equal("Signal_5", ViewHelper.GenerateNewSignalName(set, "Signal", null));
                // Passing Signal_2 as the signal being named lets it keep its own name.
                Assert.Equal("Signal_2", ViewHelper.GenerateNewSignalName(set, "Signal", form.Signal("Signal_2")));
                // A prefix with no existing signals yields Speed_1.
                Assert.Equal("Speed_1", ViewHelper.GenerateNewSignalName(set, "Speed", null));
            });
        }

        /// <summary>
        /// Each entry performs one structure operation on the fixture. The theory below gives the
        /// number of Undo steps each must be reverted with.
        /// </summary>
        private static readonly Dictionary<string, Action<HostForm>> Commands = new Dictionary<string, Action<HostForm>>
        {
            { "AddSignal", form => DropOnStimulus(form, Tool("Segment Signal"), -1) },
            { "InsertSignal", form => DropOnStimulus(form, Tool("Operation Signal"), 1) },
            { "RemoveSignal", form => { Host.Select(form.Row("Signal_2")); ViewController.Instance.OnCommand(CommandIDs.Delete); } },
            { "AddSegment", form => Host.Drop(form.Row("Signal_1"), Tool("Sin"), new PointF(form.Row("Signal_1").Width - 25, 100)) },
            { "InsertSegment", form => Host.Drop(form.Row("Signal_1"), Tool("Sin"), At(form.Row("Signal_1"), 2.0)) },
            { "RemoveSegments", form => { Host.Select(Box(form, "Signal_1", 3), Box(form, "Signal_1", 1)); ViewController.Instance.OnCommand(CommandIDs.Delete); } },
            { "AddSegmentToLoop", form => Host.Drop(form.Row("Signal_3"), Tool("Sin"), At(form.Row("Signal_3"), 0.5)) },
            { "RemoveSegmentFromLoop", form => { Host.Select(form.Row("Signal_3").SignalPane.GetAssociatedSegment(((IDSLoopSegment)form.Signal("Signal_3")[0])[0], true)); ViewController.Instance.OnCommand(CommandIDs.Delete); } },
            { "SetLoopCount", form => { ViewController.Instance.ScrollSegmentToView(form.Signal("Signal_3")[0]); form.SetInGrid("LoopCount", 2u); } },
            { "SetOperationSegment", form => Host.Drop(form.Row("Signal_3"), Tool("Const"), At(form.Row("Signal_3"), 6.5, 0.5)) },
            { "RemoveOperationSegment", form => { Host.Select(form.Row("Signal_3").SignalPane.GetAssociatedSegment(((IOperationSegment)form.Signal("Signal_3")[1]).LeftSegment, true)); ViewController.Instance.OnCommand(CommandIDs.Delete); } },
            { "SetSignal", form => { Host.Select(form.Row("Signal_4")); form.SetInGrid("LeftSignal", form.Signal("Signal_2")); } },
            { "MoveSegments", form => { Host.Select(Box(form, "Signal_1", 0), Box(form, "Signal_1", 1)); Host.Drop(form.Row("Signal_1"), Selection(SignalSelection.SegmentFormatString), At(form.Row("Signal_1"), 9.0)); } },
            { "MoveSignals", form => { Host.Select(form.Row("Signal_1"), form.Row("Signal_2")); Host.Drop(form.Row("Signal_4"), Selection(SignalSelection.SignalFormatString), new PointF(300, 190)); } },
        };

        [Theory]
        [InlineData("AddSignal", 1)]
        [InlineData("InsertSignal", 1)]
        [InlineData("RemoveSignal", 1)]
        [InlineData("AddSegment", 1)]
        [InlineData("InsertSegment", 1)]
        [InlineData("RemoveSegments", 2)]
        [InlineData("AddSegmentToLoop", 1)]
        [InlineData("RemoveSegmentFromLoop", 1)]
        [InlineData("SetLoopCount", 1)]
        [InlineData("SetOperationSegment", 1)]
        [InlineData("RemoveOperationSegment", 1)]
        [InlineData("SetSignal", 1)]
        [InlineData("MoveSegments", 4)]
        [InlineData("MoveSignals", 4)]
        public void EachStructureCommandIsUndoneAndRedoneModelAndRows(string command, int steps)
        {
            Host.Run(form =>
            {
                // The snapshot includes the drawn rows, so undo must restore the drawing as well
                // as the model.
                string before = Snapshot(form);
                Commands[command](form);
                string after = Snapshot(form);
                Assert.NotEqual(before, after);
                // steps is the number of Undo calls the operation needs, e.g. 2 for removing two
                // segments and 4 for moving two items. Redo then replays the same number.
                for (int i = 0; i < steps; i++)
                    CommandManager.Instance.Undo();
                Assert.Equal(before, Snapshot(form));
                for (int i = 0; i < steps; i++)
                    CommandManager.Instance.Redo();
                Assert.Equal(after, Snapshot(form));
            });
        }

        #endregion
    }
}
