using System;
using System.Drawing;
using ZedGraph;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Underling class of the operation child segment.
    /// </summary>
    public class OperationChildBox : BoxObj, IInteractiveSegment
    {
        public OperationChildSegment graphicChild;
        public ISignalSegment dataSegment;
        /// <summary>
        /// The box is 100 pixels wide on screen, but never wider than the parent segment.
        /// </summary>
        float boxWidth = 100;

        public OperationChildBox(OperationChildSegment graphicChild, ISignalSegment dataSegment, double x, double y, double heigth)
        {
            // The width of 1 on the X scale is only a placeholder; PointInBox and
            // GetBoundsRectangle replace it with a pixel width.
            this.Location = new Location(x, y, 1, heigth, CoordType.XScaleYChartFraction,
                AlignH.Left, AlignV.Top);

            this.ZOrder = ZOrder.D_BehindAxis;
            this.graphicChild = graphicChild;
            this.dataSegment = dataSegment;
            this.IsClippedToChartRect = true;
            _fill.Color = Color.FromArgb(150, Color.Beige);
            // The box starts hidden; it is painted through the Draw overload instead of the normal
            // BoxObj drawing.
            this._isVisible = false;
        }

        /// <summary>
        /// Sets the position of the insert segment at the right areas.
        /// </summary>
        public void SetValues(double x, double y, double height)
        {
            this.Location = new Location(x, y, 1, height, CoordType.XScaleYChartFraction,
                AlignH.Left, AlignV.Top);
        }

        /// <summary>
        /// Defines whether the mouse pointer is located in the clicked operation box.
        /// </summary>
        public override bool PointInBox(PointF pt, PaneBase pane, Graphics g, float scaleFactor)
        {
            //Calculate location

            SignalPane signalPane = graphicChild.GraphicParent.ParentSignal;

            GraphicOperationSegment parentSegment = graphicChild.GraphicParent;

            RectangleF drawRect = signalPane.Chart.Rect;

            RectangleF boxRect = this._location.TransformRect(signalPane);

            PointF posSegmentMin = signalPane.GeneralTransform(parentSegment.FirstXValue, 0, CoordType.XScaleYChartFraction);
            PointF posSegmentMax = signalPane.GeneralTransform(parentSegment.LastXValue, 1, CoordType.XScaleYChartFraction);

            // The box is cut to the segment's pixel width, so a short segment gets a narrower box.
            boxRect.Width = Math.Min(this.boxWidth, posSegmentMax.X - posSegmentMin.X);

            // When the segment starts left of the visible chart, the box is pinned 1 pixel inside
            // the left edge and shortened so it still ends at the segment end.
            if ((posSegmentMin.X <= drawRect.X && posSegmentMax.X > drawRect.Left))
            {
                boxRect.X = drawRect.X + 1;
                boxRect.Width = Math.Min(boxRect.Width, posSegmentMax.X - boxRect.X);
            }
          
            return boxRect.Contains(pt);
        }

        #region[Methods]

        public bool IsSelectArea { get { return true; } }

        public GraphicSegment GetGraphicSegment()
        {
            return graphicChild.GraphicParent;
        }

        public bool IsHighlightable { get { return true; } }

        public bool IsSegmentObject { get { return true; } }

        public bool IsDropArea { get { return true; } }

        public bool IsTooltipArea { get { return true; } }

        /// <summary>
        /// This repeats the geometry of PointInBox, so the highlight matches the hit area; the two
        /// must be changed together.
        /// </summary>
        public RectangleF GetBoundsRectangle(HighlightArea area)
        {
            SignalPane signalPane = graphicChild.GraphicParent.ParentSignal;

            GraphicOperationSegment parentSegment = graphicChild.GraphicParent;

            RectangleF drawRect = signalPane.Chart.Rect;

            RectangleF boxRect = this._location.TransformRect(signalPane);

            PointF posSegmentMin = signalPane.GeneralTransform(parentSegment.FirstXValue, 0, CoordType.XScaleYChartFraction);
            PointF posSegmentMax = signalPane.GeneralTransform(parentSegment.LastXValue, 1, CoordType.XScaleYChartFraction);

            boxRect.Width = Math.Min(this.boxWidth, posSegmentMax.X - posSegmentMin.X);

            if ((posSegmentMin.X <= drawRect.X && posSegmentMax.X > drawRect.Left))
            {
                boxRect.X = drawRect.X + 1;
                boxRect.Width = Math.Min(boxRect.Width, posSegmentMax.X - boxRect.X);
            }

            return boxRect;
        }

        public HighlightArea GetHighlightArea(Point mousePt)
        {
            return HighlightArea.All;
        }

        public void OnClick(MouseEventArgs e)
        {
            graphicChild.OnClick(e);
        }

        public string GetToolTip(Point mousePt, int iPt)
        {
            return graphicChild.GetGeneralTooltip();
        }

        public bool IsDropable(DragData dragData)
        {
            return graphicChild.GraphicParent.IsDropable(dragData);
        }
        #endregion

        /// <summary>
        /// Draw tooltip for the child segments of the a opearation block
        /// </summary>
        /// <param name="newRect">Rectangle of the tooltip</param>
        /// <param name="g">Graphics</param>
        /// <param name="scalefactor">The percentage by which to scale the tooltip element's fonts </param>
        /// <param name="pane">Contains base methods and properties for drawing a graph in the Windows Form</param>
        public void Draw(RectangleF newRect, System.Drawing.Graphics g, float scalefactor, PaneBase pane)
        {
            // The width is that of the hit area, at most boxWidth and never past the segment end,
            // so the width of the passed rectangle is ignored.
            newRect.Width = GetBoundsRectangle(HighlightArea.All).Width;
            _fill.Draw(g, newRect);
            _border.Draw(g, pane, scalefactor, newRect);
        }
    }
}
