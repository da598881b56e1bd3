using System.Text;
using ASAM.HILAPI.Interfaces.Common.Signal;
using System.ComponentModel;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Edit instance for an <see cref="IOperationSegment"/>.
    /// </summary>
    public class EditOperationSegment : EditSegment
    {
        private IOperationSegment dataSegment;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditOperationSegment"/> class.
        /// </summary>
        /// <param name="dataSegment">The data segment.</param>
        /// <param name="graphicSegment">The graphic segment.</param>
        public EditOperationSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // Null for another segment kind; SignalOperation then throws on access.
            this.dataSegment = dataSegment as IOperationSegment;
            InitSymbols();
        }

        /// <summary>
        /// Initializes the editable properties.
        /// </summary>
        protected override void InitSymbols()
        {
            // An operation has no symbols, so there is nothing to rebuild here.
            base.InitSymbols();
        }

        /// <summary>
        /// Gets the textual presentation.
        /// Mainly used for the tooltips.
        /// The presentation will be the parameter (all values which are able to change
        /// the shape of the signal).
        /// </summary>
        /// <returns>The textual parameter presentation.</returns>
        public override string GetParameterString()
        {
            StringBuilder sb = new StringBuilder(base.GetParameterString());
            // The base gives null, so the parameter text is always empty.
            return sb.ToString();
        }

        /// <summary>
        /// Gets or sets the signal operation.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Signal_Operation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Signal_Operation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [SortOrder(10)]
        [Browsable(true)]
        [CategoryParameter]
        [HelpIDAttribute(578813971)]
        public LocalizableOperationTypes SignalOperation
        {
            get { return (LocalizableOperationTypes)dataSegment.Operation; }
            set
            {
                // Written straight to the data segment, so unlike the symbol properties this edit
                // is not added to the undo stack.
                this.dataSegment.Operation = (ASAM.HILAPI.Interfaces.Common.Signal.Enum.OperationTypes)value;
            }
        }
    }
}
