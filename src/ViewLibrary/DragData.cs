/*
 * Holds what is being dragged during a drag-and-drop operation, so a drop target can decide what
 * to do with it. Each Set method sets the drag type, and some also store their payload. The Is
 * properties group those types for drop checks. Fields a Set method does not touch keep their
 * earlier values, so the type should be read before any payload.
 */
#region --- Using ---


#endregion

namespace torneTec.SignalEditor.ViewLibrary
{
    #region --- Description ---

    //Contains data from drag and drop procedures. defines certain drop procedures.

    #endregion

    public class DragData
    {
        #region --- Variables ---

        private bool isOperationSignal;

        /// <summary>
        /// Stays Other, the enum's first member, until one of the Set methods is called.
        /// </summary>
        private DragDataTypes dragDataType;    // this value is define by the origin of the draged item
        /// <summary>
        /// Only written by SetNewSegment; it holds the segment text for a new segment taken from a
        /// palette.
        /// </summary>
        public string dragSegmentString;

        private bool isOperationSegment;
        private bool isLoopSegment;
        /// <summary>
        /// Shared by both signal and segment selection drags; DragDataType tells which meaning
        /// applies.
        /// </summary>
        private SignalSelection dragDropSignalSelection;

        #endregion

        #region --- Properties ---

        public bool IsOperationSignal
        {
            get { return isOperationSignal; }
            set { isOperationSignal = value; }
        }

        public DragDataTypes DragDataType
        {
            get { return dragDataType; }

        }

        public bool IsOperationSegment
        {
            get { return isOperationSegment; }
        }

        public bool IsLoopSegment
        {
            get { return isLoopSegment; }
        }

        public SignalSelection DragDropSignalSelection
        {
            get { return dragDropSignalSelection; }
        }

        #endregion

        #region --- Methods ---
        /// <summary>
        /// A newly created segment has no selection, so its operation and loop flags come from the
        /// caller.
        /// </summary>
        public void SetNewSegment(string segmentString, bool isOpSegment, bool isLoopSegment)
        {
            dragSegmentString = segmentString;
            dragDataType = DragDataTypes.NewSegment;
            isOperationSegment = isOpSegment;
            this.isLoopSegment = isLoopSegment;
        }

        public void SetSignalSelection(SignalSelection dragDropSignalSelection)
        {
            dragDataType = DragDataTypes.SignalSelection;
            this.dragDropSignalSelection = dragDropSignalSelection;
        }

        public void SetSegmentSelection(SignalSelection dragDropSignalSelection)
        {
            dragDataType = DragDataTypes.SegmentSelection;
            this.dragDropSignalSelection = dragDropSignalSelection;
            // A dragged selection has no explicit flags, so the loop and operation flags are read
            // from the selected segments themselves.
            dragDropSignalSelection.CheckSegmentTypes(false, out isLoopSegment, out isOperationSegment);
        }

        public void SetNewSignal()
        {
            dragDataType = DragDataTypes.NewSignal;
        }

        public void SetSignalValue()
        {
            dragDataType = DragDataTypes.SignalValue;
        }

        public void SetVariable()
        {
            dragDataType = DragDataTypes.Variable;
        }

        /// <summary>
        /// Groups new and existing signals so that a drop target can accept either kind with one
        /// check.
        /// </summary>
        public bool IsSignal
        {
            get { return dragDataType == DragDataTypes.NewSignal || dragDataType == DragDataTypes.SignalSelection; }
        }

        /// <summary>
        /// Like IsSignal, but for segments, whether new or taken from an existing selection.
        /// </summary>
        public bool IsSegment
        {
            get { return dragDataType == DragDataTypes.NewSegment || dragDataType == DragDataTypes.SegmentSelection; }
        }

        public bool IsVariable
        {
            get { return dragDataType == DragDataTypes.Variable; }
        }

        public bool IsSignalValue
        {
            get { return dragDataType == DragDataTypes.SignalValue; }
        }
        #endregion

        #region --- Enumerator ---
        public enum DragDataTypes
        {
            Other,
            NewSegment,
            SegmentSelection,
            NewSignal,
            SignalSelection,
            Variable,
            SignalValue
        };


        #endregion
    }

}
