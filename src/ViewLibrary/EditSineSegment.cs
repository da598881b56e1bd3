/*
 * Wraps a sine signal segment so a property grid can edit its duration, offset, period, amplitude
 * and phase as EditSymbol values with undo support. The constructor stores the typed segment and
 * builds one EditSymbol per parameter through InitSymbols. Each property setter passes the new
 * symbol to the base class's ExecutePropertySetCommand. That method runs a SetSegmentSymbolCommand
 * on the data segment, records it for undo when it succeeds, and then calls InitSymbols again, so
 * every symbol is rebuilt from the segment's current values. GetParameterString joins the symbols'
 * own strings for tooltips.
 */
using System.Text;
using ASAM.HILAPI.Interfaces.Common.Signal;
using System.ComponentModel;
using HILAPI.torneTec.Extensions;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Edit instance for an <see cref="ISineSegment"/>.
    /// </summary>
    public class EditSineSegment : EditSegment, ISegmentDuration
    {
        /// <summary>
        /// Typed view of the same object the base class keeps as p. It is null when the constructor
        /// receives a segment that is not an ISineSegment.
        /// </summary>
        private ISineSegment dataSegment;
        /// <summary>
        /// Each EditSymbol field is replaced on every InitSymbols call, so callers should not hold
        /// on to an old instance after a set.
        /// </summary>
        private EditSymbol duration;
        private EditSymbol offset;
        private EditSymbol period;
        private EditSymbol amplitude;
        private EditSymbol phase;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditSineSegment"/> class.
        /// </summary>
        /// <param name="dataSegment">The data segment.</param>
        /// <param name="graphicSegment">The graphic segment.</param>
        public EditSineSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // This field must be assigned before InitSymbols runs, because InitSymbols reads every
            // parameter from it and would dereference null otherwise.
            this.dataSegment = dataSegment as ISineSegment;
            // The base constructor does not call InitSymbols, so the subclass calls it here once
            // its own field is ready.
            InitSymbols();
        }

        /// <summary>
        /// Initializes the editable properties.
        /// </summary>
        protected override void InitSymbols()
        {
            // The base implementation is empty; calling it keeps the override chain intact if the
            // base ever gains symbols.
            base.InitSymbols();
            // Duration is restricted to the range AllowedRange computes for this particular
            // segment.
            this.duration = new EditSymbol(dataSegment.Duration, propDuration, AllowedSymbolTypes.Duration, this.graphicSegment, AllowedRange.GetDurationRangeForSegment(dataSegment));
            // Offset and amplitude get no range argument, so they have no extra limit beyond their
            // symbol type.
            this.offset = new EditSymbol(dataSegment.Offset, propOffs, AllowedSymbolTypes.Parameter, this.graphicSegment);
            // Period reuses the segment's duration range rather than a range of its own.
            this.period = new EditSymbol(dataSegment.Period, propPeriod, AllowedSymbolTypes.Parameter, this.graphicSegment, AllowedRange.GetDurationRangeForSegment(dataSegment));
            this.phase = new EditSymbol(dataSegment.Phase, propPhase, AllowedSymbolTypes.Parameter, this.graphicSegment, AllowedRange.PhaseRange);
            // Sets the step size of the phase symbol to the decimal 0.1, in place of whatever
            // default EditSymbol applies.
            this.phase.Increment = 0.1m;
            this.amplitude = new EditSymbol(dataSegment.Amplitude, propAmpl, AllowedSymbolTypes.Parameter, this.graphicSegment);
        }

        /// <summary>
        /// Gets the textual presentation of the parameters for this instance.
        /// Mainly used for the tooltips.
        /// The presentation will be the parameter (all values which are able to change
        /// the shape of the signal).
        /// </summary>
        /// <returns>The textual parameter presentation.</returns>
        public override string GetParameterString()
        {
            // The base returns null, and a StringBuilder created from null starts empty, so the
            // text begins with the duration line.
            StringBuilder sb = new StringBuilder(base.GetParameterString());
            // Each AppendLine adds a newline. The tooltip order is duration, offset, amplitude,
            // period, phase, which differs from the grid's SortOrder values (10, 9, 8, 7, 6).
            sb.AppendLine(this.duration.GetParameterString());
            sb.AppendLine(this.offset.GetParameterString());
            sb.AppendLine(this.amplitude.GetParameterString());
            sb.AppendLine(this.period.GetParameterString());
            sb.AppendLine(this.phase.GetParameterString());
            return sb.ToString();
        }

        #region properties

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDisplayName("IDS_Display_Name_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [SortOrder(10)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813963)]
        public EditSymbol Duration
        {
            get { return duration; }
            set
            {
                // Only a symbol whose IsValid returns true is written to the segment. InitSymbols
                // runs in either case, so an invalid entry reverts to the stored value.
                ExecutePropertySetCommand(this.duration, value);
            }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Offset", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Offset", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [SortOrder(9)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813964)]
        public EditSymbol Offset
        {
            get { return offset; }
            set
            {
                ExecutePropertySetCommand(this.offset, value);
            }
        }

        /// <summary>
        /// Gets or sets the period.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Period", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Period", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [SortOrder(8)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813965)]
        public EditSymbol Period
        {
            get { return period; }
            set
            {
                ExecutePropertySetCommand(this.period, value);
            }
        }

        /// <summary>
        /// Gets or sets the amplitude.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Amplitude", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Amplitude", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [SortOrder(7)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813966)]
        public EditSymbol Amplitude
        {
            get { return amplitude; }
            set
            {
                ExecutePropertySetCommand(this.amplitude, value);
            }
        }

        /// <summary>
        /// Gets or sets the phase.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Phase", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Phase", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [SortOrder(6)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813967)]
        public EditSymbol Phase
        {
            get { return phase; }
            set
            {
                // Any exception raised while setting is caught in the base class and reported as
                // an internal error rather than being passed on to the grid.
                ExecutePropertySetCommand(this.phase, value);
            }
        }

        #endregion
    }
}
