/*
 * Graph objects for a signal pane drawn with ZedGraph: a fixed-size marker image near the chart's
 * top-left corner, a thin gray line, and a full-height background box spanning one segment's X
 * range. The box passes clicks, drop checks and tooltips to its GraphicLoop. It also answers edge
 * hit tests in screen pixels, derived from its location through the segment's ParentSignal.
 */
using System.Drawing;
using ZedGraph;
using System.Windows.Forms;

// ReSharper disable CompareOfFloatsByEqualityOperator
#pragma warning disable 1591
namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Marker image placed in chart fractions; IsScaled false draws it at its own pixel size
    /// instead of stretching it to the 0.01 by 0.10 location box.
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
        /// Replaces the whole point list with one built from the paired arrays, so xArray[i] pairs
        /// with yArray[i] and earlier points are dropped, not appended to.
        /// </summary>
        public void SetValues(double[] xArray, double[] yArray)
        {
            PointPairList ppl = new PointPairList(xArray, yArray);
            this.Points = ppl;
        }
    }

    /// <summary>
    /// Underling class of the model segment.
    /// </summary>
    public class LoopBackgound : BoxObj, IInteractiveSegment
    {
        public GraphicLoop graphicSegment;
        /// <summary>
        /// Chooses the fill colour, whether the box highlights or accepts drops, and whether it
        /// takes part in hit tests while no drag is running.
        /// </summary>
        bool loopArea;

        /// <summary>
        /// Create area of the model segment
        /// A superior model settings area is light green and an inferior model settings area is light gray.
        /// </summary>
        public LoopBackgound(GraphicLoop graphicSegment, double x1, double width, bool loopArea)
        {
            this.loopArea = loopArea;

            // X and width are X-axis scale units, so the box follows zoom and pan; Y and height
            // are chart fractions, so a height of 1 covers the full chart height whatever the Y
            // scale.
            Location = new Location(x1, 0, width, 1, CoordType.XScaleYChartFraction,
                AlignH.Left, AlignV.Bottom);

            Fill = loopArea ? new Fill(Color.FromArgb(230, 239, 230)) : new Fill(Color.FromArgb(234, 255, 234));
            this.graphicSegment = graphicSegment;
            // Drawn behind the grid and clipped to the chart rectangle, so it shades the plot
            // background without spilling into the margins.
            ZOrder = ZOrder.F_BehindGrid;
            IsClippedToChartRect = true;
        }

        #region[Public methods]

        /// <summary>
        /// Sets the Position and width of the model area.
        /// </summary>
        public void SetValues(double x1, double width)
        {
            Location.X = x1;
            Location.Width = width;
        }

        public GraphicSegment GetGraphicSegment()
        {
            return graphicSegment;
        }

        public void OnClick(MouseEventArgs e)
        {
            graphicSegment.OnClick(e);
        }

        #endregion

        #region[IInteractive]

        public bool IsSelectArea { get { return true; } }

        /// <summary>
        /// Only non-loop areas highlight or accept drops; both kinds are selectable, and neither
        /// reports a tooltip area.
        /// </summary>
        public bool IsHighlightable { get { return !loopArea; } }

        public bool IsDropArea { get { return !loopArea; } }

        public bool IsTooltipArea { get { return false; } }

        #endregion

        public bool IsDropable(DragData dragData)
        {
            return graphicSegment.IsDropable(dragData);
        }

        public string GetToolTip(Point mousePt, int iPt)
        {
            return graphicSegment.GetGeneralTooltip();
        }

        public override bool PointInBox(PointF pt, PaneBase pane, Graphics g, float scaleFactor)
        {
            // Outside a drag, a non-loop area reports no hit even for a point inside it, so mouse
            // handling passes over the box; loop areas, and any box during a drag, keep the base
            // result.
            bool ret = base.PointInBox(pt, pane, g, scaleFactor);
            //#1161679 Block representation: The context menu can't be opened if the mouse is located over the green block 
            if (ret && !ViewController.Instance.IsDragging && !this.loopArea)
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Left and Rigth give 20-pixel strips at the box's edges over its full height, All gives
        /// the whole box, and any other value gives RectangleF.Empty.
        /// </summary>
        public RectangleF GetBoundsRectangle(HighlightArea area)
        {
            RectangleF rect = RectangleF.Empty;

            switch (area)
            {
                case HighlightArea.Left:
                    RectangleF boundsForLeft = Location.TransformRect(this.graphicSegment.ParentSignal);

                    rect = new RectangleF(boundsForLeft.Location, new SizeF(20, boundsForLeft.Height));
                    break;

                case HighlightArea.Rigth:
                    RectangleF boundsForRight = Location.TransformRect(this.graphicSegment.ParentSignal);

                    // Example: a box from X 100 to 400 pixels gives a right strip from 380 to 400.
                    rect = new RectangleF(boundsForRight.Right - 20, boundsForRight.Y, 20, boundsForRight.Height);
                    break;
                case HighlightArea.All:
                    rect = Location.TransformRect(this.graphicSegment.ParentSignal);
                    break;
            }
            return rect;
        }

        /// <summary>
        /// Hit zones are 40 pixels wide, twice the drawn strips, and exclusive at both ends, so a
        /// point exactly on an edge or in the middle yields None.
        /// </summary>
        public HighlightArea GetHighlightArea(Point mousePt)
        {
            HighlightArea area = HighlightArea.None;

            RectangleF loopRect = Location.TransformRect(this.graphicSegment.ParentSignal);

            float closerWidth = 40;

            if (mousePt.X > loopRect.Left && mousePt.X < loopRect.Left + closerWidth)
            {
                area = HighlightArea.Left;
            }
            // Tested after the left zone, so on a box narrower than 80 pixels the overlap goes to
            // Rigth: with Left 100 and Right 150, X 130 meets both tests and yields Rigth.
            if (mousePt.X > loopRect.Right - closerWidth && mousePt.X < loopRect.Right)
            {
                area = HighlightArea.Rigth;
            }
            return area;            
        }
    }
}
