/*
 * Shows a loop segment and its children on a ZedGraph signal pane. The constructor wraps each
 * child data segment in its own graphic object. Evaluate lays the children out end to end and
 * stretches the loop's span by its repeat count. The SetValues overloads create or move the loop's
 * background boxes, so they must run before Show, which adds the children and these backgrounds to
 * the pane. PaintObjects draws the loop header (diamond, return arrow and dashed repeat marker)
 * above the chart and then paints each child. Paste inserts copies of the saved selection into the
 * loop, one undoable command per segment.
 */
using System;
using System.Collections.Generic;
using HILAPI.torneTec.Extensions;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZedGraph;
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class GraphicLoop : GraphicSegment
    {
        /// <summary>
        /// One graphic per child data segment, built in the loop's order, so Evaluate can pair
        /// graphicChilds[i] with loopSegment[i]; the list is filled only in the constructor.
        /// </summary>
        private List<GraphicSegment> graphicChilds;
        /// <summary>
        /// Pixel distance above the chart's top edge at which PaintObjects places the header
        /// diamond and its return line.
        /// </summary>
        private static float labelHeigh = 17;
        /// <summary>
        /// Covers the first pass, from the loop start to the end of the last child; in block mode
        /// and in UpdateBackground it covers the whole given span instead.
        /// </summary>
        private LoopBackgound childBackground;
        /// <summary>
        /// Covers the repeated passes, from the last child's end to the loop end; only the
        /// sample-array SetValues creates it.
        /// </summary>
        private LoopBackgound loopBackground;
        /// <summary>
        /// Header strip, sized in UpdateBackground and added to the pane only by ShowBackground.
        /// </summary>
        private LoopTopBackground topArea;

        /// <summary>
        /// Requires an IDSLoopSegment. Operation children get a GraphicOperationSegment, all others
        /// a plain GraphicSegment, and each is flagged IsLoopChild so its insertion point is tagged
        /// with the loop parent type and GetSegmentPosition looks it up inside the loop.
        /// </summary>
        public GraphicLoop(HILAPI.torneTec.Extensions.IDSSignalSegment dataSegment) : base(dataSegment)
        {

            this.graphicChilds = new List<GraphicSegment>();
            IDSLoopSegment loopSegment = this.DataSegment as IDSLoopSegment;
            GraphicSegment graphicChild;
            foreach (HILAPI.torneTec.Extensions.IDSSignalSegment child in loopSegment)
            {
                if (child is IOperationSegment)
                {
                    graphicChild = new GraphicOperationSegment(child);
                    graphicChild.IsLoopChild = true;
                }
                else
                {
                    graphicChild = new GraphicSegment(child);
                    graphicChild.IsLoopChild = true;
                }
                this.graphicChilds.Add(graphicChild);
            }
        }

        /// <summary>
        /// Null when the loop has no children, so callers check the child count first.
        /// </summary>
        private GraphicSegment LastChild
        {
            get
            {
                GraphicSegment lastChild = null;
                int childCount = graphicChilds.Count;
                if (childCount > 0)
                    lastChild = this.graphicChilds[childCount - 1];
                return lastChild;
            }
        }

        /// <summary>
        /// Searches only the direct children, comparing each child's data segment by reference;
        /// returns null when none matches.
        /// </summary>
        internal override ISegmentSelectable GetAssociatedChildSegment(ISignalSegment dataSegment)
        {
            ISegmentSelectable associatedSegment = null;
            if (dataSegment == null)
                throw new ArgumentNullException("DataSegment is not set");
            foreach (GraphicSegment graphicSegment in this.graphicChilds)
            {
                if (graphicSegment.GetDataObject() == dataSegment)
                {
                    associatedSegment = graphicSegment;
                    break;
                }
            }
            return associatedSegment;
        }

        public override void SetValues(double[] xValues, double[] yValues, bool showAllpoints, int segmentPosition)
        {
            // base.SetValues calls the UpdateBackground override, which stretches childBackground
            // over the whole loop; the code below narrows it to the children's span, so it has to
            // run after this call.
            base.SetValues(xValues, yValues, showAllpoints, segmentPosition);
            double x = this.FirstXValue;
            // Needs at least one child, which Evaluate checks before calling this overload.
            double lastChildLastX =  LastChild.LastXValue;
            // Traced: children from 2 to 5 and a loop ending at 14 give a first-pass width of 3
            // and a repeat background starting at 5 with width 9.
            double width = lastChildLastX - x;
            double lastWidth = this.LastXValue - lastChildLastX;

            // Hintergr. fuer own loops
            if (loopBackground == null)
                loopBackground = new LoopBackgound(this, lastChildLastX, lastWidth, true);
            else
                loopBackground.SetValues(lastChildLastX, lastWidth);
 
            // Hintergr. fuer child loops
            if (childBackground == null)
                childBackground = new LoopBackgound(this, x, width, false);
            else
                childBackground.SetValues(x, width);
        }

        public override void SetValues(double x, double width, int segmentPosition, bool blockRepresentation)
        {
            base.SetValues (x, width, segmentPosition, blockRepresentation);
        }

        public override void UpdateBackground(double x, double width, bool blockRepresentation, bool isVisible)
        {
            // Block mode uses a white-to-green gradient at 45 degrees where the base class uses
            // steel blue.
            Fill bgFill = (blockRepresentation == false) ? new Fill(Color.Beige) :
                new Fill(Color.White, Color.FromArgb(230, 239, 230), 45F);
            // Unlike the base class, the loop's box is always created with its text shown.
            if (this.segmentBox == null)
                this.segmentBox = new SegmentBox(this, x, width, bgFill, true);
            else
                this.segmentBox.SetValues(x, width, bgFill);
            this.segmentBox.Fill.IsVisible = isVisible;

            // Here the child background spans the full given range; the sample-array SetValues
            // narrows it afterwards.
            if (childBackground == null)
                childBackground = new LoopBackgound(this, x, width, false);
            else
                childBackground.SetValues(x, width);
            // Hidden together with the box fill while a curve is drawn.
            childBackground.Fill.IsVisible = isVisible;

            if (topArea == null)
                topArea = new LoopTopBackground(this, x, width);
            else
                topArea.SetValues(x, width);
        }


        public override void  ShowBackground()
        {
 	        // Adds the header strip besides the base box; topArea stays null until
 	        // UpdateBackground has run.
 	        base.ShowBackground();
            if (topArea != null)
                this.ParentSignal.GraphObjList.Add(topArea);
        }

        public override void Show(SignalDescriptionControl parentControl)
        {
            // The loop's own curve, box, label and insertion point go in before its children's
            // objects.
            base.Show(parentControl); 
            foreach (GraphicSegment graphicChild in this.graphicChilds)
            {
                    graphicChild.Show(parentControl);
            }

            // canShowLine is true only after the sample-array SetValues, which also creates
            // loopBackground, so the repeat background is added only then; otherwise only
            // childBackground goes in.
            if (this.canShowLine)
            {
                this.ParentSignal.GraphObjList.Add(this.childBackground);
                this.ParentSignal.GraphObjList.Add(this.loopBackground);
            }
            else // Child loop
                this.ParentSignal.GraphObjList.Add(this.childBackground);
        }

        internal override void PaintObjects(Graphics graphics, SignalPane signalPane, float scaleFactor)
        {
            // Pixel position of the loop start on the chart's top edge; x clamps it to the visible
            // chart so the header stays in view when the loop starts off-screen to the left.
            PointF location = signalPane.GeneralTransform(this.FirstXValue, 0, CoordType.XScaleYChartFraction);
            RectangleF chartRect = signalPane.Chart.Rect;
            float x = Math.Max(chartRect.X, location.X);
            PointF topLocation = new PointF(location.X, location.Y - labelHeigh);
            PointF upperRight = signalPane.GeneralTransform(this.LastXValue, 0, CoordType.XScaleYChartFraction);
            // The header is drawn only if part of the loop lies right of the visible left edge;
            // the children are painted either way.
            if (x < upperRight.X)
            {
                // Header painting
                LoopDiamond diamond = new LoopDiamond(x, topLocation.Y);
                // Return point of the header: the end of the last child, or the box's bottom-right
                // corner for an empty loop.
                PointF lastPoint = PointF.Empty;
                if (this.graphicChilds.Count > 0)
                    lastPoint = signalPane.GeneralTransform(this.LastChild.LastXValue, 0, CoordType.XScaleYChartFraction);
                else
                    lastPoint = this.segmentBox.Location.TransformBottomRight(signalPane);
                float ptX = lastPoint.X - 2;
                // ptXMax is the arrow tip, right of the diamond and of any parameter text; ptXGray
                // is the loop end cut off at the chart's right edge.
                float ptXMax = diamond.Right.X, ptXGray;
                ptXGray = Math.Min(chartRect.Right, upperRight.X);
                // Clips to the margin strip above the chart, from the diamond's left edge to 10
                // pixels past the visible loop end.
                graphics.SetClip(new RectangleF(x - LoopDiamond.HDiamondWidht, 0, ptXGray - x+10, this.ParentSignal.Margin.Top));
                if(this.isShowParameters && (this.segmentParameters != null))
                {
                    SizeF size = this.segmentParameters.FontSpec.MeasureString(graphics, 
                        this.segmentParameters.Text, scaleFactor);
                    ptXMax += size.Width;
                    segmentParameters.FontSpec.Draw(graphics, signalPane, segmentParameters.Text, diamond.Right.X, diamond.Right.Y,
                        AlignH.Left, AlignV.Center, scaleFactor); 
                }
                // The return path (up from the children's end, then left to the arrow) is drawn
                // only when the children end right of the header text, so it never crosses the
                // text.
                if (ptX > ptXMax)
                {
                    graphics.DrawLine(LoopDiamond.loopLinePen, ptX, 
                        upperRight.Y, ptX, topLocation.Y - LoopDiamond.HdiamondHeigh);
                    graphics.DrawLine(LoopDiamond.loopLinePen, ptX, topLocation.Y - LoopDiamond.HdiamondHeigh, 
                        ptXMax, topLocation.Y - LoopDiamond.HdiamondHeigh);
                }
                // Two short strokes opening to the right form the arrowhead at ptXMax; the third
                // line joins the diamond's bottom to the loop start.
                graphics.DrawLine(LoopDiamond.loopLinePen, ptXMax, diamond.Right.Y, ptXMax + 4, diamond.Right.Y - 4);
                graphics.DrawLine(LoopDiamond.loopLinePen, ptXMax, diamond.Right.Y, ptXMax + 4, diamond.Right.Y + 4);
                graphics.DrawLine(LoopDiamond.loopLinePen, diamond.Bottom.X, diamond.Bottom.Y, x, location.Y);
                // The dashed gray path from the visible loop end back to the return path marks the
                // repeated passes and is skipped when within 3 pixels. Example: a last child
                // ending at 180 px gives ptX 178, and a loop end clipped to 350 px draws the
                // dashes from 350 back to 178 or to the arrow, whichever is further right.
                if (ptXGray > ptX + 3)
                {
                    Pen dashPen = new Pen(Color.Gray, 2);
                    dashPen.DashStyle = DashStyle.Dash;
                    graphics.DrawLine(dashPen, ptXGray, 
                        upperRight.Y, ptXGray, topLocation.Y - LoopDiamond.HdiamondHeigh);
                    graphics.DrawLine(dashPen, ptXGray, topLocation.Y - LoopDiamond.HdiamondHeigh,
                        Math.Max(ptX, ptXMax), topLocation.Y - LoopDiamond.HdiamondHeigh);
                    dashPen.Dispose();
                }
                // Drawn last so the diamond covers the line ends.
                diamond.Draw(graphics);
            }
            // Children paint after the header and set their own clip.
            foreach (GraphicSegment loopSegment in graphicChilds)
            { 
                loopSegment.PaintObjects(graphics, signalPane, scaleFactor);
            }        
        }
        #region IDragDrop Member

        public override void GetDragDropTarget(DragEventArgs e, IInteractiveSegment interactiveObject, out HILAPI.torneTec.Extensions.IDSSignalSegment parentSegment, out int position)
        {
            // Drops always target the loop itself: the left highlight area inserts at position 0,
            // anything else gives -1 as in the base class.
            parentSegment = this.DataSegment;
            Point pos = parentControl.PointToClient(new Point(e.X, e.Y));
            HighlightArea highlightArea = interactiveObject.GetHighlightArea(pos);

            if (highlightArea == HighlightArea.Left)
            {
                position = 0;
            }
            else 
            {
                position = -1;
            }
        }

        #endregion

        #region data segment actions

        /// <summary>
        /// Lays out each child in sequence, then the whole loop. The returned end x is the loop
        /// start plus the children's length times LoopCount, e.g. children from 2 to 5 with
        /// LoopCount 4 end at 14. Always returns true.
        /// </summary>
        internal override bool Evaluate(double firstXValue, out double xLenght, bool blockRepresentation)
        {
            double xPropLenght = 0;
            xLenght = 0;
            // actXValue keeps the loop start, while firstXValue acts as the running cursor over
            // the children.
            double actXValue = firstXValue;
            IDSLoopSegment loopSegment = this.DataSegment as IDSLoopSegment;
            if (loopSegment != null)
            {               
                bool result = false;
                // In block mode result stays false, so every child gets this fixed length.
                double childXLenght = ViewHelper.BlockRepresentationLenght;

                double[] xValues = null;
                double[] yValues = null;
                double xValMemory;
                List<double> loopXValues = new List<double>();
                List<double> loopYValues = new List<double>();

                int index = 0;
                while( index < loopSegment.Count)
                {
                    if (!blockRepresentation)
                    {
                        GraphicSegment graphicSegment = this.graphicChilds[index];
                        // Writes the evaluation flags straight into the child's public fields.
                        result = ViewHelper.EvaluateSegment(loopSegment[index], out xValues, out yValues,
                            out xValMemory, out graphicSegment.correctLenght, out graphicSegment.hasWatcher);
                        // A child whose length is not correct gets EvalFailLenght instead of its
                        // evaluated length.
                        childXLenght = (graphicSegment.correctLenght) ? xValMemory : ViewHelper.EvalFailLenght;
                    }
                    // Without samples the child becomes a box, and the two NaN points keep the
                    // loop curve broken over that span.
                    if (!result)
                    {
                        this.graphicChilds[index].SetValues(firstXValue, childXLenght, index, blockRepresentation);
                        loopXValues.Add(firstXValue);
                        loopYValues.Add(double.NaN);
                        firstXValue += childXLenght;    
                        loopXValues.Add(firstXValue);
                        loopYValues.Add(double.NaN);
                    }
                    else
                    {
                        // Moves the child's samples to start at the cursor; all points are shown
                        // when there are fewer than MaxSegmentSampleSteps.
                        ViewHelper.ShiftXPosition(ref xValues, firstXValue);
                        this.graphicChilds[index].SetValues(xValues, yValues, (yValues.Length < ViewHelper.MaxSegmentSampleSteps), index);
                        loopXValues.AddRange(xValues);
                        loopYValues.AddRange(yValues);
                        firstXValue = xValues[xValues.Length-1];
                    }
                    index++;
                }

                bool evalAsIndependent= false;
                // Position of the loop within its parent signal, passed on for its insertion
                // point.
                int segmentPosition = ViewController.Instance.StimulusAccess.GetParentSignal(this.DataSegment).IndexOf(this.DataSegment);
                if(!blockRepresentation)
                {
                    // The loop is first evaluated as one segment; if that succeeds, base.Evaluate
                    // has already set the loop's curve and end, and the child layout above only
                    // places the children.
                    evalAsIndependent = base.Evaluate(actXValue, out xPropLenght, blockRepresentation);
                    xLenght = xPropLenght;
                    if (!evalAsIndependent && loopSegment.Count > 0)
                    {
                        // Without whole-loop samples, the end is one pass times LoopCount and is
                        // appended as a NaN point, so the curve spans the repeats without drawing
                        // them.
                        xLenght = actXValue + (firstXValue - actXValue) * loopSegment.LoopCount;
                        loopXValues.Add(xLenght);
                        loopYValues.Add(double.NaN);
                        SetValues(loopXValues.ToArray(), loopYValues.ToArray(), true, segmentPosition);
                    }
                }
                else
                {
                    // In block mode the loop spans its children's blocks, at least one block
                    // length, and LoopCount is not applied.
                    double length = Math.Max(firstXValue - actXValue, ViewHelper.BlockRepresentationLenght);

                    base.SetValues(actXValue, length, segmentPosition, blockRepresentation);
                    xLenght = actXValue+length;
                }
            }
            return true;
        }

        #endregion

        #region ICommandIDAccess Member

        /// <summary>
        /// Same as the base class plus Paste, which depends on the saved selection.
        /// </summary>
        public override bool AllowCommand(CommandIDs commandID)
        {
            bool allowed = false;
            switch (commandID)
            {
                case CommandIDs.Copy : allowed = true; break;
                case CommandIDs.Cut: allowed = true; break;
                case CommandIDs.Paste: allowed = IsPasteAllowed(); break;
                case CommandIDs.Delete: allowed = true; break;
            }
            return allowed;
        }

        /// <summary>
        /// Pasting is refused when the saved selection mixes analog and digital segments; the
        /// operation-segment flag is not used.
        /// </summary>
        private bool IsPasteAllowed()
        {
            bool analogDigitalMixed;
            bool opSegment;

            CurrentContext.Instance.GetSelectionObject().CheckSegmentTypes(true, out analogDigitalMixed, out opSegment);
            return !analogDigitalMixed;
        }

        public override void DoCommand(CommandIDs commandID)
        {
            switch (commandID)
            {
                case CommandIDs.Paste: DoInsertCurrentContext(); break;
            }
        }

        /// <summary>
        /// Each saved segment is copied and added to this loop through its own command, so each one
        /// becomes a separate undo entry.
        /// </summary>
        private void DoInsertCurrentContext()
        {
            IDSLoopSegment parent;
            SignalSelection selection = CurrentContext.Instance.GetSelectionObject();
            ISignalSegment copiedSegment;

            foreach (ISignalSegment segment in selection.SavedSegments)
            {
                copiedSegment = ViewController.Instance.StimulusAccess.CopySegment(segment, false);
                parent = this.DataSegment as IDSLoopSegment;
                ICommandObject command = new AddSegmentToLoopCommand(parent, copiedSegment);
                command.Do();
                CommandManager.Instance.AddUndoCommand(command);
            }
        }

        /// <summary>
        /// The children are brought in line after the loop's own curve and box.
        /// </summary>
        public override void UpdateGraphicObjects()
        {
            base.UpdateGraphicObjects();
            foreach (GraphicSegment segment in this.graphicChilds)
            {
                segment.UpdateGraphicObjects();
            }
        }
        
        #endregion
    }
}
