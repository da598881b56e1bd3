/*
 * Renders an operand's label inside an operation child box. The fill turns pale red when no data
 * segment is bound and whitesmoke otherwise. SetValues refreshes the data segment, tint, position
 * and text together.
 */
using ZedGraph;
using System.Drawing;
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Paints the Name of the left and right part e.g. "Segment" on the inside of the operation boxes (See OperationChildBox).
    /// </summary>
    public class OperationChildText : TextObj
    {
        private OperationChildSegment graphicChild;
        static Color correctColor = Color.WhiteSmoke;
        static Color failColor = Color.FromArgb(255, 220, 220);
        public ISignalSegment dataSegment;

        public OperationChildText(OperationChildSegment graphicChild, ISignalSegment dataSegment, double x, double y, string displayText)
        {
            this.Location.CoordinateFrame = CoordType.XScaleYChartFraction;
            this.Location.AlignH = AlignH.Left;            
            this.Location.AlignV = AlignV.Bottom;
            // x is a value on the X scale and y a fraction of the chart height; both are narrowed
            // to float for the location.
            Location.TopLeft = new PointF((float)x, (float)y);
            this.Text = displayText;
            FontSpec.Fill.Color = (dataSegment == null) ? failColor : correctColor;
            this.graphicChild = graphicChild;
            this.dataSegment = dataSegment;
            this.IsClippedToChartRect = true;
        }

        public override bool PointInBox(PointF pt, PaneBase pane, Graphics g, float scaleFactor)
        {
            // Never reports a hit, so the text takes no part in mouse hit testing.
            return false;
        }

        public void SetValues(ISignalSegment dataSegment, double x,  double y, string displaytext)
        {
            this.dataSegment = dataSegment;
            // The tint is recomputed here so it follows a change between bound and unbound
            // operands.
            FontSpec.Fill.Color = (dataSegment == null) ? failColor : correctColor;

            Location.TopLeft = new PointF((float)x, (float)y);
            Text = displaytext;
        }
    }
}
