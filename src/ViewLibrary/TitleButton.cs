using System.Drawing;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ZedGraph;
using ASAM.HILAPI.Interfaces.Common;

#pragma warning disable 1591
namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Image in the top margin of a pane, near the right end of its chart; a click runs its
    /// command on the pane's parent control.
    /// </summary>
    public class TitleButton : ImageObj, IInteractiveSignal
    {
        private ViewStates command;
        private SignalPane accociatedPane;

        public TitleButton(Image image, SignalPane associatedPane, ViewStates command)
        {
            this.Image = image;
            this.IsScaled = false;
            // X in chart fractions, Y in pane fractions, from 0 to 1, so the image lies in the top
            // margin above the chart; right-aligned at 0.95, so it ends just short of the right edge.
            this.Location.X = 0.95;
            this.Location.Y = 0.02;
            this.Location.Width = 0.03;
            this.Location.Height = 0.10;
            this.Location.CoordinateFrame = CoordType.XChartFractionYPaneFraction;
            this.Location.AlignV = AlignV.Top;
            this.Location.AlignH = AlignH.Right;
            this.accociatedPane = associatedPane;
            this.command = command;
        }

        /// <summary>
        /// Moves the button along the chart, for example to place several title buttons side by
        /// side.
        /// </summary>
        public float XPosition
        {
            set { this.Location.X = value; }
        }

        public SignalDescriptionControl GetGraphicSignal()
        {
            return this.accociatedPane.ParentControl;
        }

        public void OnClick(MouseEventArgs e)
        {
            accociatedPane.ParentControl.ExecuteTitleCommand(command);
        }
    }
}
