/*
 * Plots a segment's value curve with circle symbols of size 4. Dialog parameter segments are drawn
 * as forward steps without anti-aliasing. SetValues loads either every point or a filtered list
 * capped at ViewHelper.MaxSegmentSampleSteps, and sets whether symbols show. The line is not drawn
 * while the owning segment is in outer view. Tooltips, available only while symbols are visible,
 * show the hovered point's coordinates.
 */
using HILAPI.torneTec.Extensions;
using System;
using ZedGraph;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Contains painting information of the line of the actual segment.
    /// </summary>
    public class SegmentLine : LineItem, IInteractiveSegment
    {
        public GraphicSegment graphicSegment;

        /// <summary>
        /// defines the width of the line pen
        /// </summary>
        public SegmentLine(GraphicSegment graphicSegment, bool isChild)
            : base("")
        {
            this.graphicSegment = graphicSegment;
            this.Symbol.Type = SymbolType.Circle;
            this.Symbol.Size = 4;
            IsSelectable = true;
            this.Line.IsOptimizedDraw = true;
            this.Line.Width = 1;
            // The owning segment and its DataSegment must be set before construction, since the
            // segment type is read here.
            if (graphicSegment.DataSegment.SegmentType == ExtendedSegmentTypes.DialogParameterSegment)
            {
                // A forward step holds each Y value until the next X, so parameter values appear
                // as flat levels.
                this.Line.StepType = StepType.ForwardStep;                
                this.Line.IsAntiAlias = false;
            }
        }

        #region [IInteractiveSegment Members]

        /// <summary>
        /// The IInteractiveSegment.GetGraphicSegment() method implementation
        /// </summary>
        /// <returns>Returns the defined segment.</returns>
        public GraphicSegment GetGraphicSegment()
        {
            return graphicSegment;
        }

        public void OnClick(MouseEventArgs e)
        {
            graphicSegment.OnClick(e);
        }

        #endregion //[IInteractiveSegment Members]

        #region[IInteractive Members]

        public bool IsSelectArea { get { return true; } }

        public bool IsHighlightable { get { return false; } }

        public bool IsDropArea { get { return false; } }

        /// <summary>
        /// Point tooltips are offered only while data point symbols are shown.
        /// </summary>
        public bool IsTooltipArea { get { return this.Symbol.IsVisible; } }

        #endregion

        #region[Overrides]

        public override void Draw(Graphics g, GraphPane pane, int pos, float scaleFactor)
        {
            // In outer view the curve is skipped entirely, while other objects of the segment can
            // still paint.
            if (!graphicSegment.IsOuterView())
            {
                base.Draw(g, pane, pos, scaleFactor);     
            }
        }

        #endregion

        /// <summary>
        /// Sets the position of the inner segment line and show the symbols.
        /// </summary>
        public void SetValues(double[] xArray, double[] yArray, bool showAllPoints, bool showSymbols)
        {
            if (showAllPoints)
            {
                this.Points = new PointPairList(xArray, yArray);
            }
            else
            {
                FilteredPointList points = new FilteredPointList(xArray, yArray);
                // The bounds span all doubles, so no X range is cut off. ZedGraph's
                // FilteredPointList then limits the points drawn to the given step count.
                points.SetBounds(double.MinValue, double.MaxValue, ViewHelper.MaxSegmentSampleSteps);
                this.Points = points;
            }
            // Symbol visibility is set on every call, so it also decides whether tooltips are
            // offered.
            this.Symbol.IsVisible = showSymbols;
        }

        public bool ShowDataPoints
        {
            get { return this.Symbol.IsVisible; }
            set { this.Symbol.IsVisible = value; }
        }

        public PointPair FirstPoint
        {
            get 
            {
                // An empty point list gives null rather than throwing.
                if (Points.Count > 0)
                {
                    return Points[0];
                }
                return null;
            }
        }

        public PointPair LastPoint
        {
            get
            {
                // For a single point, LastPoint and FirstPoint return the same point.
                if (Points.Count > 0)
                {
                    return Points[Points.Count - 1];
                }
                return null;
            }
        }


        public string GetToolTip(Point mousePt, int iPt)
        {
            // iPt is the index of the point hit by the mouse in the current point list.
            PointPair point = Points[iPt];

            if (point != null)
            {
                return ViewHelper.CreatePointString(point.X, point.Y);
            }
            return null;
        }

        public bool IsDropable(DragData dragData)
        {
            return false;
        }


        public System.Drawing.RectangleF GetBoundsRectangle(HighlightArea area)
        {
            // An empty rectangle together with HighlightArea.None means the line is never drawn as
            // highlighted.
            return RectangleF.Empty;
        }

        public HighlightArea GetHighlightArea(Point mousePt)
        {
            return HighlightArea.None;
        }
    }
}
