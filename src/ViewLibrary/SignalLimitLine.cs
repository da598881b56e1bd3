using ZedGraph;
using System.Drawing;

namespace torneTec.SignalEditor.ViewLibrary {
    /// <summary>
    /// Deklaration der Klasse fürs Zeichnen horizontaler Grenzlinien eines Signals
    /// </summary>
    public class SignalLimitLine : LineObj {

        /// <summary>Signal, zu dem die Linie gehört.
        /// </summary>
        public SignalPane graphicSignal;

        /// <summary>
        /// Konstruktor, welche horizontelle Linie eines Signals zeichnet
        /// </summary>
        /// <param name="graphicSignal">Zugehöriges Signal</param>
        /// <param name="yPos">Anzuzeigenden Wert für die Hochachse</param>
        public SignalLimitLine(SignalPane graphicSignal, double yPos)
            :base() {
            this.graphicSignal = graphicSignal;
            base.Line.Width = 1;
            base.Line.Color = System.Drawing.Color.Orange;
            // Spans the full chart width (X fraction 0 to 1) at the given Y scale value.
            base.Location = new Location(0, yPos, 1, 0, CoordType.XChartFractionYScale, AlignH.Left, AlignV.Bottom);
        }

    }// end of SignalLimitLine.cs
}
