/*
 * Draws only a highlight-coloured border, 4 wide with no fill, around a segment's X span over the
 * full chart height. It always returns false from PointInBox, so it marks the selection without
 * ever taking mouse hits.
 */
using ZedGraph;
using System.Drawing;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class SelectionBox : BoxObj
    {
        public GraphicSegment graphicSegment;

        public SelectionBox(GraphicSegment graphicSegment, double x1, double width)
        {
            // With top alignment, Y 0 and a height of 1 cover the chart from its top edge to its
            // bottom edge.
            this.Location = new Location(x1, 0, width, 1, CoordType.XScaleYChartFraction,
            AlignH.Left, AlignV.Top);
            this.Fill.IsVisible = false;
            this.Border.Width = 4;
            this.Border.Color = SystemColors.Highlight;
            this.graphicSegment = graphicSegment;
            this.IsClippedToChartRect = true;
        }

        #region[Public methods]

        /// <summary>
        /// Sets the Position and width of the background area.
        /// </summary>
        public void SetValues(double x1, double width)
        {
            Location.X = x1;
            // Only X and width change, so the box keeps its full height.
            Location.Width = width;
        }

        #endregion
        public override bool PointInBox(PointF pt, PaneBase pane, Graphics g, float scaleFactor)
        {
            return false;
        }
    }
}
