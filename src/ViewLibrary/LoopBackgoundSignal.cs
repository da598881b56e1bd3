/*
 * Background box spanning an X range behind the grid, clipped to the chart; unlike the segment
 * box, its Y and height are axis scale units, so it covers Y values 0 to 1.
 */
using ZedGraph;
using System.Drawing;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class LoopBackgoundSignal : BoxObj
    {
        public LoopBackgoundSignal(double x1, double width)
        {
            Location = new Location(x1, 0, width, 1, CoordType.AxisXYScale, AlignH.Left, AlignV.Bottom);
            Fill = new Fill(Color.FromArgb(230, 239, 230));
            ZOrder = ZOrder.F_BehindGrid;
            IsClippedToChartRect = true;
        }

        public void SetValues(double x1, double width)
        {
            Location.X = x1;
            Location.Width = width;
        }
    }
}
