using System;
using System.ComponentModel;
using System.Text;

using ASAM.HILAPI.Interfaces.Common.Signal;

using torneTec.Visualization.PropertyGrid;

using HILAPI.torneTec.Extensions;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Property-grid wrapper for a loop segment with an editable loop count.
    /// </summary>
    public class EditLoopSegment : EditSegment
    {
        IDSLoopSegment dataSegment;
        uint loopCount;

        /// <summary>
        /// Creates a new edit segment with the given characteristics.
        /// </summary>
        /// <param name="dataSegment">the underlying data segment</param>
        /// <param name="graphicSegment">the graphic segment</param>
        public EditLoopSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment)
            : base(dataSegment, graphicSegment)
        {
            // The cast yields null for a segment that is not an IDSLoopSegment, and InitSymbols
            // then throws.
            this.dataSegment = dataSegment as IDSLoopSegment;
            this.InitSymbols();
        }

        protected override void InitSymbols()
        {
            base.InitSymbols();

            // The count is cached here and afterwards changes only when a set command succeeds.
            this.loopCount = this.dataSegment.LoopCount;
        }

        /// <summary>
        /// Returns a string containing all symbols.
        /// </summary>
        /// <returns>a string containing all symbols</returns>
        public override string GetParameterString()
        {
            StringBuilder retVal = new StringBuilder(base.GetParameterString());
            // Only the bare number is appended, with no label.
            retVal.AppendLine(loopCount.ToString());
            return retVal.ToString();
        }

        /// <summary>
        /// The number of times, the loop is executed.
        /// Values outside the range [1, Int32.MaxValue - 1] are ignored.
        /// </summary>
        [SortOrder(10)]
        [Browsable(true)]
        [LocalizableDisplayName("IDS_Display_Name_Segment_LoopCount", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [CategoryParameter]
        [LocalizableDescription("IDS_Description_Segment_LoopCount", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [torneTec.Visualization.HelpID(578814000)]
        public uint LoopCount
        {
            get { return this.loopCount; }
            set
            {
                // 0 and values from Int32.MaxValue upward are dropped silently, so the accepted
                // range is 1 to 2147483646.
                if (value >= 1 && value < Int32.MaxValue)
                {
                    SetSegmentParameterCommand command = new SetSegmentParameterCommand(this.p, EditLoopSegment.propLoopCount, value);
                    if (command.Do())
                    {
                        CommandManager.Instance.AddUndoCommand(command);
                        // The cache is updated only after the command succeeded, so a failed set
                        // keeps the old count shown.
                        this.loopCount = value;
                    }
                }
            }
        }
    }
}
