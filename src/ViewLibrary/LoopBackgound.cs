using System.Drawing;
using ZedGraph;

#pragma warning disable 1591
namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Small unscaled loop icon fixed at the top left of the pane, in chart-fraction coordinates.
    /// </summary>
    public class LoopImage : ImageObj
    {
        private SignalPane signalPane;

        public SignalPane SignalPane
        {
            get { return signalPane; }
            set { signalPane = value; }
        }

        public LoopImage(Image image, SignalPane associatedPane)
        {
            this.Image = image;
            this.IsScaled = false;
            this.Location.X = 0.005;
            this.Location.Y = 0.02;
            this.Location.Width = 0.01;
            this.Location.Height = 0.10;
            this.Location.CoordinateFrame = CoordType.ChartFraction;
            this.Location.AlignV = AlignV.Top;
            this.Location.AlignH = AlignH.Left;
            this.signalPane = associatedPane;
        }
    }

    /// <summary>
    /// Gray one-pixel line without symbols, showing a loop's curve in the pane.
    /// </summary>
    public class LoopLine : LineItem
    {
        private SignalPane signalPane;

        public SignalPane SignalPane
        {
            get { return signalPane; }
            set { signalPane = value; }
        }

        public LoopLine(SignalPane associatedPane)
            : base("")
        {
            this.signalPane = associatedPane;
            this.Line.IsOptimizedDraw = true;
            this.Symbol.IsVisible = false;
            this.Line.Color = Color.Gray;
            this.Line.Width = 1;
        }

        /// <summary>
        /// Both arrays must be the same length; the point list is replaced, not appended.
        /// </summary>
        public void SetValues(double[] xArray, double[] yArray)
        {
            PointPairList ppl = new PointPairList(xArray, yArray);
            this.Points = ppl;
        }
    }
}
