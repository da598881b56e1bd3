using System.Text;
using ASAM.HILAPI.Interfaces.Common.Signal;
using System.ComponentModel;
using HILAPI.torneTec.Extensions;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Edit instance for an <see cref="IIdleSegment"/>.
    /// </summary>
    public class EditIdleSegment : EditSegment
    {
        private IIdleSegment dataSegment;
        private EditSymbol duration;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditIdleSegment"/> class.
        /// </summary>
        /// <param name="dataSegment">The data segment.</param>
        /// <param name="graphicSegment">The graphic segment.</param>
        public EditIdleSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // Null for another segment kind; InitSymbols then fails on the first access.
            this.dataSegment = dataSegment as IIdleSegment;
            InitSymbols();
        }

        /// <summary>
        /// Initializes the editable properties.
        /// </summary>
        protected override void InitSymbols()
        {
            base.InitSymbols();
            // Duration is the only editable parameter of an idle segment.
            this.duration = new EditSymbol(this.dataSegment.Duration, propDuration, AllowedSymbolTypes.Duration, this.graphicSegment, AllowedRange.GetDurationRangeForSegment(dataSegment));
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
            // The base gives null, so the text holds the duration line only.
            StringBuilder sb = new StringBuilder(base.GetParameterString());
            sb.AppendLine(this.duration.GetParameterString());
            return sb.ToString();
        }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDisplayName("IDS_Display_Name_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [SortOrder(10)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813970)]
        public EditSymbol Duration
        {
            get { return duration; }
            set
            {
                ExecutePropertySetCommand(this.duration, value);
            }
        }
    }
}
