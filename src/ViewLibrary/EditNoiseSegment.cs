using System.ComponentModel;
using System.Text;

using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Symbol;

using torneTec.SignalEditor.ViewLibrary;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Property-grid wrapper for a noise segment, exposing duration, mean, seed and sigma as
    /// editable symbols.
    /// </summary>
    public class EditNoiseSegment : EditSegment
    {
        INoiseSegment dataSegment;

        EditSymbol duration;
        EditSymbol mean;
        EditSymbol seed;
        EditSymbol sigma;

        /// <summary>
        /// Creates a new edit segment with the given characteristics.
        /// </summary>
        /// <param name="dataSegment">the underlying data segment</param>
        /// <param name="graphicSegment">the graphic segment</param>
        public EditNoiseSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // The cast yields null for a segment that is not an INoiseSegment, and InitSymbols
            // then throws.
            this.dataSegment = dataSegment as INoiseSegment;
            // The symbols must be built after dataSegment is assigned, since InitSymbols reads
            // from it.
            this.InitSymbols();
        }

        /// <summary>
        /// Rebuilds every symbol wrapper from the current data segment; called again, it discards
        /// earlier wrappers and their pending results.
        /// </summary>
        protected override void InitSymbols()
        {
            base.InitSymbols();

            // The duration minimum follows the parent set's plot resolution, e.g. 0.002 gives a
            // minimum of 0.004.
            this.duration = new EditSymbol(this.dataSegment.Duration, EditNoiseSegment.propDuration, AllowedSymbolTypes.Duration, this.graphicSegment, AllowedRange.GetDurationRangeForSegment(this.dataSegment));
            // Mean and sigma get no range, so IsValid accepts any double for them.
            this.mean = new EditSymbol(this.dataSegment.Mean, EditNoiseSegment.propMean, AllowedSymbolTypes.Parameter, this.graphicSegment);
            // Seed accepts only constant symbols and is kept inside SeedRange.
            this.seed = new EditSymbol(this.dataSegment.Seed, EditNoiseSegment.propSeed, AllowedSymbolTypes.ConstSymbol, this.graphicSegment, AllowedRange.SeedRange);
            this.sigma = new EditSymbol(this.dataSegment.Sigma, EditNoiseSegment.propSigma, AllowedSymbolTypes.Parameter, this.graphicSegment);
        }

        /// <summary>
        /// Returns a string containing all symbols.
        /// </summary>
        /// <returns>a string containing all symbols</returns>
        public override string GetParameterString()
        {
            StringBuilder retVal = new StringBuilder(base.GetParameterString());
            {
                // The order here fixes the line order of the summary text.
                retVal.AppendLine(duration.GetParameterString());
                retVal.AppendLine(mean.GetParameterString());
                retVal.AppendLine(seed.GetParameterString());
                retVal.AppendLine(sigma.GetParameterString());
            }
            return retVal.ToString();
        }

        /// <summary>
        /// The duration of the noise segment. The duration has to be >= twice the plot resolution of the signal description.
        /// If no plot resolution is defined, twice the default plot resolution is allowed as minimum duration.
        /// </summary>
        /// <value>The duration symbol</value>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [CategoryParameter]
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDescription("IDS_Description_Segment_Duration", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [torneTec.Visualization.HelpID(578813996)]
        [SortOrder(10)]
        [Browsable(true)]
        public EditSymbol Duration
        {
            get { return this.duration; }
            // Each setter hands both the old and the new wrapper to the base command helper, so
            // edits go through the undoable path.
            set { this.ExecutePropertySetCommand(this.duration, value); }
        }

        /// <summary>
        /// The mean of the distribution.
        /// </summary>
        /// <value>The mean symbol</value>
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [CategoryParameter]
        [LocalizableDisplayName("IDS_Display_Name_Segment_Mean", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Mean", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Browsable(true)]
        [torneTec.Visualization.HelpID(578813997)]
        [SortOrder(9)]
        public EditSymbol Mean
        {
            get { return this.mean; }
            set { this.ExecutePropertySetCommand(this.mean, value); }
        }

        /// <summary>
        /// The seed for the random number generator.
        /// </summary>
        /// <value>The seed symbol</value>
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        [CategoryParameter]
        [LocalizableDisplayName("IDS_Display_Name_Segment_Seed", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Seed", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [torneTec.Visualization.HelpID(578813998)]
        [SortOrder(8)]
        public EditSymbol Seed
        {
            get { return this.seed; }
            set { this.ExecutePropertySetCommand(this.seed, value); }
        }

        /// <summary>
        /// The sigma of the distribution.
        /// </summary>
        /// <value>The sigma symbol</value>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Sigma", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Editor(typeof(UISymbolEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [CategoryParameter]
        [torneTec.Visualization.HelpID(578813999)]
        [SortOrder(7)]
        [LocalizableDescription("IDS_Description_Segment_Sigma", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Browsable(true)]
        public EditSymbol Sigma
        {
            get { return this.sigma; }
            set { this.ExecutePropertySetCommand(this.sigma, value); }
        }
    }
}
