/*
 * Paints a segment's coloured area across the full chart height and its X span, behind the grid.
 * It serves as the segment's main hit area: clicks, drop checks and tooltips are forwarded to the
 * owning GraphicSegment. SetValues moves, resizes and refills it in place.
 */
using System;
using ZedGraph;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Represents a colored area of a segment which represents the segmenttype on the signal.
    /// </summary>
    public class SegmentBox : BoxObj, IInteractiveSegment
    {
        /// <summary>
        /// Marked as flags, so values can be combined; for example, 3 means both
        /// BlockRepresentation and Loop.
        /// </summary>
        [Flags]
        public enum SegmentBoxColor
        {
            Normal = 0x0,
            BlockRepresentation = 0x1,
            Loop = 0x2,
        }

        public GraphicSegment graphicSegment;

        /// <summary>
        /// Set only in the constructor; it decides whether IsDropArea reports the box as a drop
        /// target.
        /// </summary>
        private bool isDropArea;

        public SegmentBox(GraphicSegment graphicSegment, double x1, double width, Fill boxFill, bool isDropArea)
        {
            // The box covers the full chart height at the segment's X span, behind the grid, so
            // curves and grid stay on top.
            this.Location = new Location(x1, 0, width, 1, CoordType.XScaleYChartFraction,
                AlignH.Left, AlignV.Bottom);

            this.graphicSegment = graphicSegment;
            ZOrder = ZOrder.F_BehindGrid;
            IsClippedToChartRect = true;

            this.Fill = boxFill;
            this.isDropArea = isDropArea;
        }

        public void SetValues(double x1, double width, Fill boxFill)
        {
            Location.X = x1;
            Location.Width = width;
            // The fill is replaced with each update, so the colour can change along with the
            // position.
            Fill = boxFill;
        }

        #region[IInteractive]

        public bool IsSelectArea { get { return true; } }

        public bool IsHighlightable { get { return true; } }

        public bool IsSegmentObject { get { return true; } }

        public bool IsDropArea { get { return isDropArea; } }

        /// <summary>
        /// Tooltips are turned off for this area even though GetToolTip is implemented.
        /// </summary>
        public bool IsTooltipArea { get { return false; } }       

        #endregion

        #region [Methods]

        public GraphicSegment GetGraphicSegment()
        {
            return graphicSegment;
        }

        public RectangleF GetBoundsRectangle(HighlightArea area)
        {
            // Converts the box's scale and chart-fraction location into a pixel rectangle in the
            // parent signal pane. This gives the segment's full-height rectangle.
            return Location.TransformRect(this.graphicSegment.ParentSignal);
        }

        public HighlightArea GetHighlightArea(Point mousePt)
        {
            return HighlightArea.All;
        }

        public void OnClick(MouseEventArgs e)
        {
            graphicSegment.OnClick(e);
        }

        public bool IsDropable(DragData dragData)
        {
            // Whether a drag can be dropped here is decided by the owning segment.
            return graphicSegment.IsDropable(dragData);
        }

        public string GetToolTip(Point mousePt, int iPt)
        {
            return graphicSegment.GetGeneralTooltip();
        }

        #endregion


    }
}
