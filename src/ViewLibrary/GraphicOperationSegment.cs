/*
 * Wraps an operation data segment and shows its two operands as child segments: index 0 is the
 * left operand and index 1 the right. The children are created on the first SetValues call and
 * updated in place by every later call. Both SetValues overloads position the base segment first
 * and then the children, from the given x or from FirstXValue. Show, PaintObjects and
 * OnSetSelected run the base behaviour and then act on each child. During drag and drop, the child
 * under the pointer gives the insert position inside this operation.
 */
using System;
using HILAPI.torneTec.Extensions;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// The Underling class of an operation segment which contains two child segments.
    /// </summary>
    public class GraphicOperationSegment : GraphicSegment
    {
        /// <summary>
        /// Fixed at two because an operation has exactly a left and a right operand; SetChildValues
        /// maps index 0 to DSLeftSegment and any other index to DSRightSegment.
        /// </summary>
        private static int childCount = 2;

        /// <summary>
        /// Stays null until one of the SetValues overloads has run. Show, PaintObjects,
        /// IsShowChild, GetAssociatedChildSegment and GetHighlightPosition all loop over it, so
        /// calling them before SetValues throws.
        /// </summary>
        OperationChildSegment[] childSegments;

        public GraphicOperationSegment(IDSSignalSegment dataSegment)
            : base(dataSegment)
        { 
            showImage = false;
        }

        /// <summary>
        /// Sets the position of the operation segment.
        /// </summary>
        public override void SetValues(double x, double width, int segmentPosition, bool blockRepresentation)
        {
            base.SetValues(x, width, segmentPosition, blockRepresentation);
            // The children are anchored at the same x as the segment itself.
            SetChildValues(x);
        }

        /// <summary>
        /// Returns the highlighted child Position.
        /// </summary>
        private int GetHighlightPosition(IInteractiveSegment interactiveObject)
        {
            // Returns the index of the first child that claims the interactive object.
            for (int i = 0; i < childSegments.Length; i++)
            {
                if (childSegments[i].IsInteractiveChild(interactiveObject))
                {
                    return i;
                }
            }
            // If neither child claims the object, it falls back to 0, the left operand position.
            return 0;
        }

        /// <summary>
        /// Set's all GraphicSignalObject Values
        /// </summary>
        public override void SetValues(double[] xValues, double[] yValues, bool showAllpoints, int segmentPosition)
        {
            base.SetValues(xValues, yValues, showAllpoints, segmentPosition);
            // FirstXValue is read only after the base call has taken the new point arrays, so the
            // children line up with the segment's updated start.
            SetChildValues(FirstXValue);
        }

        /// <summary>
        /// Sets the values of the child segment.
        /// </summary>
        private void SetChildValues(double x)
        {
            // The data segment must be an IDSOperationSegment; otherwise the cast gives null and
            // the operand reads below throw.
            IDSOperationSegment operationSegment = DataSegment as IDSOperationSegment;


            if (childSegments == null)
            {
                childSegments = new OperationChildSegment[childCount];
                for (int i = 0; i < childCount; i++)
                {
                    // Index 0 takes the left operand and index 1 the right.
                    IDSSignalSegment dataChildSegment = (i == 0) ? operationSegment.DSLeftSegment : operationSegment.DSRightSegment;

                    // An operand with no data segment gets a placeholder label numbered from 1,
                    // for example "Operand 2" for the right side.
                    string name = (dataChildSegment == null) ? "Operand " + (i + 1) : ViewHelper.GetSegmentString(dataChildSegment);

                    // The index i is passed on so each child knows which operand slot it
                    // represents.
                    childSegments[i] = new OperationChildSegment(dataChildSegment, this, name, x, i);                   
                }
            }
            else
            {
                // Later calls reuse the existing child objects and only refresh their data
                // segment, label, x and slot.
                for (int i = 0; i < childCount; i++)
                {
                    IDSSignalSegment dataChildSegment = (i == 0) ? operationSegment.DSLeftSegment : operationSegment.DSRightSegment;
                    string name = (dataChildSegment == null) ? "Operand " + (i + 1) : ViewHelper.GetSegmentString(dataChildSegment);
                    childSegments[i].SetValues(dataChildSegment, name, x, i);
                }
            }
          
        }

        /// <summary>
        /// Shows the GraphicSignal Objects if allowed.
        /// </summary>
        public override void Show(SignalDescriptionControl parentControl)
        {
            base.Show(parentControl);
            // Children are shown after the base so their objects are added on top of the segment's
            // own objects.
            foreach (OperationChildSegment childSegment in childSegments)
            {
                childSegment.Show();
            }
        }

        
        public void SetRegionSelected(ChildPlotSegment childPlot, bool selected)
        {
        }

        #region[RenderMethods]

        
        public override void OnSetSelected(bool selected)
        {
            base.OnSetSelected(selected);
            if (selected)
            {
                // Selecting the operation removes the graphic objects of every child.
                IsShowChild(false, null);
            }
        }

        public override void GetDragDropTarget(DragEventArgs e, IInteractiveSegment interactiveObject, 
            out IDSSignalSegment parentSegment, out int position)
        {            
            // A drop always targets this operation's data segment, at the slot of the child under
            // the pointer: 0 for left, 1 for right.
            parentSegment = this.DataSegment;            
            position = GetHighlightPosition(interactiveObject);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Get's the child segment of this instance that is associated with the data segment 
        /// </summary>
        /// <param name="dataSegment">The data segment</param>
        /// <returns>the child segment to a specified data segment or null 
        /// if the specified data segment is not a child</returns>
        internal override ISegmentSelectable GetAssociatedChildSegment(ISignalSegment dataSegment)
        {
            ISegmentSelectable segment = null;

            // A null argument throws. A data segment that is not one of the operands returns null.
            if(dataSegment == null)
            {
                throw new ArgumentNullException("DataSegment is not set");                
            }
            
            foreach(OperationChildSegment child in this.childSegments)
            {
                // Matches by reference to the child's data object, so only the same operand
                // instance is found.
                if(child.GetDataObject() == dataSegment)
                {
                    segment = child;
                    break;
                }
            }
            
            return segment;
        }

        internal void IsShowChild(bool isShowChild, OperationChildSegment theChildSegment)
        {
            foreach (OperationChildSegment childSegment in childSegments)
            {                
                // Each child's graphic objects are removed. Show must run again to bring them
                // back.
                childSegment.RemoveObjects();
            }
        }

        /// <summary>
        /// The GraphicOperationSement inherits the standard behavour from the GraphicSegment Class.
        /// Nevertheless the child segment has to be painted to, thats why I implemented this method.
        /// </summary>
        internal override void PaintObjects(System.Drawing.Graphics graphics, SignalPane signalPane, float scaleFactor)
        {
            base.PaintObjects(graphics, signalPane, scaleFactor);

            // Without a parent control, block representation is treated as off.
            bool blockRepresentation = (parentControl != null) ? parentControl.BlockRepresentation : false;

            // The segment's first and last X are converted to pixel positions. Chart-fraction Y
            // values of 0 and 1 give the top and bottom edges.
            PointF posSegmentMin = signalPane.GeneralTransform(this.FirstXValue, 0, CoordType.XScaleYChartFraction);
            PointF posSegmentMax = signalPane.GeneralTransform(this.LastXValue, 1, CoordType.XScaleYChartFraction);

            RectangleF drawRect = signalPane.Chart.Rect;

            // If the segment is scrolled partly off the left side, the children's start is clamped
            // to the chart's left edge. For example, with the chart at X 50 and the segment start
            // at 20, minX is 50.
            float minX = Math.Max(drawRect.X, posSegmentMin.X);

            // Nothing is painted when the clamped start is not left of the segment end, for
            // example when the segment ends at 40 and the chart starts at 50.
            if (minX < posSegmentMax.X)
            {
                PointF drawPoint;

                foreach (OperationChildSegment childSegment in childSegments)
                {
                    // Both children get the same anchor at the clamped X. The anchor's Y is 0.
                    drawPoint = new PointF(minX, 0);
                    childSegment.PaintObjects(Point.Round(drawPoint), graphics, signalPane, scaleFactor, blockRepresentation);
                }
            }
        }

        #endregion
    }
}
