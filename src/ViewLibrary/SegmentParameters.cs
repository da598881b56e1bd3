using ZedGraph;
using System.Drawing;


// ReSharper disable ConvertPropertyToExpressionBody
namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Paints the value of the startrvalue or fixed value centered on the top axis on the signal graph.
    /// </summary>
    public class SegmentParameters : TextObj
    {
        public GraphicSegment graphicSegment;

        /// <summary>
        /// The text is anchored at mid-height of the chart at the given X.
        /// </summary>
        public SegmentParameters(GraphicSegment graphicSegment, double x, string displayText, bool blockRepresentation)
            : base(displayText, x, 0.5, CoordType.XScaleYChartFraction, AlignH.Left, AlignV.Top)
        {
            this.graphicSegment = graphicSegment;
            FontSpec.StringAlignment = StringAlignment.Near;            
            this.IsClippedToChartRect = true;


            this.FontSpec.Fill.Color = Color.Bisque;
            SetFill(blockRepresentation);

            this.ZOrder = ZOrder.B_BehindLegend;
        }

        public void SetValues(double x, string displayText, bool blockRepresentation)
        {
            Location.X = x;            
            Text = displayText;
            SetFill(blockRepresentation);
        }

        /// <summary>
        /// In block representation both border and fill are hidden, leaving only the text.
        /// </summary>
        private void SetFill(bool blockRepresentation)
        {
            this.FontSpec.Border.IsVisible = !blockRepresentation;
            this.FontSpec.Fill.IsVisible = !blockRepresentation;
        }
        

        /// <summary>
        /// Because we would like to show some special text, we don't want any
        /// traditional text painted.  Overriding the Draw method and simply
        /// ignoring any call to it allows us to achieve this.
        /// </summary>
        /// <param name="g">The described graphics object</param>
        /// <param name="pane">The current pane object</param>
        /// <param name="scaleFactor">Scaling factor to be used for rendering objects</param>
        public override void Draw(Graphics g, PaneBase pane, float scaleFactor)
        {
        }
    }
}
