using ZedGraph;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// The Loop Top Background shows the green background on the top axsis. 
    /// This fills the complete background from the left to the right of the signal area.
    /// </summary>
    public class LoopTopBackground : BoxObj, IInteractiveSegment
    {
        public GraphicLoop graphicSegment;

        /// <summary>
        /// create the background in light green.
        /// </summary>
        public LoopTopBackground(GraphicLoop graphicSegment, double x1, double width)
        {
            // The box sits above the chart area, from Y = -1 up to Y = 0 in chart fraction, so it
            // is drawn outside the plot.
            this.Location = new Location(x1, -1, width, 1, CoordType.XScaleYChartFraction,
                AlignH.Left, AlignV.Bottom);

            Fill = new Fill(Color.FromArgb(234, 255, 234));
            this.graphicSegment = graphicSegment;
            this.ZOrder = ZOrder.F_BehindGrid;
            // Clipping is turned off because the box lies outside the chart rectangle and would
            // otherwise never be painted.
            this.IsClippedToChartRect = false;
            // The box starts hidden and is only shown once it is made visible elsewhere.
            IsVisible = false;
        }

        #region[Public methods]

        /// <summary>
        /// Sets the Position and width of the background area.
        /// </summary>
        public void SetValues(double x1, double width)
        {
            // Only the position and width change; the fill and the Y placement keep the values set
            // in the constructor.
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

        #region[IInteractiveSegment Members]

        public bool IsSelectArea { get { return true; } }

        public bool IsHighlightable { get { return false; } }

        public bool IsDropArea { get { return false; } }

        public bool IsTooltipArea { get { return true; } }

        #endregion //[IInteractiveSegment Members]

        #region [IInteractive Members]

        public bool IsDropable(DragData dragData)
        {
            return false;
        }

        public string GetToolTip(Point mousePt, int iPt)
        {
            return graphicSegment.GetGeneralTooltip();
        }

        #endregion

        public HighlightArea GetHighlightArea(Point mousePt)
        {
            return HighlightArea.None;
        }

        public RectangleF GetBoundsRectangle(HighlightArea area)
        {
            return RectangleF.Empty;
        }
    }
}
