using System.Text;
using ASAM.HILAPI.Interfaces.Common.Signal;
using System.ComponentModel;
using HILAPI.torneTec.Extensions;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Edit instance for an <see cref="IConstSegment"/>.
    /// </summary>
    public class EditConstSegment : EditSegment, ISegmentDuration
    {
        private IConstSegment dataSegment;
        private EditSymbol duration;
        private EditSymbol value;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditConstSegment"/> class.
        /// </summary>
        /// <param name="dataSegment">The data segment.</param>
        /// <param name="graphicSegment">The graphic segment.</param>
        public EditConstSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // Null for another segment kind; InitSymbols then fails on the first access.
            this.dataSegment = dataSegment as IConstSegment;
            InitSymbols();
        }

        /// <summary>
        /// Initializes the editable properties.
        /// </summary>
        protected override void InitSymbols()
        {
            base.InitSymbols();
            this.duration = new EditSymbol(this.dataSegment.Duration, propDuration, AllowedSymbolTypes.Duration, this.graphicSegment, AllowedRange.GetDurationRangeForSegment(dataSegment));
            // Only duration gets an allowed range; the value has none.
            this.value = new EditSymbol(this.dataSegment.Value, propValue, AllowedSymbolTypes.Parameter, this.graphicSegment);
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
            // Duration comes first, then value, each on its own line.
            StringBuilder sb = new StringBuilder(base.GetParameterString());
            sb.AppendLine(this.duration.GetParameterString());
            sb.AppendLine(this.value.GetParameterString());
            return sb.ToString();
        }

        #region  properties

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [SortOrder(10)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813968)]
        public EditSymbol Duration
        {
            get { return duration; }
            set
            {
                ExecutePropertySetCommand(this.duration, value);
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Value", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Value", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [SortOrder(8)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813969)]
        public EditSymbol Value
        {
            get { return this.value; }
            set
            {
                // The parameter value is the new symbol; this.value is the current field.
                ExecutePropertySetCommand(this.value, value);
            }
        }

        #endregion
    }
}
