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
    /// Component of edit segment for a RampSlope segment.
    /// </summary>
    public class EditRampSlopeSegment : EditSegment
    {
        #region Members
        /// <summary>
        /// Data segment to change with this edit symbol component.
        /// </summary>
        private IRampSlopeSegment dataSegment;

        /// <summary>
        /// Edit symbol for the duration.
        /// </summary>
        private EditSymbol duration;

        /// <summary>
        /// Edit Symbol for the offset.
        /// </summary>
        private EditSymbol offset;

        /// <summary>
        /// Edit symbol for the slope.
        /// </summary>
        private EditSymbol slope;
        #endregion Members

        #region Construction
        /// <summary>
        /// Constructor of class Edit ramp slope segment.
        /// </summary>
        /// <param name="dataSegment">Underlying data segment.</param>
        /// <param name="graphicSegment">Graphic segment on that this edit symbol modifies something.</param>
        public EditRampSlopeSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // The constructor argument must implement IRampSlopeSegment. Otherwise the cast yields
            // null and InitSymbols fails on its first read. The field is set before InitSymbols
            // because every symbol is built from it.
            this.dataSegment = dataSegment as IRampSlopeSegment;
            // Runs after the typed segment is stored, so that the symbols start from its current
            // values.
            InitSymbols();
        }
        #endregion Construction

        #region Methods
        /// <summary>
        /// Inits the symbols of this segment.
        /// </summary>
        protected override void InitSymbols()
        {
            // The base symbols are initialised first, and the export string starts from them.
            base.InitSymbols();

            // The duration and offset names are taken from EditSawSegment's members, while slope
            // uses this class's own name.
            duration = new EditSymbol(
                this.dataSegment.Duration,
                EditSawSegment.propDuration,
                AllowedSymbolTypes.Duration,
                this.graphicSegment,
                AllowedRange.GetDurationRangeForSegment(dataSegment));

            // Offset gets no range argument.
            offset = new EditSymbol(
                this.dataSegment.Offset,
                EditSawSegment.propOffs,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment);

            // Slope gets no range argument and keeps the default increment.
            slope = new EditSymbol(
                this.dataSegment.Slope,
                EditRampSlopeSegment.propSlope,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment);
        }

        /// <summary>
        /// Gets the parameter string declaration for export purposes.
        /// </summary>
        public override string GetParameterString()
        {
            // The export order is duration, slope, offset after the base text. Reordering these
            // calls changes the export text.
            StringBuilder result = new StringBuilder(base.GetParameterString());
            result.AppendLine(duration.GetParameterString());
            result.AppendLine(slope.GetParameterString());
            result.AppendLine(offset.GetParameterString());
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
            HelpID(578813991),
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
            set
            {
                // Changes go through ExecutePropertySetCommand rather than direct assignment.
                ExecutePropertySetCommand(duration, value);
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
            HelpID(578813992),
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
                // Assigned through the command path, like the other parameters.
                ExecutePropertySetCommand(offset, value);
            }
        }

        /// <summary>
        /// Gets or sets the slopesymbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Slope", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Slope", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813993),
            Browsable(true),
            SortOrder(8),
            Editor(typeof(UISymbolEditor), typeof(UITypeEditor))
        ]
        public EditSymbol Slope
        {
            get
            {
                return slope;
            }
            set
            {
                // Slope has SortOrder 8, the lowest in this class.
                ExecutePropertySetCommand(slope, value);
            }
        }
        #endregion Properties
    }
}
