/*
 * Lets a saw segment be edited in a property grid. It holds the segment as ISawSegment, along with
 * six EditSymbol objects built from its duration, amplitude, offset, phase, period and duty cycle.
 * Symbols are made in the constructor, right after the typed field is set and after the base class
 * symbols. Property reads hand out those symbols, and writes pass the current symbol to the
 * inherited ExecutePropertySetCommand. GetParameterString lays the six declarations after the base
 * one for export.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.Common.MessageHandler;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Component of edit segment for a Saw segment.
    /// </summary>
    public class EditSawSegment : EditSegment
    {
        #region Members
        /// <summary>
        /// Data segment to change with this edit symbol component.
        /// </summary>
        private ISawSegment dataSegment;

        /// <summary>
        /// Edit symbol for the duration.
        /// </summary>
        private EditSymbol duration;

        /// <summary>
        /// Edit symbol for the amplitude.
        /// </summary>
        private EditSymbol amplitude;

        /// <summary>
        /// Edit Symbol for the offset.
        /// </summary>
        private EditSymbol offset;

        /// <summary>
        /// Edit symbol for the phase.
        /// </summary>
        private EditSymbol phase;

        /// <summary>
        /// Edit symbol for the period.
        /// </summary>
        private EditSymbol period;

        /// <summary>
        /// Edit symbol for the duty cycle.
        /// </summary>
        private EditSymbol dutyCycle;
        #endregion Members

        #region Construction
        /// <summary>
        /// Constructor of class Edit saw segment.
        /// </summary>
        /// <param name="dataSegment">Underlying data segment.</param>
        /// <param name="graphicSegment">Graphic segment on that this edit symbol modifies something.</param>
        public EditSawSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // If the segment is not an ISawSegment, the as cast stores null, and InitSymbols then
            // dereferences it and throws a NullReferenceException. InitSymbols reads every segment
            // value through this typed field, so the field must be set first.
            this.dataSegment = dataSegment as ISawSegment;
            InitSymbols();
        }
        #endregion Construction

        #region Methods
        /// <summary>
        /// Inits the symbols of this segment.
        /// </summary>
        protected override void InitSymbols()
        {
            // After the base symbols, each new EditSymbol receives the current data value, a name
            // key defined on the common base class, an allowed symbol type and the graphic segment
            // to update. Only duration is typed AllowedSymbolTypes.Duration; the other five are
            // parameters.
            base.InitSymbols();

            // The duration range is not a fixed one: AllowedRange.GetDurationRangeForSegment
            // computes it from this segment.
            duration = new EditSymbol(
                this.dataSegment.Duration,
                EditSawSegment.propDuration,
                AllowedSymbolTypes.Duration,
                this.graphicSegment,
                AllowedRange.GetDurationRangeForSegment(dataSegment));

            // Amplitude and offset get no AllowedRange argument, unlike the four other symbols.
            amplitude = new EditSymbol(
                this.dataSegment.Amplitude,
                EditSawSegment.propAmpl,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment);

            offset = new EditSymbol(
                this.dataSegment.Offset,
                EditSawSegment.propOffs,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment);

            phase = new EditSymbol(
                this.dataSegment.Phase,
                EditSawSegment.propPhase,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment,
                AllowedRange.PhaseRange);

            // Phase, limited by AllowedRange.PhaseRange, then gets a decimal Increment of 0.1.
            // Only phase and duty cycle have their Increment changed in this method.
            phase.Increment = 0.1M;

            // Period uses a range from a separate GetDurationRangeForSegment call, so period and
            // duration are both checked against ranges computed from the same segment.
            period = new EditSymbol(
                this.dataSegment.Period,
                EditSawSegment.propPeriod,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment,
                AllowedRange.GetDurationRangeForSegment(dataSegment));

            dutyCycle = new EditSymbol(
                this.dataSegment.DutyCycle,
                EditSawSegment.propDuty,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment,
                AllowedRange.DutyCycleRange);

            // Duty cycle gets the same 0.1 step as phase and is bounded by
            // AllowedRange.DutyCycleRange.
            dutyCycle.Increment = 0.1M;
        }

        /// <summary>
        /// Gets the parameter string declaration for export purposes.
        /// </summary>
        public override string GetParameterString()
        {
            // The export order here is duration, offset, amplitude, period, phase, duty cycle.
            // This differs from the pulse segment's order even though both classes hold the same
            // six symbols. Every appended line ends with a line break while the base text goes in
            // unchanged, so changing the order of these calls changes the exported text.
            StringBuilder result = new StringBuilder(base.GetParameterString());
            result.AppendLine(duration.GetParameterString());
            result.AppendLine(offset.GetParameterString());
            result.AppendLine(amplitude.GetParameterString());
            result.AppendLine(period.GetParameterString());
            result.AppendLine(phase.GetParameterString());
            result.AppendLine(dutyCycle.GetParameterString());
            return result.ToString();
        }
        #endregion Methods

        #region Properties
        /// <summary>
        /// Gets or sets the duration symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813972),
            Browsable(true),
            SortOrder(10),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Duration
        {
            // SortOrder values here are 10 for duration, 9 for offset, 8 for period, 7 for both
            // amplitude and duty cycle, and 6 for phase.
            get
            {
                return duration;
            }
            set
            {
                // The setter leaves the field as it is and passes the current and the new symbol
                // to the inherited ExecutePropertySetCommand. The other five setters do the same.
                ExecutePropertySetCommand(duration, value);
            }
        }

        /// <summary>
        /// Gets or sets the amplitude symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Amplitude", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Amplitude", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813973),
            Browsable(true),
            SortOrder(7),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Amplitude
        {
            get
            {
                return amplitude;
            }
            set
            {
                ExecutePropertySetCommand(amplitude, value);
            }
        }

        /// <summary>
        /// Gets or sets the offset symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Offset", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Offset", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813974),
            Browsable(true),
            SortOrder(9),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Offset
        {
            get
            {
                return offset;
            }
            set
            {
                ExecutePropertySetCommand(offset, value);
            }
        }

        /// <summary>
        /// Gets or sets the phase symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Phase", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Phase", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813975),
            Browsable(true),
            SortOrder(6),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Phase
        {
            get
            {
                return phase;
            }
            set
            {
                ExecutePropertySetCommand(phase, value);
            }
        }

        /// <summary>
        /// Gets or sets the period symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Period", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Period", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813976),
            Browsable(true),
            SortOrder(8),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Period
        {
            get
            {
                return period;
            }
            // Period is shown with SortOrder 8 but exported fourth, after amplitude.
            set
            {
                ExecutePropertySetCommand(period, value);
            }
        }

        /// <summary>
        /// Gets or sets the duty cycle symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_DutyCycle", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_DutyCycle", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813977),
            Browsable(true),
            SortOrder(7),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol DutyCycle
        {
            // Duty cycle has SortOrder 7, the same as Amplitude, so the two carry equal weight for
            // the grid's ordering.
            get
            {
                return dutyCycle;
            }
            set
            {
                ExecutePropertySetCommand(dutyCycle, value);
            }
        }
        #endregion Properties
    }
}
