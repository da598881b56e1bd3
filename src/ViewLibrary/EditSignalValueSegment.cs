using System.ComponentModel;
using System.Text;

using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;

using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Property-grid wrapper for a recorded-value segment; the signal value is edited as one
    /// parameter and interpolation is shown read-only.
    /// </summary>
    public class EditSignalValueSegment : EditSegment
    {
        ISignalValueSegment dataSegment;

        EditParameter signalValueParameter;
        InterpolationTypes interpolation;

        /// <summary>
        /// Creates a new edit segment with the given characteristics.
        /// </summary>
        /// <param name="dataSegment">the underlying data segment</param>
        /// <param name="graphicSegment">the graphic segment</param>
        public EditSignalValueSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // The cast yields null for any segment that is not an ISignalValueSegment, and the
            // constructor then throws when it reads Interpolation.
            this.dataSegment = dataSegment as ISignalValueSegment;

            // The wrapper starts with no signal value; propSignalValue is passed as the display
            // object, so ToString shows that name in the grid.
            this.signalValueParameter = new EditParameter(null, propSignalValue, this.graphicSegment);
            // Interpolation is copied once here and has no setter, so the grid shows the value
            // from construction time.
            this.interpolation = this.dataSegment.Interpolation;
        }

        /// <summary>
        /// Returns all symbols, except for the interpolation type as a concatenated string.
        /// </summary>
        /// <returns>the symbol as a string</returns>
        public override string GetParameterString()
        {
            StringBuilder retVal = new StringBuilder(base.GetParameterString());

            // A segment without recorded values prints "No Data" instead of a length.
            if (this.dataSegment.SignalValue != null)
            {
                // The signal value is cast to IXYValue, so a value of another container type
                // throws here.
                retVal.AppendLine("Length = " + ((IXYValue)this.dataSegment.SignalValue).Length.ToString());
            }
            else
            {
                retVal.AppendLine("No Data");
            }

            return retVal.ToString();
        }

        /// <summary>
        /// The signal value of the segment.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Segment_SignalValue", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_SignalValue", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [torneTec.Visualization.HelpID(578813994)]
        [SortOrder(9)]
        [Editor(typeof(UIMatImporter), typeof(System.Drawing.Design.UITypeEditor))]
        [CategoryParameter]
        public EditParameter SignalValue
        {
            get 
            {
                return signalValueParameter;
            }
            set
            { 
                // The wrapper is replaced before the command runs, so the grid keeps the new
                // object even when the command is skipped or fails.
                signalValueParameter = value;
                this.ExecuteParameterSetCommand(signalValueParameter.SignalValue, propSignalValue);
            }
        }

        /// <summary>
        /// Gets value that determines how the segment values between the turning points are calculated.
        /// </summary>
        [LocalizableDisplayName("IDS_Display_Name_Segment_Interpolation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [SortOrder(8)]
        [CategoryParameter]
        [LocalizableDescription("IDS_Description_Segment_Interpolation", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [torneTec.Visualization.HelpID(578813995)]
        public InterpolationTypes Interpolation
        {
            get { return this.interpolation; }
        }

        /// <summary>
        /// Executes an undoable SetSignalParameterCommand.
        /// </summary>
        /// <param name="value">the value to be set</param>
        /// <param name="parameter">the parameter, that is to be changed</param>
        protected void ExecuteParameterSetCommand(object value, string parameter)
        {
            // A null value creates no command, so clearing the signal value never reaches the data
            // segment or the undo stack.
            if (value != null)
            {
                SetSegmentParameterCommand command = new SetSegmentParameterCommand(this.dataSegment, parameter, value);
                // Only a command that succeeded goes on the undo stack; a failed Do leaves undo
                // history unchanged.
                if (command.Do())
                {
                    CommandManager.Instance.AddUndoCommand(command);
                }
            }
        }
    }
}
