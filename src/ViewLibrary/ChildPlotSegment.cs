using System;
using System.Collections.Generic;
using ZedGraph;
using System.Drawing;
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Underling class of a segment which represents a child segment inside a 
    /// segment which contains other segments.<br />
    /// Examples are the XT, T1 or the Operation Segments.
    /// </summary>
    public class ChildPlotSegment
    {
        private GraphicSegment parentSegment;
        protected SegmentLine segmentLine;

        protected bool canShowLine;
        protected bool isShowLine;
        private ISignalSegment dataSegment;
        protected double[] xValues;

        public ISignalSegment DataSegment
        {
            get { return dataSegment; }
            set { dataSegment = value; }
        }

      /// <summary>
	    /// Gets Parent Signal
	    /// </summary>
	    /// <value>Reference to Parent Signal</value>
	    public SignalPane ParentSignal
	    {
	        get { return parentSegment.ParentSignal; }
	    }

        /// <summary>
        /// Gets Parent Segment
        /// </summary>
        /// <value>Reference to Parent Segment</value>
        public GraphicSegment ParentSegment
	    {
	        get { return parentSegment; }
	    }


        public ChildPlotSegment(ISignalSegment dataSegment, GraphicSegment parentSegment)
        {
            this.parentSegment = parentSegment;
            this.dataSegment = dataSegment;
        }

        public void SetValues(double x, double width)
        {
            // Only the X span is kept; no line is shown until point values are given.
            xValues = new double[2] { x, x + width };
            canShowLine = false;
        }

        /// <summary>
        /// Sets the values/points of the graphic object represented by the SegmentLine Object.
        /// </summary>
        public void SetValues(double[] xValues, double[] yValues, bool showAllpoints)
        {
            this.xValues = xValues;
            canShowLine = true;

            // A new line is created on every call, so RemoveObjects must run before this if the
            // old line is already in the curve list.
            segmentLine = new SegmentLine(parentSegment, true);
            segmentLine.Color = Color.BlueViolet;
            segmentLine.SetValues(xValues, yValues, showAllpoints, false);
        }

        /// <summary>
        /// Shows the Graphic Signal Objects if allowed.
        /// </summary>
        public void Show(SignalDescriptionControl parentControl)
        {
            if (canShowLine && segmentLine != null)
            {
                // The line is added to the curve list without a duplicate check; calling Show
                // twice adds it twice.
                ParentSignal.CurveList.Add(segmentLine);
                isShowLine = true;
            }
            else
            {
                isShowLine = false;
            }
        }

        /// <summary>
        /// Removes the Signal Graphic Objects.
        /// </summary>
        public void RemoveObjects(SignalDescriptionControl signalDescriptionControl)
        {
            // The line is removed but its reference is kept, so a later Show can add the same line
            // again.
            if (segmentLine != null)
            {
                ParentSignal.CurveList.Remove(segmentLine);
            }
        }

        public RectangleF GetBoundsRectangle(HighlightArea area)
        {
            return RectangleF.Empty;
        }
    }
}
