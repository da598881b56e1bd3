/*
 * Exposes a pulse signal segment for editing in a property grid through six EditSymbol objects:
 * duration, amplitude, offset, phase, period and duty cycle. The constructor stores the segment as
 * IPulseSegment and then builds the symbols from its current values, after the base class has
 * built its own. Reads return the stored symbols, and writes are routed to the inherited
 * ExecutePropertySetCommand. GetParameterString appends the six symbol declarations to the base
 * declaration for export.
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
    /// Component of edit segment for a Pulse segment.
    /// </summary>
    public class EditPulseSegment : EditSegment
    {
        #region Members
        /// <summary>
        /// Data segment to change with this edit symbol component.
        /// </summary>
        private IPulseSegment dataSegment;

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
        /// Constructor of class Edit pulse segment.
        /// </summary>
        /// <param name="dataSegment">Underlying data segment.</param>
        /// <param name="graphicSegment">Graphic segment on that this edit symbol modifies something.</param>
        public EditPulseSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // A segment of any other type leaves this field null through the as cast. The
            // InitSymbols call below then fails with a NullReferenceException on the first read of
            // Duration, so this assignment must stay ahead of that call.
            this.dataSegment = dataSegment as IPulseSegment;
            InitSymbols();
        }
        #endregion Construction

        #region Methods
        /// <summary>
        /// Inits the symbols of this segment.
        /// </summary>
        protected override void InitSymbols()
        {
            // Base symbols come first. The property name keys are read through EditSawSegment,
            // which declares none of them itself, so these are static members it inherits. The
            // class name written in front of them does not change their value.
            base.InitSymbols();

            // Duration gets AllowedSymbolTypes.Duration and a range that
            // AllowedRange.GetDurationRangeForSegment derives from this segment.
            duration = new EditSymbol(
                this.dataSegment.Duration,
                EditSawSegment.propDuration,
                AllowedSymbolTypes.Duration,
                this.graphicSegment,
                AllowedRange.GetDurationRangeForSegment(dataSegment));

            // Amplitude and offset are created without an AllowedRange argument.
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

            // Phase is limited by AllowedRange.PhaseRange and gets its Increment set to 0.1 after
            // construction. The M suffix makes this a decimal literal.
            phase.Increment = 0.1M;

            // Period is a plain parameter, yet it is bounded by a range derived from the segment
            // in the same way as duration, computed by a second GetDurationRangeForSegment call.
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

            // Duty cycle, bounded by AllowedRange.DutyCycleRange, gets the same 0.1 Increment as
            // phase. The remaining four symbols keep whatever Increment the EditSymbol constructor
            // leaves them.
            dutyCycle.Increment = 0.1M;
        }

        /// <summary>
        /// Gets the parameter string declaration for export purposes.
        /// </summary>
        public override string GetParameterString()
        {
            // The export order here is duration, amplitude, phase, period, offset, duty cycle,
            // which matches neither the field order nor the SortOrder values. Each appended line
            // ends with a break from AppendLine, while the base text is inserted as is. Reordering
            // these calls changes the exported text.
            StringBuilder result = new StringBuilder(base.GetParameterString());
            result.AppendLine(duration.GetParameterString());
            result.AppendLine(amplitude.GetParameterString());
            result.AppendLine(phase.GetParameterString());
            result.AppendLine(period.GetParameterString());
            result.AppendLine(offset.GetParameterString());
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
            HelpID(578813982),
            Browsable(true),
            SortOrder(10),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Duration
        {
            // Duration has SortOrder 10, the highest in this class. Offset 9, period 8, amplitude
            // 7, duty cycle 6 and phase 5 follow.
            get
            {
                return duration;
            }
            set
            {
                // Writes leave the field untouched here and pass both the current and the new
                // symbol to the inherited ExecutePropertySetCommand, so what the grid shows
                // afterwards depends on that method. The other five setters follow the same
                // pattern.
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
            HelpID(578813983),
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
            HelpID(578813984),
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
            HelpID(578813985),
            Browsable(true),
            SortOrder(5),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Phase
        {
            get
            {
                return phase;
            }
            // Phase has the lowest SortOrder in this class, 5, while it is third in the export
            // string.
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
            HelpID(578813986),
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
            HelpID(578813987),
            Browsable(true),
            SortOrder(6),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol DutyCycle
        {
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
