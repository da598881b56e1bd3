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
    /// Component of edit segment for a Ramp segment.
    /// </summary>
    public class EditRampSegment : EditSegment
    {
        #region Members
        /// <summary>
        /// Data segment to change with this edit symbol component.
        /// </summary>
        private IRampSegment dataSegment;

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
        #endregion Members

        #region Construction
        /// <summary>
        /// Constructor of class Edit ramp segment.
        /// </summary>
        /// <param name="dataSegment">Underlying data segment.</param>
        /// <param name="graphicSegment">Graphic segment on that this edit symbol modifies something.</param>
        public EditRampSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // The constructor argument must implement IRampSegment. Otherwise the cast yields null
            // and InitSymbols fails on its first read. The field is set before InitSymbols because
            // every symbol is built from it.
            this.dataSegment = dataSegment as IRampSegment;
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
            // The base symbols come first, and the export string starts with their text.
            base.InitSymbols();

            // Here duration is created with the ConstSymbol kind, while the other segment editors
            // use Duration. The range still comes from GetDurationRangeForSegment for this
            // segment.
            duration = new EditSymbol(
                this.dataSegment.Duration,
                EditRampSegment.propDuration,
                AllowedSymbolTypes.ConstSymbol,
                this.graphicSegment,
                AllowedRange.GetDurationRangeForSegment(dataSegment));

            // Start and stop get no range argument.
            start = new EditSymbol(
                this.dataSegment.Start,
                EditRampSegment.propStart,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment);

            stop = new EditSymbol(
                this.dataSegment.Stop,
                EditRampSegment.propStop,
                AllowedSymbolTypes.Parameter,
                this.graphicSegment);
        }

        /// <summary>
        /// Gets the parameter string declaration for export purposes.
        /// </summary>
        public override string GetParameterString()
        {
            // The export lists duration, start and stop in that order after the base text.
            // Reordering these calls changes the export text.
            StringBuilder result = new StringBuilder(base.GetParameterString());
            result.AppendLine(duration.GetParameterString());
            result.AppendLine(start.GetParameterString());
            result.AppendLine(stop.GetParameterString());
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
            HelpID(578813988),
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
        /// Gets or sets the start symbol.
        /// </summary>
        [EditSegment.CategoryParameter]
        [
            LocalizableDisplayName(
                "IDS_Display_Name_Segment_Start", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            LocalizableDescription(
                "IDS_Description_Segment_Start", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary"),
            HelpID(578813989),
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
            set
            {
                // Assigned through the command path, like the other parameters.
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
            HelpID(578813990),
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
                // Stop has SortOrder 7, the lowest in this class.
                ExecutePropertySetCommand(stop, value);
            }
        }
        #endregion Properties
    }
}
