using ZedGraph;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// A line on the positon of one segment on the xaxis of the rects region which corresponds 
    /// to the begin and end of the segment.
    /// </summary>
    public class XAxisBox : BoxObj
    {
        public GraphicSegment graphicSegment;

        public XAxisBox(GraphicSegment graphicSegment, double x1, double width)
        {
            // The box starts at the bottom edge of the chart (Y = 1) and extends 0.2 chart fraction
            // downward, marking the segment's span on the axis.
            this.Location = new Location(x1, 1, width, 0.2, CoordType.XScaleYChartFraction,
                AlignH.Left, AlignV.Top);

            this.graphicSegment = graphicSegment;
            Border.IsVisible = false;
            Fill = new Fill(Color.Red);

            this.ZOrder = ZOrder.D_BehindAxis;
        }

        #region[Public methods]

        /// <summary>
        /// Set's the Position and width of the line.
        /// </summary>
        public void SetValues(double x1, double width)
        {
            Location.X = x1;
            Location.Width = width;
        }
        #endregion

        /// <summary>
        /// Always false, so the marker never takes part in hit-testing.
        /// </summary>
        public override bool PointInBox(PointF pt, PaneBase pane, Graphics g, float scaleFactor)
        {
            return false;
        }
    }
}
