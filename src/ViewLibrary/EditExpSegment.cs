/*
 * Builds the property-grid editing view for an exponential signal segment. The constructor keeps a
 * typed reference to the data segment and creates one EditSymbol for each of its duration, start,
 * stop and tau values. Each public property hands its symbol to the grid, and a write goes through
 * the inherited ExecutePropertySetCommand instead of replacing the field. GetParameterString joins
 * the base declaration with the four symbols' declarations for export.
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
    /// Component of edit segment for an Exp segment.
    /// </summary>
    public class EditExpSegment : EditSegment
    {
        #region Members
        /// <summary>
        /// Data segment to change with this edit symbol component.
        /// </summary>
        private IExpSegment dataSegment;

        /// <summary>
        /// Edit symbol for the duration.
        /// </summary>
        private EditSymbol duration;

        /// <summary>
        /// Edit symbol for the start.
        /// </summary>
        private EditSymbol start;

        /// <summary>
        /// Edit symbol for the stop.
        /// </summary>
        private EditSymbol stop;

        /// <summary>
        /// Edit symbol for the time constant.
        /// </summary>
        private EditSymbol tau;
        #endregion Members

        #region Construction
        /// <summary>
        /// Constructor of class Edit exp segment.
        /// </summary>
        /// <param name="dataSegment">Underlying data segment.</param>
        /// <param name="graphicSegment">Graphic segment on that this edit symbol modifies something.</param>
        public EditExpSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // The as cast yields null when the segment passed in is not an IExpSegment.
            // InitSymbols then throws a NullReferenceException on its first read of Duration, so
            // callers must pass an exponential segment. The field has to be assigned before
            // InitSymbols runs, because every symbol it builds is read from this field.
            this.dataSegment = dataSegment as IExpSegment;
            InitSymbols();
        }
        #endregion Construction

        #region Methods
        /// <summary>
        /// Inits the symbols of this segment.
        /// </summary>
        protected override void InitSymbols()
        {
            // The base symbols are created first, then this override adds the four
            // segment-specific ones. Each EditSymbol gets the current data value, a property name
            // key inherited from the base class, an allowed symbol type and the graphic segment it
            // changes.
            base.InitSymbols();

            // Only the duration symbol uses AllowedSymbolTypes.Duration. Its range is computed
            // from this segment by AllowedRange.GetDurationRangeForSegment rather than taken from
            // a fixed range.
            duration = new EditSymbol(
                this.dataSegment.Duration,
                EditExpSegment.propDuration,
                AllowedSymbolTypes.Duration,
                this.graphicSegment,
                AllowedRange.GetDurationRangeForSegment(dataSegment));

            // Start and stop are built with the four-argument constructor, so they carry no
            // AllowedRange argument, unlike duration and tau.
            start = new EditSymbol(
                this.dataSegment.Start,
                EditExpSegment.propStart,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment);

            stop = new EditSymbol(
                this.dataSegment.Stop,
                EditExpSegment.propStop,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment);

            // Tau is a plain parameter but is bounded by the static AllowedRange.TauRange.
            tau = new EditSymbol(
                this.dataSegment.Tau,
                EditExpSegment.propTau,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment,
                AllowedRange.TauRange);
        }

        /// <summary>
        /// Gets the parameter string declaration for export purposes.
        /// </summary>
        public override string GetParameterString()
        {
            // The base declaration goes in unchanged, and each symbol's declaration is appended
            // with a line break after it, in the order duration, start, stop, tau. Any break
            // between the base text and the duration line has to come from the base string itself.
            StringBuilder result = new StringBuilder(base.GetParameterString());
            result.AppendLine(duration.GetParameterString());
            result.AppendLine(start.GetParameterString());
            result.AppendLine(stop.GetParameterString());
            result.AppendLine(tau.GetParameterString());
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
            HelpID(578813978),
            Browsable(true),
            SortOrder(10),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Duration
        {
            get
            {
                return duration;
            }
            // Setting does not assign the duration field here. The current symbol and the new one
            // are both handed to the inherited ExecutePropertySetCommand, so any change depends on
            // that method. SortOrder 10 is the highest of the four symbols in this class.
            set
            {
                ExecutePropertySetCommand(duration, value);
            }
        }

        /// <summary>
        /// Gets or sets the start symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Start", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Start", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813979),
            Browsable(true),
            SortOrder(8),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Start
        {
            get
            {
                return start;
            }
            // Start, Stop and Tau follow the same pattern as Duration, with SortOrder 8, 7 and 6
            // and a HelpID of their own.
            set
            {
                ExecutePropertySetCommand(start, value);
            }
        }

        /// <summary>
        /// Gets or sets the stopsymbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Stop", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Stop", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813980),
            Browsable(true),
            SortOrder(7),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Stop
        {
            get
            {
                return stop;
            }
            set
            {
                ExecutePropertySetCommand(stop, value);
            }
        }

        /// <summary>
        /// Gets or sets the tau symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Tau", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Tau", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813981),
            Browsable(true),
            SortOrder(6),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Tau
        {
            get
            {
                return tau;
            }
            set
            {
                ExecutePropertySetCommand(tau, value);
            }
        }
        #endregion Properties
    }
}
