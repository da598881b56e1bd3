using System;
using System.ComponentModel;
using ASAM.HILAPI.Interfaces.Common.Signal;
using HILAPI.torneTec.Extensions;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// This class is like a wrapper to hold only the needed properties from IConstSegment and their EditSymbol instances.
    /// </summary>
    public class EditSegment
    {
        /// <summary>
        /// constant string containing the name of the displayed category.
        /// </summary>
        public const string cat = "IDS_Category_Segment_";

        /// <summary>
        /// constant string containing the resource id of the general category.
        /// </summary>
        public const string catGeneral = "IDS_Category_Segment_General";

        /// <summary>
        /// constant string containing the name of the displayed display category.
        /// </summary>
        public const string catDisplay = "IDS_Category_Segment_Display";

        /// <summary>
        /// constant string containing the resource id of the display name of the segment.
        /// </summary>
        public const string dispSegment = "IDS_Display_Name_Segment_";

        /// <summary>
        /// constant string containing the resource id of the description of the segment.
        /// </summary>
        public const string descrSegment = "IDS_Description_Segment_";

        /// <summary>
        /// constant string containing the name of the TypeName property.
        /// </summary>
		public const string propTypeName="TypeName";

		/// <summary>
        /// constant string containing the name of the Comment property.
        /// </summary>
        public const string propComment = "Comment";

        /// <summary>
        /// constant string containing the name of the Duration property.
        /// </summary>
		public const string propDuration="Duration";

        /// <summary>
        /// constant string containing the name of the Amplitude property.
        /// </summary>
		public const string propAmpl="Amplitude";

        /// <summary>
        /// constant string containing the name of the Offset property.
        /// </summary>
		public const string propOffs="Offset";

        /// <summary>
        /// constant string containing the name of the Phase property.
        /// </summary>
		public const string propPhase="Phase";

        /// <summary>
        /// constant string containing the name of the Period property.
        /// </summary>
		public const string propPeriod="Period";

        /// <summary>
        /// constant string containing the name of the DutyCycle property.
        /// </summary>
		public const string propDuty="DutyCycle";

        /// <summary>
        /// constant string containing the name of the Mean property.
        /// </summary>
		public const string propMean="Mean";

        /// <summary>
        /// constant string containing the name of the Sigma property.
        /// </summary>
		public const string propSigma="Sigma";

        /// <summary>
        /// constant string containing the name of the Seed property.
        /// </summary>
		public const string propSeed="Seed";

        /// <summary>
        /// constant string containing the name of the Start property.
        /// </summary>
		public const string propStart="Start";

        /// <summary>
        /// constant string containing the name of the Stop property.
        /// </summary>
		public const string propStop="Stop";

        /// <summary>
        /// constant string containing the name of the Tau property.
        /// </summary>
		public const string propTau="Tau";

        /// <summary>
        /// constant string containing the name of the Value property.
        /// </summary>
		public const string propValue="Value";

        /// <summary>
        /// constant string containing the name of the Slope property.
        /// </summary>
		public const string propSlope="Slope";

        /// <summary>
        /// constant string containing the name of the Interpolation property.
        /// </summary>
		public const string propInterpolation="Interpolation";

        /// <summary>
        /// constant string containing the name of the SignalValue property.
        /// </summary>
		public const string propSignalValue="SignalValue";

        /// <summary>
        /// constant string containing the name of the ShowDataPoints property.
        /// </summary>
		public const string showDataPoints="ShowDataPoints";

        /// <summary>
        /// constant string containing the name of the LoopCount property.
        /// </summary>
		public const string propLoopCount="LoopCount";

		/// <summary>
        /// This class is a wrapper for a CategoryAttribute and must be used instead of the original not-localizable one!
        /// </summary>
        internal class CategoryParameterAttribute : LocalizableCategoryAttribute 
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="CategoryParameterAttribute"/> class.
            /// </summary>
            public CategoryParameterAttribute() :
                base("IDS_Category_Segment_Parameters","torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 5)
            { }
		}

        /// <summary>
        /// The <see cref="GraphicSegment"/> instance which owns this instance.
        /// </summary>
        protected GraphicSegment graphicSegment;

        /// <summary>
        /// The data segment.
        /// </summary>
		protected IDSSignalSegment p;
        /// <summary>
        /// Set once in the constructor from the segment type; it does not follow later changes of
        /// the data segment.
        /// </summary>
        private string name;

		/// <summary>
        /// Gets the type name of the segment.
        /// </summary>
        [SortOrder(10)]
        [HelpIDAttribute(578813961)]
        [Browsable(true)]
        [LocalizableCategoryAttribute(catGeneral, "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]
        [LocalizableDisplayName("IDS_Display_Name_Segment_TypeName", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_TypeName", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        public string SegmentType
        {
            get { return name; }
        }

        [LocalizableDisplayName("IDS_Display_Name_Segment_Comment", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_Segment_Comment", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [SortOrder(9)]
        [Browsable(true)]
        [LocalizableCategoryAttribute(catGeneral, "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]
        [HelpIDAttribute(578813962)]
        public string Comment
        {
            // Reads and writes the data segment directly, so comment edits bypass the undo stack
            // used by the other properties.
            get { return p.Comment; }
            set
            {
                p.Comment = value;
            }
        }

        /// <summary>
        /// Executes a set command for the specified signal symbol with all the undo/redo capabilities
        /// </summary>
        /// <param name="property">The old property.</param>
        /// <param name="value">The value to set.</param>
        protected void ExecutePropertySetCommand(EditSymbol property, EditSymbol value)
        {
                // Invalid values are dropped silently, but the symbols are still rebuilt so the
                // grid shows the model's current values again.
                try
                {
                    if (value.IsValid())
                    {
                        SetSegmentSymbolCommand seseCmd=new SetSegmentSymbolCommand(this.p,value.PropertyName,value.ResultObject);
                        // Only a command whose Do succeeds is put on the undo stack, so a failed
                        // set leaves no undo entry.
                        if (seseCmd.Do())
                        {
                            CommandManager.Instance.AddUndoCommand(seseCmd);
                        }
                    }
                    // Rebuilding after every set also refreshes values such as ranges that depend
                    // on other properties.
                    InitSymbols();
                }
                catch (Exception exp) 
            {
                // Exceptions are reported as internal errors and not rethrown, so the property
                // grid never sees the failure.
                MessageAdapter.Instance.SendInternalError(exp.ToString());
                }
        }

        /// <summary>
        /// Initializes the editable properties.
        /// </summary>
        protected virtual void InitSymbols()
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="EditSegment"/> class.
        /// </summary>
        /// <param name="dataSegment">The data segment.</param>
        /// <param name="graphicSegment">The graphic segment.</param>
        public EditSegment(IDSSignalSegment dataSegment, GraphicSegment graphicSegment)
        {
            this.graphicSegment = graphicSegment;
            this.p = dataSegment;
            // Dereferences dataSegment, so a null segment throws here before any subclass code
            // runs.
            this.name = ViewHelper.GetSegmentString(dataSegment.SegmentType);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditSegment"/> class.
        /// </summary>
        /// <param name="dataSegment">The data segment.</param>
        /// <param name="graphicSegment">The graphic segment.</param>
		public EditSegment(ISignalSegment dataSegment, GraphicSegment graphicSegment):this((IDSSignalSegment)dataSegment,graphicSegment)
        {}

        /// <summary>
        /// Gets the textual presentation of this instance. Mainly used for the tooltips.
        /// The presentation will be the parameter (all values which are able to change
        /// the shape of the signal).
        /// </summary>
        /// <returns>The textual parameter presentation.</returns>
        public virtual string GetParameterString()
        {
            return null;
        }

        /// <summary>
        /// Gets the textual presentation of the general informations for this instance.
        /// Mainly used for the tooltips.
        /// The presentation will be the data which are not able to change the shape of the signal.
        /// </summary>
        /// <returns>The textual general informations presentation.</returns>
        public virtual string GetGeneralInfoString()
        {
            // Comment is read from the data segment, so a null comment gives just the "Comment: "
            // label.
            return "Comment: "+this.Comment;
        }

    }
}
