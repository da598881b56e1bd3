using System.Collections.Generic;
using HILAPI.torneTec.Extensions;
using System.Drawing;
using ZedGraph;
using System.Windows.Forms;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// A child segment of a signal operation. It is mainly a wrapper for a <see cref="OperationChildBox"/> and a <see cref="OperationChildText"/>.
    /// </summary>
    public class OperationChildSegment : ISegmentSelectable
    {
        #region member
        /// <summary>
        /// Each child takes a third of the parent's height in graph units, so child n spans n/3 to
        /// (n+1)/3; three children fill the parent box exactly.
        /// </summary>
        private static float childHeight = 0.33333334f;
        private OperationChildBox childBox;
        private OperationChildText childText;
        /// <summary>
        /// also cache the small image of the child for faster painting
        /// </summary>
        private System.Drawing.Image segmentImage;

        private IDSSignalSegment dataSegment;
        /// <summary>
        /// Parent of each child, which contains this instance
        /// </summary>
        private GraphicOperationSegment graphicParent;
        /// <summary>
        /// test implementation to draw each child
        /// </summary>
        protected SegmentLine segmentLine;
        /// <summary>
        /// Determines if the segment can be shown (if the values for the evalution are correct).
        /// </summary>
        protected bool canShowLine = false;
        /// <summary>
        /// Determines if the segment will be shown if <see cref="canShowLine"/> is true.
        /// </summary>
        protected bool isShowLine = false;

        #endregion
        #region properties
        /// <summary>
        /// Gets the parent of the OperationChildSegment
        /// </summary>
        public GraphicOperationSegment GraphicParent
        {
            get { return graphicParent; }
        }
        #endregion
        #region Selectable Members


        /// <summary>
        /// Gets the help id of the object for the diagrams ITF.
        /// </summary>
        /// <returns>A help id.</returns>
        public long HelpID
        {
            get
            {
                return ViewHelper.GetHelpID(dataSegment.SegmentType);
            }
        }

        #endregion
        #region ISelectable Members

        private bool isSelected=false;

        /// <summary>
        /// Gets the state of the selected flag.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
        }

        /// <summary>
        /// Determines if the specified command is allowed
        /// </summary>
        /// <param name="commandID">The last command which has been done.</param>
        /// <returns>Always true</returns>
        public bool AllowCommand(CommandIDs commandID)
        {
            return true;
        }

        /// <summary>
        /// does a command with its specific context.
        /// </summary>
        /// <param name="commandID">The command which should be done</param>
        public void DoCommand(CommandIDs commandID)
        {
        }

        #endregion

        /// <summary>
        /// Paints this instance.
        /// </summary>
        /// <param name="topLeft">The location of the child box.</param>
        /// <param name="graphics">The graphics handle of the <see cref="GraphicOperationSegment"/> instance.</param>
        /// <param name="signalPane">The parent pane of the child segment.</param>
        /// <param name="scaleFactor">The factor by which everything on the pane gets resized.</param>
        /// <param name="tryDrawImage">Determines if the images of the segment should be used instead of the textual presentation.</param>
        internal void PaintObjects(Point topLeft, Graphics graphics, SignalPane signalPane, float scaleFactor, bool tryDrawImage)
        {
            //get box
            RectangleF drawDest = childBox.Location.TransformRect(signalPane);
            // The vertical anchor is the middle of the child box, so the image or text below is
            // centred on it by subtracting half its height.
            topLeft = new Point(topLeft.X, (int)(drawDest.Y + drawDest.Height / 2f));
            // The box location is read before this null check, so a null childBox still fails
            // above; only the draw call is guarded.
            if (childBox != null)
            {
                // Only X is taken from the caller; Y and the size stay those of the transformed
                // box location.
                drawDest.X = topLeft.X;
                childBox.Draw(drawDest, graphics, scaleFactor, signalPane);
            }
            #region BTS 145073
            // Left indent
            topLeft.X += 2;
            #endregion
            // The image is used only when the caller asks for it and the data segment had a type
            // to look up; otherwise the text is drawn, which needs childText to be set.
            if ((segmentImage != null)&&(tryDrawImage))
            {
                // Left indent
                topLeft.X += 3;
                // The image is drawn unscaled, so its pixel height, not the scale factor, sets the
                // offset that centres it.
                topLeft.Y -= (int)(segmentImage.Height / 2f);

                //draw
                graphics.DrawImageUnscaled(segmentImage, topLeft);
            }
            else
            {
                // Font size is in points, while the offset is applied to pixel coordinates, so the
                // centring is approximate.
                topLeft.Y -= (int)(childText.FontSpec.Size / 2f);
                childText.FontSpec.Draw(graphics, signalPane, childText.Text, topLeft.X, topLeft.Y, AlignH.Left, AlignV.Top, scaleFactor);
            }
        }

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OperationChildSegment"/> class.
        /// </summary>
        /// <param name="dataSegment">The data segment of the instance.</param>
        /// <param name="graphicParent">The graph parent of this instance.</param>
        /// <param name="displayString">The string which should be displayed.</param>
        /// <param name="xPosition">The x position of the segment's child box.</param>
        /// <param name="number">The consecutive number of the child segment.</param>
        public OperationChildSegment(IDSSignalSegment dataSegment, GraphicOperationSegment graphicParent, string displayString, double xPosition, int number)
        {
            this.dataSegment = dataSegment;
            this.graphicParent = graphicParent;
            // Without a data segment no image is looked up and painting falls back to the text.
            if (dataSegment != null)
                segmentImage = ViewHelper.SegmentBigImageDict[dataSegment.SegmentType];
            // The text sits at the vertical middle of its slot: for number 1 that is 0.1667 +
            // 0.3333 = 0.5.
            this.childText = new OperationChildText(this, dataSegment, xPosition, childHeight / 2 + childHeight * number, displayString);
            this.childBox = new OperationChildBox(this, dataSegment, xPosition, childHeight * number, childHeight);
        }
        #endregion

        /// <summary>
        /// Sets new values for the specified instance.
        /// </summary>
        /// <param name="dataSegment">The data segment of the instance.</param>
        /// <param name="displayString">The string which should be displayed.</param>
        /// <param name="xPosition">The x position of the segment's child box.</param>
        /// <param name="number">The consecutive number of the child segment.</param>
        public void SetValues(IDSSignalSegment dataSegment, string displayString, double xPosition, int number)
        {
            this.dataSegment = dataSegment;
            if (dataSegment != null) segmentImage = ViewHelper.SegmentBigImageDict[dataSegment.SegmentType];
            // Text and box are created together, so a missing text means both are missing and both
            // are built here.
            if (childText == null)
            {
                this.childText = new OperationChildText(this, dataSegment, xPosition, childHeight / 2 + childHeight * number, displayString);
                this.childBox = new OperationChildBox(this, dataSegment, xPosition, childHeight * number, childHeight);
            }
            else
            {
                childText.SetValues(dataSegment, xPosition, childHeight / 2 + childHeight * number, displayString);
                // The box keeps its data segment; only the text is given the new one.
                childBox.SetValues(xPosition, childHeight * number, childHeight);
            }
        }

        /// <summary>
        /// Determines if the specified instance can be plotted and does so automatically if possible.
        /// </summary>
        /// <returns>True if the segment can be plotted; false if not.</returns>
        public bool PlotChildSegment()
        {
            // The previous curve is removed first so that repeated plotting never leaves two lines
            // for the same child.
            this.isShowLine = false;
            if (this.segmentLine != null)
            {
                this.graphicParent.ParentSignal.CurveList.Remove(this.segmentLine);
            }
            bool couldEvalSegment = false;
            double evalLen = ViewHelper.EvalFailLenght;
            double[] xValues = null;
            double[] yValues = null;
            bool correctLength, hasWatcher;
            couldEvalSegment = ViewHelper.EvaluateSegment(dataSegment, out xValues, out yValues, out evalLen, out correctLength, out hasWatcher);
            // On failure the old curve is already removed and no new one is added, so nothing is
            // drawn for this child.
            if (!couldEvalSegment)
            {
                this.canShowLine = false;
                this.isShowLine = false;
                return isShowLine;
            }

            this.canShowLine = true;

            // Samples come back relative to the segment start and are moved so the curve starts at
            // the parent's first x value.
            ViewHelper.ShiftXPosition(ref xValues, this.graphicParent.FirstXValue);

            segmentLine = new SegmentLine(this.GraphicParent,true);
            segmentLine.Color = Color.LightGray;
            // The third argument is true only for fewer samples than MaxSegmentSampleSteps.
            segmentLine.SetValues(xValues, yValues, (xValues.Length < ViewHelper.MaxSegmentSampleSteps),false);
            this.graphicParent.ParentSignal.CurveList.Add(segmentLine);

            isShowLine = true;
            return isShowLine;
        }

        /// <summary>
        /// This method is called when this instance has been selected.
        /// Does nothing special.
        /// </summary>
        /// <param name="selected"></param>
        public void OnSetSelected(bool selected)
        {
        }

        /// <summary>
        /// Removes all line objects which belong to this instance.
        /// </summary>
        public void RemoveObjects()
        {
            if (this.segmentLine != null)
            {
                // The reference is kept, so a later PlotChildSegment call removes it again without
                // harm.
                this.graphicParent.ParentSignal.CurveList.Remove(this.segmentLine);
            }
        }

        /// <summary>
        /// This method is called when this segment is going to be moved.
        /// Does nothing special.
        /// </summary>
        /// <param name="isPosition">Flag to indicate whether to position (true) or deposit (false) the selection.</param>
        public void OnSetPosition(bool isPosition)
        {
        }

        /// <summary>
        /// Gets the control for this object.
        /// </summary>
        /// <returns>The SignalDescriptionControl for this object.</returns>
        public SignalDescriptionControl GetControl()
        {
            return this.graphicParent.ParentSignal.ParentControl;
        }

        /// <summary>
        /// Removes this instance form the data model.
        /// </summary>
        /// <param name="holdReferences">If true this method is called from another instance which won't be deleted.</param>
        public void RemoveDataObject(bool holdReferences)
        {
            // The child is hidden in the parent before the data segment is removed from the model.
            graphicParent.IsShowChild(false,this);
            ViewHelper.RemoveSegment(dataSegment);
        }

        /// <summary>
        /// Returns the highliting area for this object
        /// </summary>
        /// <param name="area">HighlightArea.Box to return the area covered by signal box.Anything else the area covered by signal name.</param>
        /// <returns></returns>
        public RectangleF GetBoundsRectangle(HighlightArea area)
        {
            if (this.childBox!=null)
                return childBox.GetBoundsRectangle(area);
            return RectangleF.Empty;
        }

        /// <summary>
        /// returns the data object.Usefull to retrieve values for text boxes 
        /// </summary>
        /// <returns>the dataobject</returns>
        public IDSSignalSegment GetDataObject()
        {
            return dataSegment;
        }

        /// <summary>
        /// Does all the initializations for the change of a parameter and returns the instance of EditSegment corespondig to this instance;
        /// </summary>
        /// <returns>New instance of EditSegment or null if no coresponding instance is found.</returns>
        public EditSegment CreateEditSegment()
        {
            // Returns null when there is no data segment, so callers such as GetGeneralTooltip
            // must handle null.
            return (dataSegment != null) ? ViewHelper.CreateEditSegment(dataSegment, graphicParent) : null;
        }

        /// <summary>
        /// Informs the <see cref="GraphicOperationSegment"/> instance that this instance was clicked.
        /// </summary>
        /// <param name="e">The information on which mouse button was pressed.</param>
        public void OnClick(MouseEventArgs e)
        {
            if (dataSegment != null)
            {
                // Drawing and plotting are skipped while the control blocks representation, but
                // the selection below still changes.
                if (!graphicParent.GetControl().BlockRepresentation)
                {
                    // de/selects the child segment
                    graphicParent.IsShowChild(true,this);
                    // tries to plot the selected child segment
                    PlotChildSegment();
                }

                // Without multi-selection this child replaces the current selection; with it, it
                // is added.
                if (!ViewController.Instance.IsMultiSelection)
                    CurrentContext.Instance.Clear();

                CurrentContext.Instance.AddElement(this);
            }
        }

        /// <summary>
        /// Gets a flag which indicates whether the specified <see cref="IInteractive"/> instance is part of this <see cref="OperationChildSegment"/> instance.
        /// </summary>
        /// <param name="child">The child to determine.</param>
        /// <returns>True if the specified instance does belong to this instance, false if not.</returns>
        public bool IsInteractiveChild(IInteractive child)
        {
            return child == this.childBox || child == this.childText;
        }

        /// <summary>
        /// Shows the instance on the screen.
        /// </summary>
        internal void Show()
        {
            // Only the box is added to the pane's object list; the text is drawn by PaintObjects.
            this.graphicParent.ParentSignal.GraphObjList.Add(childBox);
        }

        /// <summary>
        /// Returns null when no edit segment can be created; otherwise general info and parameters
        /// separated by a line break.
        /// </summary>
        internal string GetGeneralTooltip()
        {
            EditSegment editSeg = this.CreateEditSegment();
            if (editSeg != null)
                return editSeg.GetGeneralInfoString() + "\n" + editSeg.GetParameterString();
            else
                return null;
        }
    }
}
