/*
 * Draws one signal description as a ZedGraph pane inside its parent control. For a segment signal,
 * DrawSignal creates one graphic object per data segment, evaluates them one after another so each
 * starts where the previous ended, then shows them; loop repetitions beyond the first pass are
 * drawn as a separate line over a background. For an operation signal the values are computed as
 * one sampled curve. UpdateSignal re-evaluates the graphic segments already created, while
 * ClearSignal drops every curve and graphic object so that DrawSignal can start again. The Draw
 * override adds overlays for segments of wrong length, a loop symbol and each segment's own
 * painting.
 */
using System;
using System.Collections.Generic;
using ZedGraph;
using System.Drawing;
using torneTec.SignalEditor.ViewLibrary;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using HILAPI.torneTec.Extensions;
using HILAPI.torneTec.MAPort.Error;



namespace torneTec.SignalEditor.ViewLibrary {
    /// <summary>
    /// Represent a drawable segment in the editor simulating a signal process wich contains several segments
    /// </summary>
    public class SignalPane : GraphPane {

        #region members
        /// <summary>
        /// Dictionary for the management of the drawn signal segments
        /// </summary>
        private Dictionary<ISignalSegment, GraphicSegment> segmentDict;

        /// <summary>
        /// Taken from the parent control in the constructor and not replaced afterwards.
        /// </summary>
        private ISignalDescription dataSignal;
        private bool isOperationSignal;

        /// <summary>
        /// End of the signal on the x axis: the last evaluated segment end or the last x sample of
        /// the operation curve; ClearSignal sets it back to 0.
        /// </summary>
        private double maxXValue;

        private LoopImage loopIcon;
        private LoopLine loopLine;
        private LoopBackgoundSignal loopBackground;

        /// <summary>
        /// Supplies the view state, the block representation flag and the parent signal set used
        /// throughout this pane.
        /// </summary>
        private SignalDescriptionControl parentControl;

        /// <summary>
        /// Visual display of the position a segment would be inserted 
        /// when insertion is required on this signal description.
        /// </summary>
        private SegmentInsertionPoint insertionPoint;

        /// <summary>
        /// At most one of these buttons is in GraphObjList at a time, chosen by SetViewStateIcons.
        /// </summary>
        TitleButton restoreButton;
        TitleButton maximizeButton;

        #endregion



        #region properties
        /// <summary>
        /// Returns the dictionary itself, so changes made through it affect this pane.
        /// </summary>
        public Dictionary<ISignalSegment, GraphicSegment> SegmentDict {
            get {
                return this.segmentDict;
            }
        }

        public ISignalDescription DataSignal {
            get {
                return this.dataSignal;
            }
        }

        public bool IsOperationSignal {
            get {
                return this.isOperationSignal;
            }
            set {
                this.isOperationSignal = value;
            }
        }

        public double MaxXValue {
            get {
                return this.maxXValue;
            }
        }

        public SignalDescriptionControl ParentControl {
            get {
                return this.parentControl;
            }
        }
        #endregion


        #region constructors

        /// <summary>
        /// Margins, fonts and the default height are fixed here; the y scale is set to manual and
        /// stays so until SetAutoYScale is called. The title buttons are created but not shown
        /// until SetViewStateIcons adds one of them.
        /// </summary>
        public SignalPane(SignalDescriptionControl parentControl) {
            this.parentControl = parentControl;

            this.dataSignal = parentControl.DataSignal;

            // hide legend
            base.Legend.IsVisible = false;

            base.IsFontsScaled = false;

            base.Margin.Top = 36.0f;
            base.Margin.Bottom = 5.0f;
            base.Margin.Left = 5.0f;

            base.XAxis.Scale.Min = 0;
            base.TitleGap = 0.0f; // Undocumented ZedGraph feature, but it saves space that tehre id andy gap if no Title is set
            base.XAxis.Scale.Max = ViewHelper.DefaultViewPeriod;
            base.XAxis.Scale.FontSpec.Size = System.Drawing.SystemFonts.DefaultFont.SizeInPoints + 2.0f;
            base.XAxis.MinSpace = 10;
            base.YAxis.Scale.MaxAuto = false;
            base.YAxis.Scale.MinAuto = false;

            base.YAxis.Scale.FontSpec.Size = System.Drawing.SystemFonts.DefaultFont.SizeInPoints + 2.0f;

            // set heigth to default
            RectangleF rect = base.Rect;
            base.Rect = new RectangleF(rect.X, rect.Y, rect.Width, ViewHelper.DefaultSignalHeigth);

            this.segmentDict = new Dictionary<ISignalSegment, GraphicSegment>();

            this.restoreButton = new TitleButton(ViewHelper.imgRestore, this, ViewStates.Restore);
            this.maximizeButton = new TitleButton(ViewHelper.imgMaximize, this, ViewStates.Maximize);

        }
        #endregion


        #region public methods
        /// <summary>
        /// The y-axis title is shown in bold when the signal is mapped to a variable; the mapping
        /// name and unit returned here are not used.
        /// </summary>
        public void UpdateMappingDisplay() {

            string mappingUnit;
            string mappingVar;
            bool mapped = ViewHelper.GetMappingInfos(this.parentControl.ParentSetControl.SignalGenerator as IDSSignalGenerator, this.dataSignal as IDSSignalDescription, out mappingVar, out mappingUnit);
            if (mapped) {
                base.YAxis.Title.FontSpec.IsBold = true;
            } else {
                base.YAxis.Title.FontSpec.IsBold = false;
            }
        }

        public void SetViewStateIcons() {
            // Both buttons are removed first so that repeated calls never leave two buttons or
            // duplicates in the list.
            this.GraphObjList.Remove(this.restoreButton);
            this.GraphObjList.Remove(this.maximizeButton);
            // Restore and Minimize show the maximize button, Maximize shows the restore button;
            // any other state shows neither.
            switch (this.parentControl.ActViewState) {
                case ViewStates.Restore:
                    GraphObjList.Add(this.maximizeButton);
                    break;
                case ViewStates.Minimize:
                    this.maximizeButton.IsVisible = true;
                    GraphObjList.Add(this.maximizeButton);
                    break;
                case ViewStates.Maximize:
                    GraphObjList.Add(this.restoreButton);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The y-axis title takes the signal name; with no signal the title is left as it was.
        /// </summary>
        public void UpdateSignalDescriptionName(bool captionRefresh) {
            if (this.dataSignal != null) {
                base.YAxis.Title.Text = this.dataSignal.Name;
            }
        }
        /// <summary>
        /// Create a new signal insertion point iand draw it for the next insertion
        /// before the first segment 
        /// </summary>
        private void DrawFirstInsertionPoint() {
            // The insertion point is created and added once and then only moved; after ClearSignal
            // it is null, so a new one is added.
            if (this.insertionPoint == null) {
                // Create a new Insertionpoint
                // add it to the graph object list
                this.insertionPoint = new SegmentInsertionPoint(null, 0D, 0, true);
                this.GraphObjList.Add(insertionPoint);
            }
            // locate it to the right place
            this.insertionPoint.SetValues(0D, true);
        }

        /// <summary>
        /// Draw all signal segments of this signal description
        /// </summary>
        public void DrawSignal(bool useBlockrepresentation) {
            // An empty segment signal still gets its first insertion point. Segments are added to
            // segmentDict with Dictionary.Add, which throws on a key already present, so
            // ClearSignal must run before drawing a second time.
            if (this.dataSignal is IDSSegmentSignalDescription) {
                DrawFirstInsertionPoint();
                if (((IDSSegmentSignalDescription)this.dataSignal).Count > 0) {
                    this.CreateGraphicSegments();
                    this.EvaluateGraphicSegments(useBlockrepresentation);
                    this.ShowGraphicSegments();
                }
            } else if (this.dataSignal is IOperationSignalDescription) {
                this.DrawOperationSignal();
            }
        }

        /// <summary>
        /// Values are computed only when ViewHelper reports the preceding signals as plottable. A
        /// StimulusException leaves the pane without a curve, but the pane is still marked as an
        /// operation signal and given its background in every case.
        /// </summary>
        private void DrawOperationSignal() {
            IOperationSignalDescription opDes = (IOperationSignalDescription)this.dataSignal;
            bool previousSignalsPlotable = ViewHelper.PreviousSignalsPlotable(this.dataSignal);
            if (previousSignalsPlotable) {
                try {
                    double resolution = (ViewController.Instance.StimulusAccess.GetParentSet(this.dataSignal).PlotResolution);
                    // A resolution of zero or below falls back to ViewHelper.DefaultResolution, so
                    // the sample count stays finite.
                    if (resolution <= 0) {
                        resolution = ViewHelper.DefaultResolution;
                    }
                    var res = opDes.CreateSignalValue(resolution);

                    // An empty result adds no curve and leaves maxXValue unchanged.
                    if (res.Length > 0) {
                        double[] yvalues = new double[(res.FcnValues as IFloatVectorValue).Count];
                        (res.FcnValues as IFloatVectorValue).Value.CopyTo(yvalues, 0);

                        double[] xvalues = new double[(res.XVector as IFloatVectorValue).Count];
                        (res.XVector as IFloatVectorValue).Value.CopyTo(xvalues, 0);
                        // The last x sample is taken as the end of the signal.
                        this.maxXValue = xvalues[xvalues.Length - 1];

                        LineItem myCurve = new LineItem("", xvalues, yvalues, System.Drawing.Color.Blue, SymbolType.None);
                        myCurve.IsSelectable = true;
                        myCurve.Line.IsOptimizedDraw = true;
                        this.CurveList.Add(myCurve);
                    }
                } catch (StimulusException) {

                }

            }
            this.IsOperationSignal = true;
            // The WhiteSmoke to Lavender fill sets operation signals apart from segment signals.
            this.Fill = new Fill(Color.WhiteSmoke, Color.Lavender, 0f);
        }

        /// <summary>
        /// Create a graphic representation of all segments
        /// </summary>
        private void CreateGraphicSegments() {
            IDSSegmentSignalDescription cont = (IDSSegmentSignalDescription)this.dataSignal;
            for (int i = 0; i < cont.Count; ++i) {
                IDSSignalSegment itm = (IDSSignalSegment)cont[i];
                GraphicSegment gSegment = null;
                // Loop segments and operation segments get their own graphic subclasses; every
                // other segment uses the base GraphicSegment.
                if (itm is IDSLoopSegment) {
                    gSegment = new GraphicLoop(itm);
                } else if (itm is IOperationSegment) {
                    gSegment = new GraphicOperationSegment(itm);
                } else {
                    gSegment = new GraphicSegment(itm);
                }
                this.segmentDict.Add(itm, gSegment);

            }
            // The line for the repeated passes exists only when the signal loops more than once;
            // EvaluateGraphicSegments and ShowGraphicSegments use it only in that case.
            if (cont.LoopCount > 1) {
                this.loopLine = new LoopLine(this);
            }
        }

        /// <summary>
        /// Segments are chained in the order the dictionary enumerates its values: each starts at
        /// the previous end. With lengths 2 and 3 the segments start at 0 and 2, and startValue
        /// ends at 5.
        /// </summary>
        private void EvaluateGraphicSegments(bool useBlockRepresentation) {
            IDSSegmentSignalDescription cont = (IDSSegmentSignalDescription)this.dataSignal;
            double startValue = 0;
            double endValue;
            foreach (var item in this.segmentDict.Values) {
                item.Evaluate(startValue, out endValue, useBlockRepresentation);
                startValue = endValue;
            }
            // In block representation no repetitions are computed, so maxXValue covers a single
            // pass.
            if (cont.LoopCount > 1 && !useBlockRepresentation) {
                List<double> loopXValues = new List<double>();
                List<double> loopYValues = new List<double>();
                // Each further pass evaluates every data segment again from the running
                // startValue. With a pass length of 5 and LoopCount 3, passes two and three span 5
                // to 15 and maxXValue becomes 15.
                for (uint i = 1; i < cont.LoopCount; ++i) {
                    foreach (var item in cont) {
                        double itemEndValue;
                        double[] xvalues;
                        double[] yvalues;
                        double length;
                        bool isFixedLength;
                        bool isBlock;
                        bool evalSuccess = ViewHelper.EvaluateSegment(item, out xvalues, out yvalues, out length, out isFixedLength, out isBlock);
                        // Segments without a fixed length advance by ViewHelper.EvalFailLenght,
                        // even when their evaluation succeeded.
                        itemEndValue = isFixedLength ? length : ViewHelper.EvalFailLenght;

                        if (evalSuccess) {
                            ViewHelper.ShiftXPosition(ref xvalues, startValue);
                            loopXValues.AddRange(xvalues);
                            loopYValues.AddRange(yvalues);
                            startValue += itemEndValue;
                        } else {
                            // A failed evaluation adds two NaN points, leaving a gap of
                            // EvalFailLenght in the loop line rather than a drawn value.
                            loopXValues.Add(startValue);
                            loopYValues.Add(Double.NaN);
                            startValue += itemEndValue;
                            loopXValues.Add(startValue);
                            loopYValues.Add(Double.NaN);
                        }

                    }
                }
                this.loopLine.SetValues(loopXValues.ToArray(), loopYValues.ToArray());
                // The loop background spans from the first to the last x of the repetitions and
                // needs at least two points to have a length.
                if (loopXValues.Count >= 2) {
                    double loopStartX = loopXValues[0];
                    double loopLength = loopXValues[loopXValues.Count - 1] - loopStartX;
                    if (this.loopBackground == null) {
                        this.loopBackground = new LoopBackgoundSignal(loopStartX, loopLength);

                    } else {
                        this.loopBackground.SetValues(loopStartX, loopLength);
                    }
                }
            }
            this.maxXValue = startValue;
        }

        private void ShowGraphicSegments() {
            // The loop line and its background are added only when the parent control is not in
            // block representation.
            foreach (var item in this.segmentDict.Values) {
                item.Show(this.parentControl);
            }

            if (this.loopLine != null && !parentControl.BlockRepresentation) {
                this.CurveList.Add(this.loopLine);
                this.GraphObjList.Add(this.loopBackground);
            }
        }

        public override void Draw(Graphics g) {
            // Overlays are painted after the base pane so that they appear on top of the curves.
            base.Draw(g);
            PaintSegments(g);
        }

        /// <summary>
        /// GraphObjList.Clear also removes the title buttons and the loop icon; the buttons come
        /// back only through SetViewStateIcons.
        /// </summary>
        public void ClearSignal() {
            this.segmentDict.Clear();
            this.GraphObjList.Clear();
            this.CurveList.Clear();
            this.maxXValue = 0;
            this.insertionPoint = null;
            this.loopLine = null;
            this.loopBackground = null;
        }

        public void UpdateSignal(bool useBlockrepresenation) {
            // Segment signals reuse the graphic segments already in segmentDict; segments added to
            // the data since DrawSignal get no graphic here. Operation signals replace their curve
            // by computing it again.
            if (!this.isOperationSignal) {
                DrawFirstInsertionPoint();
                this.EvaluateGraphicSegments(useBlockrepresenation);
                this.UpdateGraphicSegmentObjects();
            } else {
                this.CurveList.Clear();
                DrawOperationSignal();
            }
        }

        /// <summary>
        /// Estimates the number of plotted points as the sum of segment length divided by
        /// resolution, plus 2 for each segment of zero, negative or NaN length, multiplied by
        /// LoopCount. Example: resolution 0.01, segments of length 1.0 and 0, LoopCount 2 gives
        /// (100 + 2) * 2 = 204. Operation signals return 0.
        /// </summary>
        public double CalculateSignalDataPoints() {
            double datapoints = 0;
            double resolution = this.parentControl.ParentSignalSet.PlotResolution;
            if (resolution <= 0) {
                resolution = ViewHelper.DefaultResolution;
            }
            if (this.dataSignal is IDSSegmentSignalDescription) {
                IDSSegmentSignalDescription segSigDes = (IDSSegmentSignalDescription)this.dataSignal;
                foreach (ISignalSegment item in segSigDes) {
                    double segmentLength = ViewController.Instance.StimulusAccess.GetSegmentLength(item);
                    if (!(segmentLength > 0)) {
                        datapoints += 2;
                    } else {
                        datapoints += (segmentLength / resolution);
                    }
                }
                datapoints *= segSigDes.LoopCount;
            }
            return datapoints;

        }

        public void UpdateGraphicSegmentObjects() {

            foreach (var item in this.segmentDict.Values) {
                item.UpdateGraphicObjects();
            }
        }

        public bool IsChildSegment(ISignalSegment item) {
            return this.segmentDict.ContainsKey(item);
        }

        public void SetAutoYScale(bool automaticScaling) {
            this.YAxis.Scale.MinAuto = automaticScaling;
            this.YAxis.Scale.MaxAuto = automaticScaling;
        }

        /// <summary>
        /// Returns null when the data segment has no graphic in this pane.
        /// </summary>
        public GraphicSegment GetAssociatedSegment(ISignalSegment dataSegment) {
            GraphicSegment graphicSegment;
            this.segmentDict.TryGetValue(dataSegment, out graphicSegment);
            return graphicSegment;
        }

        /// <summary>
        /// A direct match wins; otherwise, when searchChilds is set, the first graphic segment that
        /// reports a matching child is returned, or null.
        /// </summary>
        public ISegmentSelectable GetAssociatedSegment(ISignalSegment dataSegment, bool searchChilds) {
            ISegmentSelectable retVal = null;
            GraphicSegment graphicSegment;
            bool foundItem = this.segmentDict.TryGetValue(dataSegment, out graphicSegment);
            if (foundItem) {
                retVal = graphicSegment;
            } else if (searchChilds) {
                foreach (var item in this.segmentDict.Values) {
                    retVal = item.GetAssociatedChildSegment(dataSegment);
                    if (retVal != null) {
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// MinSpace is set to 0 while measuring, so the result is the width the y axis really
        /// needs; the chart rectangle is also recalculated at that setting before MinSpace is
        /// restored.
        /// </summary>
        public float GetYAxisSpace(Graphics g) {
            float yAxisMinSpace = this.YAxis.MinSpace;
            this.YAxis.MinSpace = 0;
            float ypos;
            float yAxisWidth = this.YAxis.CalcSpace(g, this, this.CalcScaleFactor(), out ypos);
            this.CalcChartRect(g, this.CalcScaleFactor());
            this.YAxis.MinSpace = yAxisMinSpace;
            return yAxisWidth;
        }

        public string GetMappingTooltip() {
            string mappingUnit;
            string mappingVar;
            bool mapped = ViewHelper.GetMappingInfos(this.parentControl.ParentSetControl.SignalGenerator as IDSSignalGenerator, this.dataSignal as IDSSignalDescription, out mappingVar, out mappingUnit);
            if (mapped) {
                // Gives the variable name and, on a second line, the unit.
                return "Variable: " + mappingVar + "\n" + mappingUnit;
            } else {
                return "Signal not mapped";
            }
        }

        /// <summary>
        /// Distance is measured to the diagonal of each insertion point's screen rectangle, from
        /// top-left to bottom-right. Other objects keep double.MaxValue, and the strict comparison
        /// keeps them from ever winning, so the result is null when the pane holds no insertion
        /// point.
        /// </summary>
        public SegmentInsertionPoint FindClosestInsertionPoint(Point realPos) {
            SegmentInsertionPoint foundPoint = null;
            double calculatedDistance = 0;
            double minDistance = double.MaxValue;
            foreach (var item in this.GraphObjList) {
                calculatedDistance = double.MaxValue;

                SegmentInsertionPoint itm = item as SegmentInsertionPoint;
                if (itm != null) {
                    RectangleF bounds = itm.Location.TransformRect(this);
                    PointF closestPoint;
                    PointF endPoint = new PointF(bounds.Left + bounds.Width, bounds.Top + bounds.Height);
                    calculatedDistance = ViewHelper.ClosestPointToLine(realPos, bounds.Location, endPoint, out closestPoint);
                }
                if (minDistance > calculatedDistance) {
                    minDistance = calculatedDistance;
                    foundPoint = itm;
                }

            }
            return foundPoint;
        }

        public RectangleF GetBoundsRectangle(HighlightArea area) {
            RectangleF overallRect = base.Rect;
            RectangleF chartRect = base.Chart.Rect;
            RectangleF retVal = RectangleF.Empty;
            switch (area) {
                case HighlightArea.Left:
                    // Left is the whole band left of the chart; MiddleRigth and MiddleLeft are
                    // 10-pixel strips beside the chart; Above is a 4-pixel band centred on the top
                    // edge; All is the pane shrunk by 2 pixels on each side.
                    retVal = new RectangleF(overallRect.X, overallRect.Y, chartRect.Left - overallRect.Left, overallRect.Height);
                    break;
                case HighlightArea.MiddleRigth:
                    retVal = new RectangleF(chartRect.Right, chartRect.Y, 10, chartRect.Height);
                    break;
                case HighlightArea.MiddleLeft:
                    retVal = new RectangleF(chartRect.Left - 10, chartRect.Y, 10, chartRect.Height);
                    break;
                case HighlightArea.Above:
                    retVal = new RectangleF(overallRect.Left, overallRect.Top - 2, overallRect.Width, 4);
                    break;
                case HighlightArea.All:
                    overallRect.Inflate(-2, -2);
                    retVal = overallRect;
                    break;
                default:
                    retVal = RectangleF.Empty;
                    break;
            }
            return retVal;
        }

        internal void UpdateShowDataPoints() {
            Scale scaleX = this.XAxis.Scale;
            double viewMinX = scaleX.Min;
            double viewMaxX = scaleX.Max;
            bool showPoints = false;
            // Two modes: with the sample-rate calculation the visible x span alone decides;
            // otherwise each visible signal-value segment counts its samples in view.
            if (ViewHelper.UseSampleRatePointsCalc) {
                // Example: MaxDataPointsInView 1000 and DefaultResolution 0.001 show points only
                // while the visible span is below 1.
                showPoints = (ViewHelper.MaxDataPointsInView * ViewHelper.DefaultResolution) > (viewMaxX - viewMinX);
            }
            foreach (var item in this.segmentDict.Values) {
                if (item.DataSegment is ISignalValueSegment) {
                    if (!ViewHelper.UseSampleRatePointsCalc) {
                        // In the per-segment mode a segment outside the view keeps the showPoints
                        // value left by the segment before it, starting from false.
                        if (!item.IsOuterView(viewMinX, viewMaxX)) {
                            double[] values = item.XValues;
                            // BinarySearch yields the complement of the next sample's index for X
                            // values between samples, so that index is taken.
                            int valFirst = Array.BinarySearch(values, viewMinX);
                            int valLast = Array.BinarySearch(values, viewMaxX);
                            if (valFirst < 0) valFirst = ~valFirst;
                            if (valLast < 0) valLast = ~valLast;
                            // Example: samples at 0, 1, 2, 3 with a view from 0.5 to 2.5 give
                            // indices 1 and 3, so 2 samples are counted.
                            int count = Math.Abs(valFirst - valLast);
                            showPoints = count < ViewHelper.MaxDataPointsInView;
                        }
                    }
                    item.ShowDataPoints = showPoints;
                }

            }
        }

        /// <summary>
        /// Whether data points are shown depends on the visible x range, so it is recomputed
        /// whenever the scale limits change.
        /// </summary>
        internal void OnScaleMinMaxChanged () {

            this.UpdateShowDataPoints();
        }

        /// <summary>
        /// Outside block representation, the first segment found whose length is not correct gets a
        /// translucent orange-red band below the chart, from its start to the right edge and as
        /// tall as the x axis; only one band is drawn.
        /// </summary>
        internal void PaintSegments(Graphics graphics) {
            RectangleF shortSegmentRect = RectangleF.Empty;
            RectangleF chartRect = this.Chart.Rect;
            if (!parentControl.BlockRepresentation) {
                foreach (GraphicSegment item in segmentDict.Values) {
                    if (!item.correctLenght) {
                        PointF lastxposition = Location.Transform(this, item.FirstXValue, 0, CoordType.XScaleYChartFraction);
                        float xspace;
                        this.XAxis.CalcSpace(graphics, this, this.CalcScaleFactor(), out xspace);
                        shortSegmentRect = new RectangleF(Math.Max(lastxposition.X, chartRect.Left), chartRect.Bottom, chartRect.Right - lastxposition.X, xspace);
                        break;
                    }
                }
                if (shortSegmentRect != RectangleF.Empty) {
                    using (Brush shortSegmentBrush = new SolidBrush(Color.FromArgb(100, Color.OrangeRed)))
                        graphics.FillRectangle(shortSegmentBrush, shortSegmentRect);
                }
            }
            /********************** loop drawing ****************************/
            if (this.ShowLoop()) {
                // When the signal loops, a diamond is drawn at x 15 near the top left. The lines
                // run down from its bottom point, right by two half-widths, up to the height of
                // its right point and back left to that point, ending in a 4-pixel arrowhead.
                var diamondHeigh = LoopDiamond.HdiamondHeigh * 2 + 5;                
                var startX = 15f;
                var defaultDiamond = new LoopDiamond(startX, diamondHeigh);
                defaultDiamond.Draw(graphics);
                graphics.DrawLine(LoopDiamond.loopLinePen, startX, defaultDiamond.Bottom.Y, startX, defaultDiamond.Bottom.Y + LoopDiamond.HdiamondHeigh);
                graphics.DrawLine(LoopDiamond.loopLinePen, startX, defaultDiamond.Bottom.Y + LoopDiamond.HdiamondHeigh, startX + 2 * LoopDiamond.HDiamondWidht, defaultDiamond.Bottom.Y + LoopDiamond.HdiamondHeigh);
                graphics.DrawLine(LoopDiamond.loopLinePen, startX + 2 * LoopDiamond.HDiamondWidht, defaultDiamond.Bottom.Y + LoopDiamond.HdiamondHeigh, startX + 2 * LoopDiamond.HDiamondWidht, defaultDiamond.Right.Y);
                float endx = defaultDiamond.Right.X;
                graphics.DrawLine(LoopDiamond.loopLinePen, startX + 2 * LoopDiamond.HDiamondWidht, defaultDiamond.Right.Y, endx, defaultDiamond.Right.Y);
                graphics.DrawLine(LoopDiamond.loopLinePen, endx, defaultDiamond.Right.Y, endx + 4, defaultDiamond.Right.Y - 4);
                graphics.DrawLine(LoopDiamond.loopLinePen, endx, defaultDiamond.Right.Y, endx + 4, defaultDiamond.Right.Y + 4);
            }


            // Each graphic segment then paints its own objects over everything drawn above.
            foreach (var item in this.segmentDict.Values) {
                item.PaintObjects(graphics, this, this.CalcScaleFactor());
            }
        }

        /// <summary>
        /// Returns -1 when the signal is not a segment signal; otherwise the result comes from the
        /// data signal's IndexOf.
        /// </summary>
        internal int GetSegmentPositionInSignal(GraphicSegment graphicSegment) {
            int retVal = -1;
            if (this.dataSignal is IDSSegmentSignalDescription) {
                retVal = ((IDSSegmentSignalDescription)this.dataSignal).IndexOf(graphicSegment.DataSegment);
            }
            return retVal;
        }


        #endregion

        #region Helper methods
        /// <summary>
        /// A loop is shown only for a segment signal with LoopCount above 1.
        /// </summary>
        private Boolean ShowLoop() {
            if (this.dataSignal is IDSSegmentSignalDescription && ((IDSSegmentSignalDescription)this.dataSignal).LoopCount > 1) {
                return true;
            }
            return false;
        }

        internal void UpdateLoopDisplay () {
            // Adds or removes the loop icon according to ShowLoop.
            if (this.ShowLoop()) {
                this.GraphObjList.Add(this.loopIcon);
            } else {
                this.GraphObjList.Remove(this.loopIcon);
            }
        }
        #endregion

    }
}
