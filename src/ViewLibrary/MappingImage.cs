/*
 * Unscaled image anchored by its bottom-left corner at 0.01, 0.99 in chart fractions, placing it
 * in the chart's lower-left corner. IsScaled false keeps its own pixel size rather than fitting
 * the 0.02 by 0.10 box.
 */
using ZedGraph;
using System.Drawing;
using ASAM.HILAPI.Interfaces.Common.Symbol;

#pragma warning disable 1591
namespace torneTec.SignalEditor.ViewLibrary
{
    public class MappingImage : ImageObj
    {
        private SignalPane signalPane;

        public SignalPane SignalPane
        {
            get { return signalPane; }
            set { signalPane = value; }
        }

        public MappingImage(Image image, SignalPane associatedPane)
        {
            this.Image = image;
            this.IsScaled = false;
            this.Location.X = 0.01;
            this.Location.Y = 0.99;
            this.Location.Width = 0.02;
            this.Location.Height = 0.10;
            this.Location.CoordinateFrame = CoordType.ChartFraction;
            this.Location.AlignV = AlignV.Bottom;
            this.Location.AlignH = AlignH.Left;
            this.signalPane = associatedPane;
        }
    }
}
