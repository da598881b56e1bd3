/*
 * Drives the signal editor view through a host form as a user would, by calling the controls'
 * event handlers with synthetic mouse, key, scroll and window messages, and checks what the panes,
 * axes, menus, tooltips and the host then show. Every test runs its body inside Host.Run on the
 * form it is handed, and the assertions rely on the four rows Signal_1 to Signal_4 that the form
 * shows at the start. The Input class at the end turns chart fractions into pixels, holds modifier
 * keys, rebuilds context menus and reads axis ranges, spans and tooltips back as text rounded to
 * one decimal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using HILAPI.torneTec.Extensions;
using SignalEditorExample;
using torneTec.Common.MessageHandler.DotNetAdapter;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;
using ZedGraph;

namespace ViewLibrary.Tests
{
    public class ViewTests
    {
        [Fact]
        public void TheHostConnectsTheLibraryAndShutDownReleasesIt()
        {
            Host.Run(form =>
            {
                // The message sent while connected reaches the handler, while the one sent after
                // Close does not, so Submitted holds a single entry.
                MessageAdapter.Instance.SendInternalError("connected");
                form.Close();
                MessageAdapter.Instance.SendInternalError("shut down");
                Assert.Single(MessageHandlerBase.Submitted);
                ViewController view = ViewController.Instance;
                // Closing the form clears the controller's adapter, stimulus access, stimulus
                // events and active view, and leaves no selection.
                Assert.True(view.Adapter == null && view.StimulusAccess == null && view.StimulusEvents == null && view.ActiveView == null);
                Assert.Null(CurrentContext.Instance.GetSelectionObject());
            });
        }

        [Fact]
        public void EachSignalIsARowOfItsEvaluatedSegmentsWithLabelsBoxesInsertionLinesAndLoopAreas()
        {
            Host.Run(form =>
            {
                // Rows are listed in table order, and each row's Y axis title carries its signal's
                // name.
                Assert.Equal(new[] { "Signal_1", "Signal_2", "Signal_3", "Signal_4" },
                    form.SetControl.Find<Control>("tableLayoutPanel1").Controls.Cast<SignalDescriptionControl>().Select(r => r.SignalPane.YAxis.Title.Text));
                SignalPane pane = form.Row("Signal_1").SignalPane;
                GraphicSegment ramp = pane.GetAssociatedSegment(form.Signal("Signal_1")[1]);
                // The second segment of Signal_1 is a ramp from x 2 to 4 that rises from 1 to 3;
                // values are rounded to one decimal so that sampling noise doesn't fail the check.
                Assert.Equal(new double[] { 2, 4, 1, 3 }, new[] { ramp.FirstXValue, ramp.LastXValue, ramp.YValues[0], ramp.YValues.Last() }.Select(v => Math.Round(v, 1)));
                // Turns a graph object's location into a pixel rectangle and back into X scale
                // values, so objects are compared by the stretch of signal they cover.
                Func<GraphObj, string> span = o => Input.Span(pane, o.Location.TransformRect(pane));
                // Insertion points are zero-width marks on every boundary of Signal_1, from the
                // start at 0 through 2, 4, 6 and 9 to the end at 12.
                Assert.Equal(new[] { "0..0", "2..2", "4..4", "6..6", "9..9", "12..12" }, pane.GraphObjList.OfType<SegmentInsertionPoint>().Select(span));
                Assert.Equal(new[] { "0..2", "2..4", "4..6", "6..9", "9..12" }, pane.GraphObjList.OfType<SegmentBox>().Select(span));
                // Each label sits at the start of its segment as a zero-width span, next to that
                // segment's kind.
                Assert.Equal(new[] { "Const 0..0", "Ramp 2..2", "Ramp Slope 4..4", "Sin 6..6", "Saw 9..9" }, pane.GraphObjList.OfType<SegmentLabel>().Select(l => l.Text + " " + span(l)));
                pane = form.Row("Signal_3").SignalPane;
                // Signal_3 shows two loop backgrounds, 0..2 and 2..6.
                Assert.Equal(new[] { "0..2", "2..6" }, pane.GraphObjList.OfType<LoopBackgound>().Select(span));
                Assert.Equal(12, form.Row("Signal_4").MaxXValue, 6);

                // Rows past the window lie inside the table's scroll range.
                form.ClientSize = new Size(1280, 560);
                Application.DoEvents();
                ScrollableControl table = form.SetControl.Find<ScrollableControl>("tableLayoutPanel1");
                Assert.True(table.VerticalScroll.Visible);
                // The scroll range must reach at least the bottom edge of the last row, so that
                // row can be scrolled into view after the window is made smaller.
                Assert.True(table.VerticalScroll.Maximum >= form.Row("Signal_4").Bottom - 1);
            });
        }

        [Fact]
        public void EveryModelEventRedrawsTheRowsItConcerns()
        {
            Host.Run(form =>
            {
                HILAPI.torneTec.Model.StimulusModel model = form.Model;
                ISignalDescriptionSet set = form.Generator.SignalDescriptionSet;
                // The new signal and its ramp are added through the model only, and the row and
                // its graphic must appear from the events alone.
                ISegmentSignalDescription added = (ISegmentSignalDescription)model.CreateSegmentSignal("Signal_5");
                set.Add(added);
                ISignalSegment ramp = model.CreateRampSegment(3, 0, 5);
                added.Add(ramp);
                // The graphic is looked up anew on each call, because a redraw replaces the
                // graphic segments with new instances.
                Func<GraphicSegment> graphic = () => form.SetControl.SignalDict[added].SignalPane.GetAssociatedSegment(ramp);
                Assert.Equal(3, graphic().LastXValue, 6);
                // Duration is set by reflection on the segment's runtime type, with a constant
                // symbol of 4, so the ramp's end moves from 3 to 4.
                ramp.GetType().GetProperty("Duration").SetValue(ramp, model.CreateConstSymbol(4));
                Assert.Equal(4, graphic().LastXValue, 6);
                added.Name = "Renamed";
                Assert.Equal("Renamed", form.SetControl.SignalDict[added].SignalPane.YAxis.Title.Text);
                ((IDSLoopSegment)form.Signal("Signal_3")[0]).Add(model.CreateConstSegment(1, 0));
                // A one-unit constant added to Signal_3's loop lengthens it from 12 to 13, and
                // Signal_4 grows with it; once Signal_4's right operand is Signal_1 its end
                // returns to 12.
                Assert.Equal(new double[] { 13, 13 }, new[] { form.Row("Signal_3").MaxXValue, form.Row("Signal_4").MaxXValue }.Select(x => Math.Round(x, 6)));
                ((IOperationSignalDescription)set.GetByName("Signal_4")).RightSignal = set.GetByName("Signal_1");
                Assert.Equal(12, form.Row("Signal_4").MaxXValue, 6);
                ((IDSSignalDescriptionSet)set).PlotResolution = 0.1;
                // With a plot resolution of 0.1 the ramp from 2 to 4 is drawn as 2 / 0.1 + 1 = 21
                // points.
                Assert.Equal(21, form.Row("Signal_1").SignalPane.GetAssociatedSegment(form.Signal("Signal_1")[1]).XValues.Length);
                // The model reports a link once the mapped variable is written after the assignment.
                form.Generator.Assignments["Signal_1"] = "Model/Engine/Speed";
                ((IDSSignalDescription)form.Signal("Signal_1")).MappedVariable = null;
                // A bold Y axis title marks a signal the generator reports as linked to a
                // variable.
                Assert.True(form.Row("Signal_1").SignalPane.YAxis.Title.FontSpec.IsBold);
                added.RemoveByIndex(0);
                // Once the only segment is removed, the pane has no graphic for it and the lookup
                // yields null.
                Assert.Null(graphic());
                set.RemoveByName("Renamed");
                Assert.False(form.SetControl.SignalDict.ContainsKey(added));
                // Removing Signal_5 by name drops its row from the dictionary and leaves the table
                // with its four original rows.
                Assert.Equal(4, form.SetControl.Find<Control>("tableLayoutPanel1").Controls.Count);
            });
        }

        [Fact]
        public void CtrlZAndCtrlYUndoAndRedoAndANewEditEndsTheRedoHistory()
        {
            Host.Run(form =>
            {
                IConstSegment constant = (IConstSegment)form.Signal("Signal_1")[0];
                Action<decimal> edit = value =>
                {
                    // Scrolls the constant into view before form.Edit works on its Value, and the
                    // dialog is closed with OK so that the change goes into the undo history.
                    ViewController.Instance.ScrollSegmentToView(constant);
                    form.Edit("Value", control =>
                    {
                        control.Find<NumericUpDown>("constUpDown").Value = value;
                        control.Find<Button>("bOK").PerformClick();
                    });
                };
                Func<double> shown = () => ((IConstSymbol)constant.Value).Value;
                // Starting from 1: edit to 2, undo gives 1, redo gives 2, undo gives 1 again; the
                // new edit to 3 drops the pending redo of 2, so Ctrl+Y leaves 3 and a last undo
                // returns 1.
                edit(2);
                form.Key(Keys.Control | Keys.Z);
                Assert.Equal(1, shown());
                // The grid shows the value as it is after the undo.
                Assert.Equal("1", TypeDescriptor.GetProperties(form.Grid.SelectedObject)["Value"].GetValue(form.GridObjects()[0]).ToString());
                form.Key(Keys.Control | Keys.Y);
                Assert.Equal(2, shown());
                form.Key(Keys.Control | Keys.Z);
                edit(3);
                form.Key(Keys.Control | Keys.Y);
                Assert.Equal(3, shown());
                form.Key(Keys.Control | Keys.Z);
                Assert.Equal(1, shown());
            });
        }

        [Fact]
        public void CtrlWheelZoomsAroundTheMouseAndTheSynchronisedRowsFollow()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                // A wheel step of -120 with Control held narrows both axes of Signal_1 around the
                // mouse, and Signal_2's X axis takes the same range because the rows share it.
                Input.Holding(Keys.Control, () => row.Mouse("Wheel", MouseButtons.None, row.At(0.3, 0.5), -120));
                Assert.Equal("-1.5..7.5", Input.Range(row.SignalPane.XAxis));
                Assert.Equal("0.2..3.3", Input.Range(row.SignalPane.YAxis));
                Assert.Equal("-1.5..7.5", Input.Range(form.Row("Signal_2").SignalPane.XAxis));
            });
        }

        /// <summary>ZoomStepFraction: each wheel step scales the view by 1 + ZoomStepFraction * Delta / 120.</summary>
        [Theory]
        [InlineData(Keys.Control, 0.1, -120, "0.5..9.5")]
        [InlineData(Keys.Shift, 0.1, -120, "0..10")]
        public void EachWheelStepZoomsByTheStepFractionOnlyWithTheZoomKey(Keys key, double step, int delta, string view)
        {
            // With a step fraction of 0.1 and a delta of -120 the scale factor is 1 + 0.1 * -120 /
            // 120 = 0.9, so 0..10 becomes 9 wide about its middle, 0.5..9.5; with Shift instead of
            // Control the view stays at 0..10.
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                row.ZoomStepFraction = step;
                Input.Holding(key, () => row.Mouse("Wheel", MouseButtons.None, row.At(0.5, 0.5), delta));
                Assert.Equal(view, Input.Range(row.SignalPane.XAxis));
            });
        }

        [Theory]
        [InlineData(CommandIDs.ZoomFixX, "0..10", "0.9..2.6")]
        [InlineData(CommandIDs.ZoomFixY, "2.5..7.5", "0..3.5")]
        public void AnAxisLockFromTheMenuKeepsThatAxisWhileZooming(CommandIDs axis, string x, string y)
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                // The axis lock items stay disabled until zoom mode is on, and entering zoom mode
                // checks the item under test.
                Assert.False(row.Menu(axis).Enabled);
                row.Menu(CommandIDs.ZoomMode).PerformClick();
                Assert.True(row.Menu(axis).Checked);
                row.Menu(axis).PerformClick();
                Assert.False(row.Menu(axis).Checked);
                // After the item is unchecked, five wheel steps at the centre move only the other
                // axis: with ZoomFixX the X axis keeps 0..10, with ZoomFixY the Y axis keeps
                // 0..3.5, and Signal_2's X axis matches the zoomed row.
                Input.Holding(Keys.Control, () => row.Mouse("Wheel", MouseButtons.None, row.At(0.5, 0.5), -600));
                Assert.Equal(x + " " + y, Input.Range(row.SignalPane.XAxis) + " " + Input.Range(row.SignalPane.YAxis));
                Assert.Equal(x, Input.Range(form.Row("Signal_2").SignalPane.XAxis));
            });
        }

        [Fact]
        public void TheZoomRectangleAndThePanDragMoveTheAxesInTheirModes()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                row.Menu(CommandIDs.ZoomMode).PerformClick();
                // In zoom mode the dragged rectangle becomes the new view, here X 2..4 and Y
                // 0.7..2.8.
                row.Drag(row.At(0.2, 0.2), row.At(0.4, 0.8));
                Assert.Equal("2..4 0.7..2.8", Input.Range(row.SignalPane.XAxis) + " " + Input.Range(row.SignalPane.YAxis));
                row.Menu(CommandIDs.PanMode).PerformClick();
                // In pan mode dragging a quarter of the chart to the left shifts the 2-wide view
                // right by 0.5, to 2.5..4.5, and Signal_2 follows; in select mode the same drag
                // leaves the axes unchanged.
                row.Drag(row.At(0.5, 0.5), row.At(0.25, 0.5));
                Assert.Equal("2.5..4.5 0.7..2.8", Input.Range(row.SignalPane.XAxis) + " " + Input.Range(row.SignalPane.YAxis));
                Assert.Equal("2.5..4.5", Input.Range(form.Row("Signal_2").SignalPane.XAxis));
                row.Menu(CommandIDs.SelectMode).PerformClick();
                row.Drag(row.At(0.5, 0.5), row.At(0.25, 0.5));
                Assert.Equal("2.5..4.5", Input.Range(row.SignalPane.XAxis));
            });
        }

        [Fact]
        public void TheScrollBarAndTheHostMoveTheViewWithinTheSignal()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_2");
                form.SetControl.UpdateViewPeriod(4, true);
                ScrollBar bar = form.SetControl.Find<ScrollBar>("hScrollBar1");
                // The largest thumb value, Maximum minus LargeChange plus one, shows the last 4
                // units of the 12-long signal, 8..12.
                Host.Call(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.ThumbPosition, bar.Maximum - bar.LargeChange + 1));
                Assert.Equal("8..12", Input.Range(row.SignalPane.XAxis));
                Host.Call(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
                Assert.Equal("0..4", Input.Range(row.SignalPane.XAxis));
                // ScrollXAxis centres the view on its argument: 6 gives 4..8 for a period of 4,
                // while 1 would give -1..3 and is held at the signal's start as 0..4.
                form.SetControl.ScrollXAxis(6);
                Assert.Equal("4..8", Input.Range(row.SignalPane.XAxis));
                // A drag held at the left edge of the view scrolls it to the left.
                Cursor.Position = form.SetControl.PointToScreen(new Point(10, form.SetControl.Height / 2));
                // With the cursor 10 pixels from the left edge, one auto-scroll tick moves the
                // view 0.1 to the left, from 4..8 to 3.9..7.9.
                Host.Call(form.SetControl, "CheckAutoScroll", Cursor.Position);
                Host.Call(form.SetControl, "DoAutoScrollTick");
                Host.Call(form.SetControl, "StopAutoScroll");
                Assert.Equal("3.9..7.9", Input.Range(row.SignalPane.XAxis));
                form.SetControl.ScrollXAxis(1);
                Assert.Equal("0..4", Input.Range(row.SignalPane.XAxis));

                // One click on the right arrow moves the view one step, and no further once the button is up.
                IntPtr arrow = (IntPtr)((bar.Height / 2 << 16) | (bar.Width - 5));
                Host.Call(bar, "WndProc", Message.Create(bar.Handle, 0x201, (IntPtr)1, arrow));
                Host.Call(bar, "WndProc", Message.Create(bar.Handle, 0x202, IntPtr.Zero, arrow));
                string step = Input.Range(row.SignalPane.XAxis);
                // Messages are pumped for one second so that any repeat of the scroll would have
                // time to run; the range read right after the release must stay as it is.
                for (DateTime end = DateTime.Now.AddSeconds(1); DateTime.Now < end; )
                    Application.DoEvents();
                Assert.NotEqual("0..4", step);
                Assert.Equal(step, Input.Range(row.SignalPane.XAxis));
            });
        }

        [Fact]
        public void FitToScreenShowsTheWholeSignalAndZoomDefaultTheDefaultPeriod()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                Input.Holding(Keys.Control, () => row.Mouse("Wheel", MouseButtons.None, row.At(0.3, 0.3), -600));
                // Clicking just left of the chart, at x fraction -0.05, selects the signal itself,
                // which the row's menu commands then act on.
                row.ClickAt(row.At(-0.05, 0.5));
                row.Menu(CommandIDs.ZoomFitScreen).PerformClick();
                // Fit to screen shows the whole of Signal_1, X 0..12 and Y 0..3.5, and Zoom
                // default sets every row, Signal_4 included, back to 0..10.
                Assert.Equal("0..12 0..3.5", Input.Range(row.SignalPane.XAxis) + " " + Input.Range(row.SignalPane.YAxis));
                row.Menu(CommandIDs.ZoomDefault).PerformClick();
                Assert.Equal("0..10", Input.Range(form.Row("Signal_4").SignalPane.XAxis));
            });
        }

        [Fact]
        public void AnUnsynchronisedRowKeepsItsOwnAxisAndScrollBarUntilItIsSynchronisedAgain()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                row.ClickAt(row.At(-0.05, 0.5));
                // Unsynchronising Signal_1 makes Signal_2 the first synchronised control, and the
                // view period of 4 then applies to the synchronised rows only.
                row.Menu(CommandIDs.DisplaySyncXAxis).PerformClick();
                Assert.Same(form.Row("Signal_2"), form.SetControl.FirstControl);
                form.SetControl.UpdateViewPeriod(4, true);
                Assert.Equal("0..10 0..4", Input.Range(row.SignalPane.XAxis) + " " + Input.Range(form.Row("Signal_3").SignalPane.XAxis));
                ScrollBar own = row.Controls.OfType<CustomScrollbar>().Single();
                row.Refresh();
                Host.Call(own, "OnScroll", new ScrollEventArgs(ScrollEventType.ThumbPosition, own.Maximum - own.LargeChange + 1));
                // The row's own scroll bar at its end shows the last 10 units, 2..12, without
                // moving Signal_3's 0..4.
                Assert.Equal("2..12 0..4", Input.Range(row.SignalPane.XAxis) + " " + Input.Range(form.Row("Signal_3").SignalPane.XAxis));
                // Synchronising again removes the row's own bar, and the other rows take its range
                // of 2..12.
                row.Menu(CommandIDs.DisplaySyncXAxis).PerformClick();
                Assert.Empty(row.Controls.OfType<CustomScrollbar>());
                Assert.Equal("2..12", Input.Range(form.Row("Signal_3").SignalPane.XAxis));
            });
        }

        /// <summary>Each option shows as a pair: its model flag, and the row's pane or graphics.</summary>
        [Theory]
        [InlineData(CommandIDs.DisplayParameters, 0)]
        [InlineData(CommandIDs.DisplayBlockRepr, 1)]
        [InlineData(CommandIDs.DisplaySyncXAxis, 2)]
        [InlineData(CommandIDs.DisplayGrid, 3)]
        public void TheRowMenuTogglesADisplayFlagInTheModelOfEverySelectedRowAndRedrawsThem(CommandIDs option, int pair)
        {
            Host.Run(form =>
            {
                Func<string, string> state = name =>
                {
                    IDSSegmentSignalDescription signal = form.Signal(name);
                    SignalPane pane = form.Row(name).SignalPane;
                    object first = pane.GetAssociatedSegment(signal[0]);
                    // The eight values come in pairs, each pair being a model flag and how the row
                    // shows it; flags that are on by default are negated, so an untouched row
                    // yields eight false values.
                    return string.Join(" ", signal.ShowParameters, typeof(GraphicSegment).GetField("isShowParameters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(first),
                        signal.BlockRepresentation, !pane.XAxis.Scale.IsVisible,
                        !signal.SynchronizedXAxsis, form.Row(name).Controls.OfType<CustomScrollbar>().Any(),
                        !signal.ShowGrid, !pane.XAxis.MajorGrid.IsVisible);
                };
                // For pair p, the on string is true at positions 2p and 2p+1 only.
                string on = string.Join(" ", Enumerable.Range(0, 8).Select(i => i / 2 == pair)), off = string.Join(" ", new bool[8]);
                // Right-clicking Signal_1 and then Control-clicking Signal_2 selects both rows, so
                // the command from Signal_2's menu toggles both and leaves Signal_3 as it was.
                form.Row("Signal_1").ClickAt(form.Row("Signal_1").At(-0.05, 0.5), MouseButtons.Right);
                Input.Holding(Keys.Control, () => form.Row("Signal_2").ClickAt(form.Row("Signal_2").At(-0.05, 0.5)));
                form.Row("Signal_2").Menu(option).PerformClick();
                Assert.Equal(new[] { on, on, off }, new[] { "Signal_1", "Signal_2", "Signal_3" }.Select(state));
                // Running the same command through the controller toggles it back on the
                // selection, so Signal_1 returns to its defaults.
                ViewController.Instance.OnCommand(option);
                Assert.Equal(off, state("Signal_1"));
            });
        }

        [Fact]
        public void F5RedrawsTheSelectedRowAndPropertiesBringsTheGridForward()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                GraphicSegment before = row.SignalPane.GetAssociatedSegment(form.Signal("Signal_1")[0]);
                row.ClickAt(row.At(-0.05, 0.5));
                row.Key(Keys.F5);
                // F5 on the selected row rebuilds its graphics, so the first segment's graphic is
                // a new instance.
                Assert.NotSame(before, row.SignalPane.GetAssociatedSegment(form.Signal("Signal_1")[0]));
                row.Menu(CommandIDs.ShowProperties).PerformClick();
                Assert.True(form.Grid.ContainsFocus);
            });
        }

        [Fact]
        public void TheTitleButtonMaximisesTheRowAndRestoresItToItsPlace()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_2");
                Control table = form.SetControl.Find<Control>("tableLayoutPanel1");
                // The button's location is turned into pixels and moved 3 pixels inward so the
                // click lands inside the button.
                Func<Point> button = () => Point.Round(row.SignalPane.GraphObjList.OfType<TitleButton>().Single().Location.TransformRect(row.SignalPane).Location + new Size(3, 3));
                row.ClickAt(button());
                // Maximising moves the row out of the table onto the set control, hides the table
                // and makes the row more than twice the default row height.
                Assert.True(row.Parent == form.SetControl && !table.Visible && row.ActViewState == ViewStates.Maximize);
                Assert.True(row.Height > 2 * ViewHelper.DefaultSignalHeigth);
                row.ClickAt(button());
                Assert.Equal(ViewStates.Restore, row.ActViewState);
                // Restoring puts the row back at its place between Signal_1 and Signal_3.
                Assert.Equal(new[] { "Signal_1", "Signal_2", "Signal_3", "Signal_4" }, table.Controls.Cast<SignalDescriptionControl>().Select(r => r.DataSignal.Name));
            });
        }

        [Theory]
        [InlineData("Signal_1", 0.21, -0.05, "Start = 1")]
        [InlineData("Signal_3", 0.65, 0.2, "Period = 2")]
        [InlineData("Signal_1", -0.05, 0.5, "Signal not mapped")]
        public void HoveringShowsTheTooltipOfWhatLiesUnderTheMouse(string signal, double x, double y, string tip)
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row(signal);
                // A first move to the middle of the chart must show no tooltip, so the text found
                // after the second move comes from the point under test.
                row.Mouse("Move", MouseButtons.None, row.At(0.45, 0.5));
                Assert.Null(row.Tooltip());
                row.Mouse("Move", MouseButtons.None, row.At(x, y));
                Assert.Contains(tip, row.Tooltip());
            });
        }

        [Fact]
        public void PointsShowTheirCoordinatesOnceZoomedInAndAMappedAxisItsVariable()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_2");
                Func<Point, string> hover = at =>
                {
                    // Each hover starts from a point near the top left, so the tooltip is read
                    // fresh for the point under test.
                    row.Mouse("Move", MouseButtons.None, row.At(0.1, 0.05));
                    row.Mouse("Move", MouseButtons.None, at);
                    return row.Tooltip();
                };
                Func<Point> point = () => Point.Round(row.SignalPane.GeneralTransform(9.5, 2, CoordType.AxisXYScale));
                form.SetControl.UpdateViewPeriod(4, true);
                form.SetControl.ScrollXAxis(9.5);
                // At a period of 4 the point at 9.5, 2 shows no coordinates; at a period of 1 it
                // shows them as "( 9.5, 2 )".
                Assert.Null(hover(point()));
                form.SetControl.UpdateViewPeriod(1, true);
                form.SetControl.ScrollXAxis(9.5);
                Assert.Equal("( 9.5, 2 )", hover(point()));
                form.Generator.Assignments["Signal_2"] = "Model/Engine/Speed";
                // After Signal_2 is assigned a variable, hovering left of its chart shows that
                // variable.
                Assert.StartsWith("Variable: Model/Engine/Speed", hover(row.At(-0.05, 0.5)));
            });
        }

        [Fact]
        public void F1OnTheToolboxAndHelpInTheImportWizardShowTheirHelpPages()
        {
            Host.Run(form =>
            {
                // F1 on the toolbox asks the adapter for help ID 53506.
                Host.Call(form.Toolbox, "OnHelpRequested", new HelpEventArgs(Point.Empty));
                Assert.Equal(53506, form.Adapter.ShownHelpID);
                ViewController.Instance.ScrollSegmentToView(form.Signal("Signal_2")[4]);
                form.Edit("SignalValue", wizard =>
                {
                    wizard.Find<Button>("helpButton").PerformClick();
                    wizard.Find<Button>("cancelButton").PerformClick();
                });
                // The help button of the import wizard opened for Signal_2's fifth segment asks
                // for the MAT file import page, and the wizard is then cancelled.
                Assert.Equal((int)HelpIDs.DiagImportMatFile, form.Adapter.ShownHelpID);
                // Help for several items at once is left to the host.
                SignalDescriptionControl row = form.Row("Signal_1");
                row.ClickAt(row.At(0.3, 0.5));
                Input.Holding(Keys.Control, () => row.ClickAt(row.At(0.1, 0.5)));
                // With two segments selected the set control returns -1 as its context ID.
                Assert.Equal(-1, form.SetControl.GetContextID());
            });
        }

        [Theory]
        [InlineData("Signal_1", 0.3, 0.5, HelpIDs.SegRamp)]
        [InlineData("Signal_2", 0.4, 0.9, HelpIDs.SegExp)]
        [InlineData("Signal_3", 0.4, 0.9, HelpIDs.SegLoop)]
        [InlineData("Signal_3", 0.65, 0.5, HelpIDs.SegRampeSlope)]
        [InlineData("Signal_1", -0.05, 0.5, HelpIDs.SigSegment)]
        [InlineData("Signal_4", -0.05, 0.5, HelpIDs.SigOperation)]
        public void TheContextIDIsTheHelpIDOfTheOneSelectedItem(string signal, double x, double y, HelpIDs id)
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row(signal);
                // A single click selects one item, so its help ID is the context ID: a segment
                // inside the chart, or the signal itself when clicking left of the chart.
                row.ClickAt(row.At(x, y));
                Assert.Equal((long)id, form.SetControl.GetContextID());
            });
        }

        [Fact]
        public void TheHostHearsOfViewChangesAndOfTheMappingProcedureAroundAVariableDrop()
        {
            Host.Run(form =>
            {
                List<string> heard = new List<string>();
                ViewController view = ViewController.Instance;
                // Reports whether the sender is the form's generator and whether Signal_1 is
                // already assigned when the event is raised.
                Func<object, string> mapped = sender => (sender == form.Generator) + " " + form.Generator.Assignments.ContainsKey("Signal_1");
                view.OnBeginMappingProcedure += (sender, e) => heard.Add("begin " + mapped(sender));
                view.OnEndMappingProcedure += (sender, e) => heard.Add("end " + mapped(sender));
                view.OnUpdateMappingProcedure += (sender, e) => heard.Add("update " + mapped(sender));
                view.ActiveSignalGeneratorChanged += (sender, e) => heard.Add("generator " + (view.ActiveSignalGenerator == form.Generator));
                view.ActiveSignalSetChanged += (sender, e) => heard.Add("set");
                // A variable dropped from the host's browser onto Signal_1, behind the licence gate.
                Host.Drop(form.Row("Signal_1"), new DataObject(typeof(HostVariable).FullName, new HostVariable("Model/Engine/Speed", "Platform")), PointF.Empty);
                view.SendUpdateMappingEvent();
                view.ActiveView = null;
                Assert.Null(form.Grid.SelectedObject);
                view.ActiveView = form.SetControl;
                // The begin event comes before the assignment and the end and update events after
                // it; clearing the active view raises a generator change with no generator and a
                // set change, and setting it back raises them again with the form's generator.
                Assert.Equal(new[] { "begin True False", "end True True", "update True True", "generator False", "set", "generator True", "set" }, heard);
            });
        }

        [Fact]
        public void AGeneratorChangedOnAnotherThreadReachesTheHostOnTheUIThread()
        {
            Host.Run(form =>
            {
                Thread ui = Thread.CurrentThread, heardOn = null;
                string heard = null;
                STAHelper.Instance.OnSTASignalGeneratorChanged += (generator, info) =>
                {
                    heard = (generator == form.Generator) + " " + info;
                    heardOn = Thread.CurrentThread;
                };
                Thread worker = new Thread(() => form.Generator.Name = "Renamed");
                worker.Start();
                // Pumping messages while the worker runs lets the handler run on the UI thread,
                // which heardOn then confirms.
                while (worker.IsAlive)
                    Application.DoEvents();
                // The handler learns that the generator's Name changed.
                Assert.Equal("True Name", heard);
                Assert.Same(ui, heardOn);
            });
        }
    }

    /// <summary>Mouse, keys and menus as the user works them, and what the view then shows.</summary>
    internal static class Input
    {
        /// <summary>A point of the row's chart in chart fractions.</summary>
        public static Point At(this SignalDescriptionControl row, double x, double y)
        {
            // Chart fractions run from 0 to 1 across the chart area, so a negative x such as -0.05
            // lands left of the chart on the row's axis area.
            return Point.Round(row.SignalPane.GeneralTransform(x, y, CoordType.ChartFraction));
        }

        public static void Mouse(this Control control, string what, MouseButtons button, Point at, int delta = 0)
        {
            // The handler name is built from what, for example OnMouseWheel or OnMouseDown; delta
            // matters only for the wheel.
            Host.Call(control, "OnMouse" + what, new MouseEventArgs(button, 1, at.X, at.Y, delta));
        }

        public static void ClickAt(this Control control, Point at, MouseButtons button = MouseButtons.Left)
        {
            control.Mouse("Down", button, at);
            control.Mouse("Up", button, at);
        }

        public static void Drag(this Control control, Point from, Point to)
        {
            // A single move between down and up stands for the whole drag.
            control.Mouse("Down", MouseButtons.Left, from);
            control.Mouse("Move", MouseButtons.Left, to);
            control.Mouse("Up", MouseButtons.Left, to);
        }

        public static void Key(this Control control, Keys keys)
        {
            // Only the key-down handler is called; no key-up follows.
            Host.Call(control, "OnKeyDown", new KeyEventArgs(keys));
        }

        /// <summary>Runs the action with a modifier key held, as Mono's X11 keyboard state reports it.</summary>
        public static void Holding(Keys modifier, Action action)
        {
            // Reaches the X11 keyboard's private key state table so that code reading the modifier
            // state sees the key as pressed.
            object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            // Control and Shift are the only modifiers mapped; any other key writes to entry 0.
            int key = modifier == Keys.Control ? 0x11 : modifier == Keys.Shift ? 0x10 : 0;
            // The high bit of an entry marks the key as down; the finally block clears it again
            // even when the action throws.
            keys[key] |= 0x80;
            try
            {
                action();
            }
            finally
            {
                keys[key] &= 0x7f;
            }
        }

        /// <summary>The item of the control's context menu, rebuilt as on opening, that runs the command.</summary>
        public static ToolStripMenuItem Menu(this Control control, CommandIDs command)
        {
            // Raising Opening first lets the menu rebuild its items; the search covers the top
            // level and one level of submenus, and Single throws unless exactly one item carries
            // the command as its tag.
            Host.Call(control.ContextMenuStrip, "OnOpening", new System.ComponentModel.CancelEventArgs());
            return control.ContextMenuStrip.Items.OfType<ToolStripMenuItem>()
                .SelectMany(item => new[] { item }.Concat(item.DropDownItems.OfType<ToolStripMenuItem>()))
                .Single(item => Equals(item.Tag, command));
        }

        public static object[] GridObjects(this HostForm form)
        {
            // The cast assumes the grid holds an array of objects as its selection.
            return (object[])form.Grid.SelectedObject;
        }

        /// <summary>The selected segment kinds or signal names, in selection order.</summary>
        public static string[] Selected()
        {
            // Segment selections are named by their segment kind and anything else is treated as a
            // signal and named by its signal name.
            return CurrentContext.Instance.GetSelectionObject().Select(item => item is ISegmentSelectable
                ? ((ISegmentSelectable)item).GetDataObject().SegmentType.ToString()
                : ((ISignalSelectable)item).GetDataObject().Name).ToArray();
        }

        /// <summary>Whether the row, drawn now, frames the item in the highlight colour.</summary>
        public static bool Framed(this SignalDescriptionControl row, ISelectable item)
        {
            Rectangle bounds = Rectangle.Round(item.GetBoundsRectangle(HighlightArea.All));
            using (Bitmap drawn = new Bitmap(row.Width, row.Height))
            {
                row.DrawToBitmap(drawn, new Rectangle(Point.Empty, row.Size));
                // Only one pixel is tested, at the left edge of the item's bounds halfway down.
                return drawn.GetPixel(bounds.Left, bounds.Top + bounds.Height / 2).ToArgb() == SystemColors.Highlight.ToArgb();
            }
        }

        /// <summary>The text of the row's point tooltip while it is active.</summary>
        public static string Tooltip(this SignalDescriptionControl row)
        {
            ToolTip tip = (ToolTip)typeof(SignalDescriptionControl).GetField("pointTooltip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row);
            // An inactive tooltip yields null rather than its last text.
            return tip.Active ? tip.GetToolTip(row) : null;
        }

        public static string Range(Axis axis)
        {
            // Rounds both ends to one decimal and joins them as min..max, for example -1.5..7.5.
            return Math.Round(axis.Scale.Min, 1) + ".." + Math.Round(axis.Scale.Max, 1);
        }

        /// <summary>The X scale values that a pixel rectangle spans.</summary>
        public static string Span(GraphPane pane, RectangleF rect)
        {
            // Converts the rectangle's left and right pixel edges back to X scale values, rounded
            // to one decimal.
            return Math.Round(pane.XAxis.Scale.ReverseTransform(rect.Left), 1) + ".." + Math.Round(pane.XAxis.Scale.ReverseTransform(rect.Right), 1);
        }
    }
}
