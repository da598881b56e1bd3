/*
 * Holds the graphic objects of one signal segment on a ZedGraph pane and handles basic interaction
 * with it. Evaluate gets the segment's samples through ViewHelper and then calls one of two
 * SetValues overloads. With samples, SetValues builds a curve; otherwise it builds a fixed-width
 * box. Both overloads create or move the label, parameter text and insertion point. Show then adds
 * these objects to the pane's curve and object lists, UpdateGraphicObjects swaps curve and box
 * when canShowLine changes, and PaintObjects draws the label, image and parameters by hand.
 * Selection clicks, drag-drop, tooltips and commands are also served here, and GraphicLoop
 * overrides much of it for its children.
 */
using System;
using System.Collections.Generic;
using ZedGraph;
using ASAM.HILAPI.Interfaces.Common.Signal;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class GraphicSegment : ISegmentSelectable, ISelectable
    {
        // membervariablen
        protected SegmentLine segmentLine;
        /// <summary>
        /// Background box; its fill is visible only while no curve is drawn.
        /// </summary>
        protected SegmentBox segmentBox;
        /// <summary>
        /// Only repositioned, in the sample-array SetValues, and only when already set.
        /// </summary>
        protected SelectionBox selectionBox;
        protected SegmentLabel segmentLabel;
        /// <summary>
        /// Marker at the segment's end, created with segmentPosition + 1 and afterwards only moved,
        /// so its index stays the one given at creation.
        /// </summary>
        private SegmentInsertionPoint insertionPoint;
        protected SegmentParameters segmentParameters;
        protected System.Drawing.Image segmentImage;

        private static bool useBlockSegmentLine = false;

        /// <summary>
        /// Applied at once to an existing line of a signal-value segment; the sample-array
        /// SetValues also passes the stored value to the line on every call.
        /// </summary>
        public bool ShowDataPoints
        {
            get { return showDataPoints; }
            set
            {
                showDataPoints = value;
                UpdateShowDataPoints();
            }
        }
        private void UpdateShowDataPoints()
        {
            if ((this.dataSegment is ISignalValueSegment) && (segmentLine != null))
                segmentLine.ShowDataPoints = showDataPoints;
        }


        /// <summary>
        /// True only after the sample-array SetValues for a non-idle segment, and reset by the box
        /// overload; it decides whether the curve or the box fill is shown.
        /// </summary>
        protected bool canShowLine;
        /// <summary>
        /// Whether the curve is currently in the pane's curve list; UpdateGraphicObjects compares
        /// it with canShowLine to add or remove the curve.
        /// </summary>
        protected bool isShowLine;
        /// <summary>
        /// Read by PaintObjects, which draws the parameter text itself instead of adding it to the
        /// pane.
        /// </summary>
        protected bool isShowParameters;
        /// <summary>
        /// Public fields so that evaluation code can fill them through out parameters, as
        /// GraphicLoop does for its children.
        /// </summary>
        public bool correctLenght;
        public bool hasWatcher;
        private bool showDataPoints;
        private bool isSelected;
        protected bool showImage;

        protected double[] xValues; // not nessesaryly tied t the segments x-axis values (f.ex. negative times for preordre segments)

        protected double[] yValues;

        public HILAPI.torneTec.Extensions.IDSSignalSegment DataSegment
        {
            get { return dataSegment; }
            set { dataSegment = value; }
        }
        
        private HILAPI.torneTec.Extensions.IDSSignalSegment dataSegment;
        private bool isLoopChild;

        protected SignalDescriptionControl parentControl;

        /// <summary>
        /// Usable only after Show has stored the control.
        /// </summary>
        public SignalPane ParentSignal
        {
            get { return parentControl.SignalPane; }
        }

        public bool IsLoopChild
        {
            get { return isLoopChild; }
            set{ isLoopChild = value; }
        }

        /// <summary>
        /// The block-mode image is looked up once from the segment's type.
        /// </summary>
        public GraphicSegment(HILAPI.torneTec.Extensions.IDSSignalSegment dataSegment)
        {
            this.dataSegment = dataSegment;
            this.segmentImage = ViewHelper.SegmentBigImageDict[dataSegment.SegmentType];
            this.showImage = true;
        }
       

        /// <summary>
        /// Value mode uses a plain beige fill, block mode a white-to-steel-blue gradient.
        /// </summary>
        public virtual void UpdateBackground(double x, double width, bool blockRepresentation, bool isVisible)
        {
            Fill bgFill = (blockRepresentation == false) ? new Fill(Color.Beige) :
                new Fill(Color.White, Color.LightSteelBlue, 45F);
            if (this.segmentBox == null)
            {
                // The box of a signal-value segment is the drop area for measurements.
                bool showText = (DataSegment.SegmentType == HILAPI.torneTec.Extensions.ExtendedSegmentTypes.SignalValue);
                // Whether the box shows text is fixed at creation; later calls only move it and
                // change its fill.
                this.segmentBox = new SegmentBox(this, x, width, bgFill, showText);
            }
            else
                this.segmentBox.SetValues(x, width, bgFill);
            this.segmentBox.Fill.IsVisible = isVisible;
        }

        public long HelpID
        {
            get
            {
                return ViewHelper.GetHelpID(this.dataSegment.SegmentType);
            }
        }

        /// <summary>
        /// A plain segment has no children, so the lookup never finds one.
        /// </summary>
        internal virtual ISegmentSelectable GetAssociatedChildSegment(ISignalSegment dataSegment)
        {
            return null;
        }

        public virtual void ShowBackground() 
        {
            if (this.segmentBox != null)
            {
                if (this.canShowLine)
                    this.segmentBox.Fill.IsVisible = false; // ansonsten kuemmert sich pane um den Hintergrundfill                   
                // The box is added even when a curve is drawn; only its fill is hidden.
                this.ParentSignal.GraphObjList.Add(this.segmentBox);
            }
            
        }

        public virtual void SetValues(double x, double width, 
            int segmentPosition, bool blockRepresentation)
        {
            // The box layout keeps just the two ends: x 10 and width 5 give {10, 15} and an
            // insertion point at 15; yValues keep whatever they held before.
            this.xValues = new double[] { x, x+width };
            // With canShowLine false the box fill is visible, and UpdateGraphicObjects will take
            // out a curve that was shown.
            this.canShowLine = false;
            UpdateBackground(x, width, blockRepresentation, !canShowLine);
            
            string paramString = this.GetParamTooltip();
            if (this.segmentParameters == null)
                this.segmentParameters = new SegmentParameters(this, x, paramString, blockRepresentation);
            else
                this.segmentParameters.SetValues(x, paramString, blockRepresentation);

            if (this.segmentLabel == null)
                this.segmentLabel = new SegmentLabel(this, x, ViewHelper.GetSegmentString(dataSegment));
            else
                this.segmentLabel.SetValues(x, ViewHelper.GetSegmentString(dataSegment));

            // The index is segmentPosition + 1 on creation and is not updated later.
            if (this.insertionPoint == null)
            {
                this.insertionPoint = new SegmentInsertionPoint(this, x+width, 
                    segmentPosition+1, blockRepresentation);
                if (this.isLoopChild)
                    this.insertionPoint.ParentType = SegmentInsertionPoint.ParentTypes.LoopSegment;
            }
            else
                this.insertionPoint.SetValues(x+width, blockRepresentation);
        }

       
        /// <summary>
        /// sets the x and y values of the current watcher segment, 
        /// creates the graphic objects of the segment
        /// </summary>
        public virtual void SetValues(double[] xValues, double[] yValues, bool showAllpoints, int segmentPosition) 
        {
            // The given arrays are stored by reference.
            this.xValues = xValues;
            this.yValues = yValues;
            this.canShowLine = true;
            double x = FirstXValue;
            double width = LastXValue - x;
            // Idle segments never get a curve even when samples exist; they appear as a box.
            if (this.DataSegment is IIdleSegment)
                this.canShowLine = false;

            if (canShowLine)
            {
                if (this.segmentLine == null)
                {
                    this.segmentLine = new SegmentLine(this, false);
                    this.segmentLine.Color = Color.Blue;
                }

                this.segmentLine.SetValues(xValues, yValues, showAllpoints, this.showDataPoints);
                
            }

            // Always a value-mode fill; the box fill is visible only when no curve is drawn.
            UpdateBackground(x, width, false, !canShowLine);

            if (this.segmentLabel == null)
                this.segmentLabel = new SegmentLabel(this, x, ViewHelper.GetSegmentString(dataSegment));
            else
                this.segmentLabel.SetValues(x, ViewHelper.GetSegmentString(dataSegment));

            if (this.insertionPoint == null)
            {
                this.insertionPoint = new SegmentInsertionPoint(this, LastXValue, segmentPosition+1, true);
                if (this.isLoopChild)
                    this.insertionPoint.ParentType = SegmentInsertionPoint.ParentTypes.LoopSegment;
            }
            else
                this.insertionPoint.SetValues(LastXValue, true);

            if (this.selectionBox != null)
                this.selectionBox.SetValues(x, width);

            // The parameter text is rebuilt from a fresh EditSegment on every call.
            string paramString = this.GetParamTooltip();
            if (this.segmentParameters == null)
                this.segmentParameters = new SegmentParameters(this, x, paramString, false);
            else
                this.segmentParameters.SetValues(x, paramString, false);
        }

        /// <summary>
        /// adds the segments graphic objects to it's parent signal
        /// </summary>
        public virtual void Show(SignalDescriptionControl parentControl) 
        {
            // Both flags are reset so UpdateGraphicObjects starts from what this call actually
            // adds.
            this.parentControl = parentControl;
            this.isShowParameters = false;
            this.isShowLine = false;
            if (this.canShowLine && (this.segmentLine != null))
            {
                this.ParentSignal.CurveList.Add(this.segmentLine);
                this.isShowLine = true;
            }
            ShowBackground(); 
            // Parameters are not added as pane objects; the flag only makes PaintObjects draw
            // them.
            if (this.parentControl.ShowSegmentParameters)
            {
                this.isShowParameters = true;
            }
            if (this.segmentLabel != null)
                this.ParentSignal.GraphObjList.Add(this.segmentLabel);
            if (this.insertionPoint != null)
                this.ParentSignal.GraphObjList.Add(this.insertionPoint);
        }

        /// <summary>
        /// True when the segment lies wholly left or right of the range; touching an end counts as
        /// inside, so a segment from 2 to 5 with a view from 5 to 9 is not outside.
        /// </summary>
        internal bool IsOuterView(double viewMin, double viewMax)
        {
            return ((this.LastXValue < viewMin) || (this.FirstXValue > viewMax));
        }
        internal bool IsOuterView()
        {
            // With no pane the segment is treated as inside the view.
            if (this.ParentSignal != null)
            return IsOuterView(this.ParentSignal.XAxis.Scale.Min, this.ParentSignal.XAxis.Scale.Max);
            return false;
        }

        public double FirstXValue
        {
            get
            {
                // NaN for an empty array; xValues is null until a SetValues overload has run.
                return ((this.xValues.Length > 0) ? this.xValues[0] : double.NaN);
            }

        }

        public double LastXValue
        {
            get
            {
                return ((this.xValues.Length > 0) ? this.xValues[this.xValues.Length - 1] : double.NaN);
            }

        }

        public double[] XValues
        {
            get { return xValues; }
        }

        public double[] YValues
        {
            get { return yValues; }
        }

        // implicite Interface-Implementierung
        #region ISelectable Member
        public SignalDescriptionControl GetControl()
        {
            return parentControl;
        }
        
        public virtual void OnSetSelected(bool selected)
        {
            // Only records the flag, which OnClick and IsSelected read.
            isSelected = selected;
        }

        public void OnSetPosition(bool isPosition)
        {
            
        }

        public virtual void UpdateGraphicObjects()
        {
            // Each flag pair compares the wanted state with the shown one, so repeated calls add
            // or remove nothing twice.
            bool drawParam = this.parentControl.ShowSegmentParameters;
            bool addParam = (this.parentControl.ShowSegmentParameters && !this.isShowParameters);

            bool removeParam = (!this.parentControl.ShowSegmentParameters && this.isShowParameters);
            bool addline = (this.canShowLine && !this.isShowLine);
            bool removeLine = (!this.canShowLine && this.isShowLine);

            // Switching to a curve takes the box out of the object list, and switching back puts
            // it in again; canShowLine is true only once a line has been created, so segmentLine
            // is set here.
            if (addline)
            {
                this.ParentSignal.CurveList.Add(this.segmentLine);
                this.ParentSignal.GraphObjList.Remove(this.segmentBox);
                this.isShowLine = true;
            }
            else if (removeLine)
            {
                if (this.segmentBox != null)
                    this.ParentSignal.GraphObjList.Add(this.segmentBox);

                this.ParentSignal.CurveList.Remove(this.segmentLine);
                this.isShowLine = false;
            }
            if (drawParam)
            {
                this.isShowParameters = true;
            }
            else if (removeParam)
            {
                this.isShowParameters = false;
            } 
        }

        public virtual void OnRegionClick(MouseEventArgs e, Graphics g, object nearestObj)
        {

        }

        public void OnClick(MouseEventArgs e)
        {
            // Multi-selection adds only unselected segments and range selection is handled by
            // ViewHelper; a plain click on an already selected segment keeps the current
            // selection, otherwise it replaces it.
            if (this.dataSegment != null)
            {
                if (ViewController.Instance.IsMultiSelection && !isSelected)
                    CurrentContext.Instance.AddElement(this);
                else if (ViewController.Instance.IsRangeSelection)
                    ViewHelper.SelectRange(this);
                else
                {
                    if (this.isSelected) return;
                    CurrentContext.Instance.Clear();
                    CurrentContext.Instance.AddElement(this);
                }
            }
        }
        #endregion

        #region IDragDrop Member

        public virtual bool IsDropable(DragData dragData)
        {
            // Only signal-value drag data dropped on a signal-value segment is accepted.
            if (dragData.DragDataType == DragData.DragDataTypes.SignalValue && this.DataSegment is ASAM.HILAPI.Interfaces.Common.Signal.ISignalValueSegment)
                return true;
            
            return false;
        }

        public virtual void GetDragDropTarget(DragEventArgs e, IInteractiveSegment interactiveObject, out HILAPI.torneTec.Extensions.IDSSignalSegment parentSegment, out int position)
        {
            // Drops always target this segment with position -1.
            parentSegment = this.DataSegment;
            position = -1;
           
        }

        #endregion




        #region IPropertyView Member

       

        public string GetParamTooltip()
        {
            EditSegment editSegment = ViewHelper.CreateEditSegment(this.dataSegment, this);
            // Each call builds a new EditSegment just for the text.
            return editSegment.GetParameterString();
        }

        public string GetGeneralTooltip()
        {
            EditSegment editSegment = ViewHelper.CreateEditSegment(this.dataSegment, this);
            return editSegment.GetGeneralInfoString() + "\n" + editSegment.GetParameterString();
        }

        public void RemoveDataObject(bool holdReferences)
        {
            //holdReference wird momentan nicht beruecksichtigt, da keine verknuepften Objekte existieren
            ViewHelper.RemoveSegment(this.dataSegment);
        }

        #endregion

        #region IInteractiveSegment Member

        public RectangleF GetBoundsRectangle(HighlightArea area)
        {
            RectangleF rectangle = RectangleF.Empty;
            // Spans the segment's x range over the full chart height, whatever area is given; then
            // 2 pixels are trimmed off each side and it moves down 1, so a chart from y 0 to 100
            // gives 3 to 99.
            Location location = new Location(this.FirstXValue, 0, this.LastXValue - this.FirstXValue, 1, CoordType.XScaleYChartFraction, AlignH.Left, AlignV.Top);
            rectangle = location.TransformRect(this.ParentSignal);
            rectangle.Inflate(-2, -2);
            rectangle.Offset(0, 1);
            return  rectangle;
        }

        public HILAPI.torneTec.Extensions.IDSSignalSegment GetDataObject()
        {
            return this.dataSegment;
        }

        public EditSegment CreateEditSegment()
        {
            return ViewHelper.CreateEditSegment(this.dataSegment, this);
        }

        internal virtual void PaintObjects(Graphics graphics, SignalPane signalPane, float scaleFactor)
        {
            // Block mode comes from the control; without one, value mode is assumed.
            bool blockRepresentation = (this.parentControl != null) ? this.parentControl.BlockRepresentation : false;
            PointF upperLeft = signalPane.GeneralTransform(FirstXValue, 0, CoordType.XScaleYChartFraction);
            PointF lowerRight = signalPane.GeneralTransform(LastXValue, 1, CoordType.XScaleYChartFraction);
            RectangleF chartRect = signalPane.Chart.Rect;
            // Drawing starts at the visible left edge when the segment begins off-screen; nothing
            // is drawn if it ends before that edge.
            float x = Math.Max(chartRect.X, upperLeft.X);
            if (x < lowerRight.X)
            {
                // Adds 2 pixels of padding. Example: chart left 50 and a segment from 30 to 120 px
                // give x 52 and a clip from 50 that is 68 wide.
                x += 2;
                float x2 = Math.Min(chartRect.Right, lowerRight.X);
                graphics.SetClip(new RectangleF(x - 2, 0, x2 - x, signalPane.Rect.Height));
                // Label
                segmentLabel.FontSpec.Draw(graphics, signalPane, segmentLabel.Text, x, upperLeft.Y,
                    segmentLabel.Location.AlignH, segmentLabel.Location.AlignV, scaleFactor);
                if (hasWatcher)
                {
                    SizeF size = segmentLabel.FontSpec.MeasureString(graphics, segmentLabel.Text, scaleFactor);
                    float stringWidth = size.Width;
                    // The watcher icon sits 3 pixels right of the label text, with its bottom at
                    // the label's y.
                    graphics.DrawImage(ViewHelper.WatcherImage, (int)(x + stringWidth + 3), (int)(upperLeft.Y - ViewHelper.WatcherImage.Height));
                }
                // Image
                upperLeft.Y += 7;
                if (blockRepresentation && showImage)
                {
                    graphics.DrawImageUnscaled(this.segmentImage, (int)x + 3, (int)upperLeft.Y);
                    upperLeft = new PointF(upperLeft.X, upperLeft.Y + this.segmentImage.Height + 5);
                }
                // Parameters
                if (isShowParameters && (this.segmentParameters != null))
                    segmentParameters.FontSpec.Draw(graphics, signalPane, segmentParameters.Text, x, upperLeft.Y,
                        segmentParameters.Location.AlignH, segmentParameters.Location.AlignV, scaleFactor);
            }
        }
        #endregion

        #region data segment actions
        /// <summary>
        /// Loop children report their index within the parent loop; other segments, or a child
        /// whose container is not a loop, report their position in the signal.
        /// </summary>
        internal virtual int GetSegmentPosition()
        {
            if (isLoopChild)
            {
                HILAPI.torneTec.Extensions.IDSLoopSegment parentLoop = ViewController.Instance.StimulusAccess.GetParentContainer(this.dataSegment) as HILAPI.torneTec.Extensions.IDSLoopSegment;
                if (parentLoop != null)
                    return parentLoop.IndexOf(this.dataSegment);
            }
            return this.ParentSignal.GetSegmentPositionInSignal(this);
        }

        /// <summary>
        /// In block mode no evaluation takes place and the segment becomes a box of
        /// BlockRepresentationLenght. Returns whether samples were obtained; GraphicLoop uses false
        /// to lay out its repeat span from its children.
        /// </summary>
        internal virtual bool Evaluate(double actXValue, out double lastXValue, bool blockRepresentation)
        {
            bool result = false;
            double xLenght = ViewHelper.BlockRepresentationLenght;
            double watcherLenght;
            double[] xValues = null;
            double[] yValues = null;
            int parentPosition = ViewController.Instance.StimulusAccess.GetParentSignal(this.dataSegment).IndexOf(this.dataSegment);
            
            if (!blockRepresentation)
            {
                result = ViewHelper.EvaluateSegment(this.dataSegment, out xValues, out yValues, out xLenght,
                    out this.correctLenght, out hasWatcher);
                // An incorrect length falls back to EvalFailLenght.
                xLenght = (this.correctLenght) ? xLenght : ViewHelper.EvalFailLenght;
            }
            if (!result)
            {
                this.SetValues(actXValue, xLenght, parentPosition, blockRepresentation);
                // Watcher state and correctLenght are queried again without samples, overwriting
                // the flags set by the evaluation.
                hasWatcher = ViewHelper.HasSegmentWatcher(this.dataSegment, out watcherLenght, out correctLenght);
                actXValue += xLenght;
            }
            else
            {
                // The samples are shifted to start at actXValue, and the segment's end is taken
                // from the last sample.
                ViewHelper.ShiftXPosition(ref xValues, actXValue);
                this.SetValues(xValues, yValues, (yValues.Length < ViewHelper.MaxSegmentSampleSteps), parentPosition);
                actXValue = xValues[xValues.Length-1];
            }
            lastXValue = actXValue;

            return result;
        }
        #endregion

        #region ICommandIDAccess Member

        /// <summary>
        /// Paste is not offered here; GraphicLoop adds it.
        /// </summary>
        public virtual bool AllowCommand(CommandIDs commandID)
        {
            bool allowed = false;
            switch (commandID)
            {
                case CommandIDs.Copy: allowed = true; break;
                case CommandIDs.Cut: allowed = true; break;
                case CommandIDs.Delete: allowed = true; break;
            }
            return allowed;
        }

        /// <summary>
        /// No command does anything for a plain segment.
        /// </summary>
        public virtual void DoCommand(CommandIDs commandID)
        {
        }
        #endregion

        public bool IsSelected
        {
            get { return this.isSelected; }
        }
    }
}
