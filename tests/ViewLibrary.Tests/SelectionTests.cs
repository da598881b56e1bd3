/*
 * Checks what mouse clicks and key presses select in the signal rows and what the property grid
 * then receives. row.At turns chart fractions into points for ClickAt, and Input.Holding keeps a
 * modifier down during a click. Input.Selected lists the selected segment types or signal names,
 * and form.GridObjects returns the grid's objects. Segment and row selections do not mix, Shift
 * ranges run from the first selected item, and Ctrl+A widens a selection within its kind. The
 * background, the generator and ScrollSegmentToView each replace the selection.
 */
using System.Linq;
using System.Windows.Forms;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

namespace ViewLibrary.Tests
{
    public class SelectionTests
    {
        [Fact]
        public void ClickingASegmentFramesItInBlueAndHandsItsEditObjectToTheGrid()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                // x 0.3 of the 0..10 s view hits the second segment of Signal_1, a ramp, which
                // alone is framed.
                row.ClickAt(row.At(0.3, 0.5));
                Assert.True(row.Framed(row.SignalPane.GetAssociatedSegment(form.Signal("Signal_1")[1])));
                Assert.False(row.Framed(row.SignalPane.GetAssociatedSegment(form.Signal("Signal_1")[0])));
                Assert.IsType<EditRampSegment>(form.GridObjects()[0]);
            });
        }

        /// <summary>Positions in chart fractions of the default view 0..10 s; x below 0 is the Y axis.</summary>
        [Theory]
        [InlineData("Signal_1", 0.61, -0.05, "EditSineSegment")]    // label above the chart
        [InlineData("Signal_1", 0.1, 0.714, "EditConstSegment")]    // line at y = 1
        [InlineData("Signal_3", 0.05, 0.9, "EditRampSegment")]      // loop child
        [InlineData("Signal_3", 0.4, 0.9, "EditLoopSegment")]       // repetition area
        [InlineData("Signal_3", 0.65, 0.2, "EditSineSegment")]      // first operand
        [InlineData("Signal_3", 0.65, 0.5, "EditRampSlopeSegment")] // second operand
        [InlineData("Signal_3", 0.85, 0.9, "EditOperationSegment")]
        [InlineData("Signal_1", -0.05, 0.5, "EditSegmentSignal")]
        [InlineData("Signal_4", -0.05, 0.5, "EditOperationSignal")]
        public void AClickSelectsWhatLiesUnderTheMouse(string signal, double x, double y, string shown)
        {
            Host.Run(form =>
            {
                form.Row(signal).ClickAt(form.Row(signal).At(x, y));
                Assert.Equal(shown, form.GridObjects().Single().GetType().Name);
            });
        }

        [Fact]
        public void CtrlAddsShiftAddsTheRangeFromTheFirstSelectedAndKindsAndRowsDoNotMix()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                // Clicking Saw near the end anchors the range. The Shift-click at 3 s then selects
                // back to Ramp, listed from the anchor.
                row.ClickAt(row.At(0.95, 0.5));
                Input.Holding(Keys.Shift, () => row.ClickAt(row.At(0.3, 0.5)));
                Assert.Equal(new[] { "Saw", "Sin", "RampSlope", "Ramp" }, Input.Selected());
                Input.Holding(Keys.Control, () => row.ClickAt(row.At(0.1, 0.5)));
                Input.Holding(Keys.Control, () => form.Row("Signal_2").ClickAt(form.Row("Signal_2").At(0.1, 0.5)));
                Input.Holding(Keys.Control, () => row.ClickAt(row.At(-0.05, 0.5)));
                // Only Const joined. The segment in Signal_2 belongs to another row and the Y-axis
                // click selects a signal, so both of those Ctrl-clicks were ignored.
                Assert.Equal(new[] { "Saw", "Sin", "RampSlope", "Ramp", "Const" }, Input.Selected());
                Assert.Equal(5, form.GridObjects().Length);
                // A plain click on a selected segment settles on it alone when the button is released.
                row.ClickAt(row.At(0.1, 0.5));
                Assert.Equal(new[] { "Const" }, Input.Selected());

                form.Row("Signal_3").ClickAt(form.Row("Signal_3").At(-0.05, 0.5));
                Input.Holding(Keys.Shift, () => row.ClickAt(row.At(-0.05, 0.5)));
                Input.Holding(Keys.Control, () => row.ClickAt(row.At(0.3, 0.5)));
                // The row selection ranges from Signal_3 up to Signal_1, and the Ctrl-click on a
                // segment is ignored.
                Assert.Equal(new[] { "Signal_3", "Signal_2", "Signal_1" }, Input.Selected());
            });
        }

        [Fact]
        public void CtrlASelectsEverySegmentOfTheRowOrEveryRow()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                row.Key(Keys.Control | Keys.A);
                // With nothing selected, Ctrl+A selects nothing, neither in Input nor in the
                // selection object.
                Assert.Empty(Input.Selected());
                Assert.Equal(0, CurrentContext.Instance.GetSelectionObject().Copy().Count);
                row.ClickAt(row.At(0.3, 0.5));
                row.Key(Keys.Control | Keys.A);
                // With a segment selected, Ctrl+A takes all five segments of Signal_1. With a row
                // selected, below, it takes all four rows.
                Assert.Equal(5, Input.Selected().Length);
                row.ClickAt(row.At(-0.05, 0.5));
                row.Key(Keys.Control | Keys.A);
                Assert.Equal(4, Input.Selected().Length);
            });
        }

        [Fact]
        public void TheTableBackgroundSelectsTheSetAndTheHostTheGenerator()
        {
            Host.Run(form =>
            {
                form.SetControl.Find<Control>("tableLayoutPanel1").Mouse("Down", MouseButtons.Left, new System.Drawing.Point(5, 205));
                Assert.IsType<SignalDescriptionSetPropertyProxy>(form.GridObjects().Single());
                // The press at height 205 also sets where new signals go, here position 1.
                Assert.Equal(1, ViewController.Instance.GetSignalInsertionPosition());
                CurrentContext.Instance.SelectSignalGenerator(form.Generator);
                Assert.IsType<SignalGeneratorPropertyProxy>(form.GridObjects().Single());
                // Selecting the generator leaves no segment or row selected.
                Assert.Empty(Input.Selected());
            });
        }

        [Fact]
        public void TheHostScrollsASegmentToTheMiddleOfTheViewAndSelectsItAlone()
        {
            Host.Run(form =>
            {
                SignalDescriptionControl row = form.Row("Signal_1");
                row.ClickAt(row.At(0.1, 0.5));
                // A 2 s view period makes the scroll visible. The Const selection is replaced by
                // Saw alone, and the axis ends on 8..10.
                form.SetControl.UpdateViewPeriod(2, true);
                ViewController.Instance.ScrollSegmentToView(form.Signal("Signal_1")[4]);
                Assert.Equal(new[] { "Saw" }, Input.Selected());
                Assert.Equal("8..10", Input.Range(row.SignalPane.XAxis));
            });
        }
    }
}
