#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ZedGraph;
using HILAPI.torneTec.Extensions;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;


using torneTec.SignalEditor.Messages;
#endregion

namespace torneTec.SignalEditor.ViewLibrary
{
	/// <summary>
	/// The control that shows an entire torneTec signal.
	/// </summary>
	public class SignalDescriptionControl : UserControl, IInteractive, ISignalSelectable, ISelectable
	{
	    /// <summary>
	    /// The smallest Zoom range that is allowed to be set zooming in a signal.
		/// </summary>
		private const double ZoomResolution = 1E-300; 
		private MasterPane _masterPane;

		/// <summary>
		///  Gets or sets maste pane.
		/// </summary>
		public MasterPane MasterPane
		{
			get
			{
				lock (this)
				{
					return _masterPane;
				}
			}
			set
			{
				lock (this)
				{
					_masterPane = value;
				}
			}
		}

		private ISignalDescription dataSignal;

		/// <summary>
		/// Gets or sets data signal.
		/// </summary>
		public ISignalDescription DataSignal
		{
			get { return dataSignal; }
			set { dataSignal = value; }
		}

		private ViewStates actViewState;
	    private IDSSignalDescriptionSet parentSignalSet;
        private SignalDescriptionSetControl parentSetControl;

		/// <summary>
		/// Gets or sets act view state.
		/// </summary>
		public ViewStates ActViewState
		{
			get { return actViewState; }
			set { actViewState = value; }
		}

		/// <summary>
		/// Gets or sets parent signal set.
		/// </summary>
		public IDSSignalDescriptionSet ParentSignalSet
		{
			get { return parentSignalSet; }
			set { parentSignalSet = value; }
		}

		/// <summary>
		/// Gets or sets parent set control.
		/// </summary>
		public SignalDescriptionSetControl ParentSetControl
		{
			get { return parentSetControl; }
			set { parentSetControl = value; }
		}

	    private ScrollRange _yScrollRange;
		private ScrollRange _xScrollRange;

		private IInteractiveSegment interactiveObject;
		private System.Drawing.Point dragStartPoint;
		private System.Drawing.Point dragEndPoint;
		private bool isAreaZoom;
		private int paintCoutner;

		/// <summary>
		/// Gets the max value of the x axes.
		/// </summary>
		public double MaxXValue
		{
			get
			{
				return SignalPane.MaxXValue;
			}
		}

		/// <summary>
		/// Gets or sets block representation.
		/// </summary>
		public bool BlockRepresentation
		{
			get
			{
				// False unless the signal is a segment signal that has block representation turned
				// on.
				return (dataSignal != null && dataSignal is IDSSegmentSignalDescription && ((IDSSegmentSignalDescription)dataSignal).BlockRepresentation);
			}
			set
			{
				if (dataSignal != null && dataSignal is IDSSegmentSignalDescription)
					((IDSSegmentSignalDescription)dataSignal).BlockRepresentation = value;
				if (SignalPane != null)
					OnUpdateBlockrepresentation();
			}
		}

		/// <summary>
		/// Gets or sets show segment parameters.
		/// </summary>
		public bool ShowSegmentParameters
		{
			get 
			{
				return (dataSignal != null && dataSignal is IDSSegmentSignalDescription && ((IDSSegmentSignalDescription)dataSignal).ShowParameters);
			}
			set 
			{
				if (dataSignal != null && dataSignal is IDSSegmentSignalDescription)
					((IDSSegmentSignalDescription)dataSignal).ShowParameters = value;
				if (SignalPane != null)
				{
					SignalPane.UpdateGraphicSegmentObjects();
					Invalidate();
				}

			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether synchronized x axis.
		/// </summary>
		public bool IsSynchronizedXAxis
		{
			get 
			{
				// Defaults to true when there is no signal description or it carries no sync
				// setting.
				return (dataSignal == null || !(dataSignal is IDSSignalDescription) || ((IDSSignalDescription)dataSignal).SynchronizedXAxsis);
			}
			set 
			{
				if (dataSignal != null && dataSignal is IDSSignalDescription)
					((IDSSignalDescription)dataSignal).SynchronizedXAxsis = value;
				if (SignalPane != null)
					OnUpdateSynchronizedXAxis();
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether show grid.
		/// </summary>
		public bool ShowGrid
		{
			get 
			{
				return (dataSignal != null && dataSignal is IDSSignalDescription && ((IDSSignalDescription)dataSignal).ShowGrid);
			}
			set 
			{
				if (dataSignal != null && dataSignal is IDSSignalDescription)
					((IDSSignalDescription)dataSignal).ShowGrid = value;
				if (SignalPane != null)
					UpdateShowGrid();
			}
		}

	    private double _zoomStepFraction = 0.1;
		
		/// <summary>
		/// Gets or sets the signal pane.
		/// </summary>
		public SignalPane SignalPane
		{
			get
			{
				lock (this)
				{
					// The signal pane is the first pane of the master pane, or null when there is
					// none.
					return (_masterPane != null && _masterPane.PaneList.Count > 0) ? _masterPane[0] as SignalPane : null;
				}
			}
			set
			{
				lock (this)
				{
					if (_masterPane != null)
					{
						// Replaces all panes, so the master pane holds only this pane. Does
						// nothing while the master pane is null.
						_masterPane.PaneList.Clear();
						_masterPane.Add(value);
					} 
				}
			}
		}

		/// <summary>
		/// .ctor
		/// </summary>
		public SignalDescriptionControl() { InitializeComponent();
            DoubleBuffered = true;
		    SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// Top, not Fill: Mono's table leaves Fill-docked rows out of its scroll area.
			Dock = DockStyle.Top;
			// Leaves 20 pixels of width for the vertical scroll bar.
			var rect = new Rectangle(0, 0, Size.Width - 20, Size.Height);
			_masterPane = new MasterPane("", rect);
			_masterPane.Margin.All = 0;
			_masterPane.Title.IsVisible = false;

			vScrollBar1.Minimum = 0;
			vScrollBar1.Maximum = 100;
			vScrollBar1.Value = 0;

			_yScrollRange = new ScrollRange(true);

			AllowDrop = true;

			MouseDown += GraphicSignalDescription_MouseDown;
			MouseUp += GraphicSignalDescription_MouseUp;
			MouseMove += GraphicSignalDescription_MouseMove;
			MouseWheel += GraphicSignalDescription_MouseWheel;
            KeyDown += SignalDescriptionControl_Key;

			// Register drag and drop handler
			DragOver += GraphicSignalDescription_DragOver;
			DragDrop += SignalDescriptionControl_DragDrop;
			DragEnter += SignalDescriptionControl_DragEnter;
			DragLeave += SignalDescriptionControl_DragLeave;
		}

        #region Key handling

        /// <summary>
        /// Called from the view library if a key is pressed.
        /// </summary>
        /// <param name="sender">is not used.</param>
        /// <param name="e">Contains the key data.</param>
        void SignalDescriptionControl_Key(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    if (ViewController.Instance.Adapter.CheckFeature.CheckFeatureReadOnlyHandling())
                        return;
                    CurrentContext.Instance.DoCommand(CommandIDs.Delete);
                    CurrentContext.Instance.Clear();
                    break;
                case Keys.F5:
                    CurrentContext.Instance.DoCommand(CommandIDs.RefreshView);
                    break;
                case Keys.B:
                    if (e.Control)
                        CurrentContext.Instance.DoCommand(CommandIDs.SelectInVarBrowser);
                    break;
                case Keys.A:
                    if (e.Control)
                        SelectAllSignalsOrSegments();
                    break;
            }
        }

        /// <summary>
        /// Called to select all signals or segments if STRG + A is pressed.
        /// </summary>
        void SelectAllSignalsOrSegments()
        {
            // The selection flags are set only while the synthetic clicks below run, and are
            // cleared again at the end.
            paintCoutner = 0;
            ViewController.Instance.IsSignalSelecting = false;
            ViewController.Instance.IsSegmentSelecting = false;
            ViewController.Instance.IsDragging = false;
            interactiveObject = null;
            if (ViewController.Instance.MouseIsSelecting)
            {
                if (ViewHelper.MultiSelectionEnabled)
                {
                    ViewController.Instance.IsMultiSelection = true;
                }

                SignalSelection selection = CurrentContext.Instance.GetSelectionObject();
                if (selection != null)
                {
                    if (selection.IsSegmentSelection(false))
                    {
                        ViewController.Instance.IsSegmentSelecting = true;
                        foreach (GraphicSegment graphicSegment in selection.SelectionControl.SignalPane.SegmentDict.Values)
                        {
                            // A synthetic left click selects each segment, as the user would.
                            if (graphicSegment != null) graphicSegment.OnClick(new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1));
                        }
                    }
                    else if (selection.IsSignalSelection(false))
                    {
                        ViewController.Instance.IsSignalSelecting = true;
                        foreach (SignalDescriptionControl item in selection.SelectionControl.ParentSetControl.SignalDict.Values)
                        {
                            if (item is IInteractiveSignal)
                                ((IInteractiveSignal)item).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1));
                            if (ViewController.Instance.IsMultiSelection && !item.isSelected)
                            {
                                CurrentContext.Instance.AddElement(item);
                            }
                            else if (ViewController.Instance.IsRangeSelection)
                            {
                                ViewHelper.SelectRange(item);
                            }
                            else if (!item.isSelected)
                            {
                                CurrentContext.Instance.Clear();
                                CurrentContext.Instance.AddElement(item);
                            }
                        }
                    }
                }
            }
            ViewController.Instance.IsSignalSelecting = false;
            ViewController.Instance.IsSegmentSelecting = false;
            ViewController.Instance.IsDragging = false;
            interactiveObject = null;
        }

        #endregion

        #region ShowSignalParameters
        void OnUpdateSynchronizedXAxis()
		{
			SetSynchronizedXAxis(true);
            parentSetControl.UpdateFirstSyncControl();
            SignalDescriptionControl_ReSize(this, null);
		}

		/// <summary>
		///  Set IsSynchronizedXAxis to no
		///  Add scrollBar1 to this control
		/// </summary>
		/// <param name="apply"></param>
		public void SetSynchronizedXAxis(bool apply)
		{
			// An unsynchronized signal gets its own horizontal scroll bar. A synchronized one
			// drops the bar, and when apply is true its X scale is pushed to the other panes.
			if (!IsSynchronizedXAxis)
			{
				hScrollBar1 = new CustomScrollbar();
				hScrollBar1.Dock = DockStyle.Bottom;
				hScrollBar1.Location = new Point(0, 0);
				hScrollBar1.Name = "hScrollBar1";
				hScrollBar1.Size = new Size(159, 18);
				hScrollBar1.TabIndex = 0;
				hScrollBar1.RangeChanged += hScrollBar1_RangeChanged;
				hScrollBar1.Scroll += hScrollBar1_Scroll;
				Controls.Add(hScrollBar1);
			}

			else
			{
				if (hScrollBar1!=null)
				{
					Controls.Remove(hScrollBar1);
					hScrollBar1 = null;
				}

				if (apply)
				{
				    parentSetControl.ApplyToAllPanes(SignalPane, false);
				}
			}
		}

		// Zoom is from left to right
		private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			int newValue = e.NewValue;

			UpdateScaleScroll(newValue);

			AxisChange();

			Refresh();
		}

		// Size of the scrollbar has changed -> new zoom factor -> new view period
		private void hScrollBar1_RangeChanged(object sender, EventArgs e)
		{
			// Zoom factor is the scroll bar length over the thumb size. For example, Maximum 1000
			// and Pagevalue 250 give factor 4, so an X range of 20 shows a view period of 5.
			double zoomFactor = (double)hScrollBar1.Maximum / (double)hScrollBar1.Pagevalue;
			double newViewPeriod = _xScrollRange.Max / zoomFactor;
			UpdateViewPeriod(newViewPeriod);

			UpdateScaleScroll(hScrollBar1.Value);
			Refresh();
		}

		/// <summary>
		/// Gets the help id.
		/// </summary>
		public Int64 HelpID
		{
			get
			{
				// Operation signals use a different help id from segment signals.
				if (SignalPane.IsOperationSignal)
					return (Int64)HelpIDs.SigOperation;
				return (Int64)HelpIDs.SigSegment;
			}
		}

		private void UpdateScaleScroll(int newValue)
		{
			ViewHelper.HandleScroll(SignalPane.XAxis,
									newValue,
									_xScrollRange.Min,
									_xScrollRange.Max,
									hScrollBar1.LargeChange,
									SignalPane.XAxis.Scale.IsReverse);
		}

		/// <summary>
		/// Changes the width of viewing period.
		/// </summary>
		/// <param name="newViewPeriod">New width of viewing period.</param>
		public void UpdateViewPeriod(double newViewPeriod)
		{
			// The view period always starts at 0; only its width changes.
			SignalPane.XAxis.Scale.Min = 0;
			SignalPane.XAxis.Scale.Max = newViewPeriod;
			SignalPane.AxisChange();
            SignalPane.OnScaleMinMaxChanged();
		}

		private void OnUpdateBlockrepresentation()
		{
			// Show blocks, hide ticks and labels
			bool showBlockRepr = BlockRepresentation;
			SignalPane.XAxis.Scale.IsVisible = !showBlockRepr;
			SignalPane.YAxis.Scale.IsVisible = !showBlockRepr;
			SignalPane.XAxis.MajorTic.IsAllTics = !showBlockRepr;
			SignalPane.XAxis.MinorTic.IsAllTics = !showBlockRepr;
			SignalPane.YAxis.MajorTic.IsAllTics = !showBlockRepr;
			SignalPane.YAxis.MinorTic.IsAllTics = !showBlockRepr;

			// Update ViewPeriod from DataSignal
			UpdateSignal(/* createNew */ true);

			// For the block representation the default view period is used
			if (showBlockRepr)
				UpdateViewPeriod(ViewHelper.DefaultViewPeriod);

			UpdateSignalDescriptionDisplay();
            parentSetControl.UpdateFirstSyncControl();

			Invalidate();
		}
		
		private void UpdateShowGrid()
		{
			SignalPane.XAxis.MajorGrid.IsVisible = ShowGrid;
			SignalPane.YAxis.MajorGrid.IsVisible = ShowGrid;
			Invalidate();
		}
		#endregion


		#region DragDrop

		internal void ExecuteTitleCommand(ViewStates command)
		{
			switch (command)
			{
				case ViewStates.Restore:
					{
						ParentSetControl.Restore(this);
						actViewState = ViewStates.Restore;
					}
					break;
				case ViewStates.Maximize:
					{
						ParentSetControl.Maximize(this);
						actViewState = ViewStates.Maximize;
					}
					break;
			}
			SignalPane.SetViewStateIcons();
		}

		/// <summary>
		/// Gets bounds rectangle.
		/// </summary>
		/// <param name="area">The area the rectangle is calculated for.</param>
		/// <returns></returns>
		public RectangleF GetBoundsRectangle(HighlightArea area)
		{
			return SignalPane.GetBoundsRectangle(area);
		}

		private void SignalDescriptionControl_DragLeave(object sender, EventArgs e)
		{
			ViewController.Instance.SetHighlightObject(null, HighlightArea.None);
			ViewController.Instance.IsSegmentSelecting = false;
			ViewController.Instance.IsSignalSelecting = false;
			Refresh();
		}

		private void SignalDescriptionControl_DragEnter(object sender, DragEventArgs e)
		{
			// The effect stays None unless a droppable target is found later. In read-only mode
			// the drop is refused here.
			e.Effect = DragDropEffects.None;
			ViewController.Instance.IsSegmentSelecting = false;
			ViewController.Instance.IsSignalSelecting = false;

			//patch #302815
			if (ViewController.Instance.Adapter.CheckFeature.CheckFeatureReadOnlyHandling())
				return;

			if (!ViewController.Instance.IsDragging)
			{
				ViewHelper.FillDragData(e, null, null);
				ViewController.Instance.IsDragging = true;
			}
		}
        

		// Show the insertion point if the object is moved over this control
		private void GraphicSignalDescription_DragOver(object sender, DragEventArgs e)
		{
			// Highlight, insertion points and target are reset on every DragOver, so nothing stale
			// stays visible when the pointer moves off an object.
			ViewController.Instance.SetHighlightObject(null, HighlightArea.None);

			// Insertion point can be shown only from inside of control
			ViewController.Instance.SetHighlightInsertionPoint(null);
			ViewController.Instance.SetSignalInsertionPoint(-1);
			interactiveObject = null;
			e.Effect = DragDropEffects.None;

			bool found = false;
			bool isSignalAxis = false;
			bool isChartRect = false;
			bool addCopySegment = false;
			int index;
			HighlightArea hlArea = HighlightArea.None;
			System.Drawing.Point mouseClientPt = new System.Drawing.Point(e.X, e.Y);

            parentSetControl.CheckAutoScroll(mouseClientPt);
			// e.X and e.Y are in screen coordinates. Auto-scroll gets the screen point, and the
			// hit tests below need client coordinates.
			mouseClientPt = this.PointToClient(mouseClientPt);

			if ((e.KeyState & ViewHelper.CtrlKey) == ViewHelper.CtrlKey) //CTRL key pressed
			{
				addCopySegment = true;
			}
			
			if (!ViewController.Instance.ViewDragData.IsSignal)
			{
				// Check if insert position is over an interactive object
				GraphPane pane = MasterPane.FindChartRect(mouseClientPt);
				if( pane != null)
				{
					isChartRect = true;
				}
				else
				{
					isSignalAxis = true;
					hlArea = GetHighlightArea( mouseClientPt);
				}
				
				if ( isChartRect)
				{
					// Segment drag over
					using (Graphics graphicsObj = this.CreateGraphics())
					{
                        found = pane.GraphObjList.FindPoint(mouseClientPt, pane, graphicsObj, pane.CalcScaleFactor(), out index);
					}
					
					if ( found)
					{
                        object objFound = pane.GraphObjList[index];
						if (objFound is IInteractiveSegment)
						{
							interactiveObject = (IInteractiveSegment)objFound;
							if (interactiveObject.IsDropArea)
							{
								if (ViewHelper.IsDropable( ViewController.Instance.ViewDragData, interactiveObject))
								{
									e.Effect = addCopySegment ? DragDropEffects.Copy : DragDropEffects.Move;
									if (interactiveObject.IsHighlightable)
									{
										// highlight the graphic segment
										hlArea = interactiveObject.GetHighlightArea( mouseClientPt);
										ViewController.Instance.SetHighlightObject(interactiveObject, hlArea);
									}
								}
							}
							else
							{
								interactiveObject = null;
							}
						}
					}
				}

				// No DataSegment found => it is possible to add a Segment to this Signal
				if (interactiveObject == null || isSignalAxis)
				{
					if (IsDropable(ViewController.Instance.ViewDragData))
					{
						SetDragEffect( ViewController.Instance.ViewDragData.DragDataType, e, addCopySegment, hlArea);
                        // Set Insertion Point
                        if (IsInsertionPointAllowed(ViewController.Instance.ViewDragData.DragDataType))
						{
							SegmentInsertionPoint actInsertionPoint = null;
							if (isChartRect)
							{
								actInsertionPoint = SignalPane.FindClosestInsertionPoint(mouseClientPt);
								// A loop segment cannot be inserted at an insertion point inside a
								// loop, so that point is discarded.
								if (actInsertionPoint.ParentType == SegmentInsertionPoint.ParentTypes.LoopSegment && ViewController.Instance.ViewDragData.IsLoopSegment)
									actInsertionPoint = null;
							}
							else if (hlArea == HighlightArea.MiddleLeft)
							{
								// Dropping near the left edge of the signal axis inserts at
								// position 0, at the top.
								actInsertionPoint = new SegmentInsertionPoint(null, 0, /* InsertPosition */0, /* bool top */ true);
							}

							ViewController.Instance.SetHighlightInsertionPoint(actInsertionPoint);
						}
					}
				}
			    Refresh();
			    return;
			}

			// new behavior: signals can only dropped on signal axis ( not the space between segments in graphic view)
			SetDragEffect(ViewController.Instance.ViewDragData.DragDataType, e, addCopySegment, hlArea);
		    hlArea = GetHighlightArea(mouseClientPt);
            // The signal drops before this signal, or after it when the pointer is in the lower
            // half.
            int insertionPosition = ParentSignalSet.IndexOf(DataSignal);
            if (hlArea == HighlightArea.Below) insertionPosition++;
            ViewController.Instance.SetSignalInsertionPoint(insertionPosition);
            parentSetControl.Refresh();
		}

		/// <summary>
		/// Gets highlight area using mouse point.
		/// </summary>
		/// <param name="mousePt">The mouse point to get the highlight area for.</param>
		/// <returns>Highlight area.</returns>
		public HighlightArea GetHighlightArea(System.Drawing.Point mousePt)
		{
			HighlightArea hlArea;
			bool isSignalAxis = ViewController.Instance.ViewDragData.IsSignal;
			
			if ( !isSignalAxis)
			{
				// Chooses whichever side edge the pointer is closer to.
				if (mousePt.X - this.Bounds.Left < this.Bounds.Right - mousePt.X)
				{
					hlArea = HighlightArea.MiddleLeft;
				}
				else
				{
					hlArea = HighlightArea.MiddleRigth;
				}
			}
			else
			{
				// For signal drags, the top half of the control means above and the bottom half
				// means below.
				if (mousePt.Y < this.Height/2)
				{
					hlArea = HighlightArea.Above;
				}
				else
				{
					hlArea = HighlightArea.Below;
				}
			}
			return hlArea;
		}

		private bool IsInsertionPointAllowed(DragData.DragDataTypes dataType)
		{
		    bool isInsertionPointAllowed = false;
		    switch (dataType)
			{
				case DragData.DragDataTypes.NewSegment:
			        isInsertionPointAllowed = true;
			        break;
				case DragData.DragDataTypes.SegmentSelection:
                    isInsertionPointAllowed = true;
			        break;
				case DragData.DragDataTypes.SignalValue:
					isInsertionPointAllowed = true;
					break;
			}
		    return isInsertionPointAllowed;
		}

		// Set the drag effect of the object that might interact with this control.
		// In case of a highlightable area it will highlight the object.
		private void SetDragEffect(DragData.DragDataTypes dataType, DragEventArgs e, bool copyState, HighlightArea hlArea)
		{
			switch (ViewController.Instance.ViewDragData.DragDataType)
			{
				case DragData.DragDataTypes.NewSegment:
					e.Effect = DragDropEffects.Move;
					ViewController.Instance.SetHighlightObject(this, hlArea);
					break;
				case DragData.DragDataTypes.SegmentSelection:
					ViewController.Instance.SetHighlightObject(this, hlArea);
					e.Effect = copyState ? DragDropEffects.Copy : DragDropEffects.Move;
					break;
                case DragData.DragDataTypes.SignalSelection:
                    ViewController.Instance.SetHighlightObject(this, hlArea);
                    e.Effect = copyState ? DragDropEffects.Copy : DragDropEffects.Move;
                    break;
                case DragData.DragDataTypes.NewSignal:
                    e.Effect = copyState ? DragDropEffects.Copy : DragDropEffects.Move;
					break;
				case DragData.DragDataTypes.Variable:
					e.Effect = DragDropEffects.Link;
					ViewController.Instance.SetHighlightObject(this, HighlightArea.Left);
					break;
			    case DragData.DragDataTypes.SignalValue:
			        e.Effect = DragDropEffects.Move;
					ViewController.Instance.SetHighlightObject(this, hlArea);
                    break;
			}
		}

		// Drop is done
		// add a new instance of a segment (just the type is transfered to this object)
		private void SignalDescriptionControl_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				ViewController.Instance.MouseIsZooming = false;
				ViewController.Instance.SetHighlightObject(null, HighlightArea.None);
				// Only drops that went through DragEnter, which sets IsDragging, are handled.
				if (ViewController.Instance.IsDragging)
				{
					HandleDragDrop(e);
					// clear insertion points
					ViewController.Instance.SetHighlightInsertionPoint(null);
					ViewController.Instance.SetSignalInsertionPoint(-1);
					ViewController.Instance.IsDragging = false;

	                parentSetControl.StopAutoScroll();
				}
			}
			catch (Exception ex)
			{
				MessageAdapter.Instance.SendInternalError(ex.ToString());
			}
		    Refresh();
		}
		#endregion
	
		#region Implementation
		// Add a new segment as object of dataSignal.
		// Parameter scrollToNew: immediately scroll to new segment and display it.
		// Parameter selectNew: immediately select new object.
		private bool DoAddSegment(ISignalSegment newSegment, bool scrollToNew, bool selectNew) 
		{
			ICommandObject cmdObj = null;

			// fixed position is used for copy and paste
			int fixedPosition = -1;
			SegmentInsertionPoint actInsertionPoint = ViewController.Instance.ActInsertionPoint;
			bool isSegmentInsert = false;

			if (actInsertionPoint != null)
			{   
				// evaluate insertion position from insertionPoint object
				fixedPosition = actInsertionPoint.InsertPosition;

				// Because old segment becomes deleted the new segment becomes inserted at wrong position...
				// one position has to be subtracted
				if (actInsertionPoint.PreviousGraphicSegment != null && actInsertionPoint.PreviousGraphicSegment.DataSegment == newSegment)
				{
					// When a segment is dropped right after itself, removing the old copy shifts
					// the later indices down by one. The target position shifts with them.
					fixedPosition--;
				}

				if (actInsertionPoint.ParentType == SegmentInsertionPoint.ParentTypes.LoopSegment && actInsertionPoint.PreviousGraphicSegment != null)
				{
					IDSSignalSegment previous = actInsertionPoint.PreviousGraphicSegment.DataSegment;
					object loopSegment = previous is IDSLoopSegment ? previous : ViewController.Instance.StimulusAccess.GetParentContainer(previous);
					if (loopSegment is IDSLoopSegment)
					{
						if (fixedPosition != -1)
						{
							cmdObj = new AddSegmentToLoopCommand((IDSLoopSegment) loopSegment, newSegment, fixedPosition);
						}
						else
						{
							cmdObj = new AddSegmentToLoopCommand((IDSLoopSegment) loopSegment, newSegment);
						}
						isSegmentInsert = true;
					}
				}
			}

			// empty signal
			if (!isSegmentInsert)
			{
				if (fixedPosition != -1)
				{
					cmdObj = new InsertSegmentCommand((ISegmentSignalDescription)dataSignal, newSegment, fixedPosition);
				}
				else
				{
					cmdObj = new AddSegmentCommand((IDSSegmentSignalDescription)dataSignal, newSegment);
				}
			}

			if (cmdObj.Do())
			{
				CommandManager.Instance.AddUndoCommand(cmdObj);

				bool isUpdated = false;
				if (scrollToNew)
				{
					ScrollSegmentToView(newSegment);
					isUpdated = true;
				}

				// get associated graphic segment;
				GraphicSegment graphicSegment = SignalPane.GetAssociatedSegment(newSegment);
				if (graphicSegment != null)
				{
					if (selectNew)
					{
						CurrentContext.Instance.AddElement(graphicSegment);
						isUpdated = true;
					}
				}
				if (!isUpdated) Invalidate();
			}
			return false;
		}

		private bool IsDropable(DragData dragData)
		{
		    bool isDropable = false;
		    bool hasSegmentSignal = dataSignal is ISegmentSignalDescription;
			bool hasGenerator = parentSetControl.SignalGenerator != null;
			switch (dragData.DragDataType)
			{
				case DragData.DragDataTypes.NewSegment:
					if (hasSegmentSignal) isDropable = true;
					break;
				case DragData.DragDataTypes.SegmentSelection:
					if (hasSegmentSignal) isDropable = true;
					break;
				case DragData.DragDataTypes.SignalValue:
					if (hasSegmentSignal) isDropable = true;
					break;
				case DragData.DragDataTypes.Variable:
					if (hasGenerator) isDropable = true;
					break;
				case DragData.DragDataTypes.NewSignal:
					{
						if (hasGenerator) isDropable = true;
					}
					break;
			}
		    return isDropable;
		}


		// Is done, if there was a drop over this control
		private void HandleDragDrop(DragEventArgs e)
		{
		    bool addCopy = false;
			if ((e.KeyState & ViewHelper.CtrlKey) == ViewHelper.CtrlKey) //CTRL key pressed
			{
				addCopy = true;
			}

			var signalsList = new List<ISignalSegment>();
			if (ViewController.Instance.ViewDragData.DragDataType == DragData.DragDataTypes.NewSegment)
			{
				OperationTypes operationType;
				ExtendedSegmentTypes segType;
				bool isValidSegString = ViewHelper.GetSegmentTypeFromString(ViewController.Instance.ViewDragData.dragSegmentString, out segType, out operationType);

				// create new segment of Segment List				
				if (isValidSegString)
				{
					ISignalSegment newSegment = ViewHelper.CreateDefaultValueSegment(segType, operationType);
					signalsList.Add(newSegment);
				}
			}
			else if (ViewController.Instance.ViewDragData.DragDataType == DragData.DragDataTypes.SegmentSelection)
			{
				// add 1. Selection Base / 2. Move selection
				SignalSelection segmentSelection = ViewController.Instance.ViewDragData.DragDropSignalSelection;
				if (segmentSelection == null) return;

				// On a move within the same control, the selection is saved before removal so the
				// segments can be reinserted.
				bool isDropOnItselft = segmentSelection.SelectionControl == this;
				if (addCopy)
				{
					segmentSelection.CopySelection(isDropOnItselft);
				}
				else
				{
					/* If the drag goes from this view to the target view then the selection is already deleted. see: DeleteSelection()
						If the drop from the selection is over the selection control we keep the selection the same because it is the same control
						*/
					// SAVE
					if (isDropOnItselft)
					{
						segmentSelection.SaveSelectionData();
					}
					else
					{
						segmentSelection.CopySelection(isDropOnItselft);
					}
					//DELETE
					segmentSelection.RemoveSelectedObjects(isDropOnItselft);
				}
				signalsList = segmentSelection.SavedSegments;
			}
			else if (ViewController.Instance.ViewDragData.DragDataType == DragData.DragDataTypes.SignalValue && interactiveObject == null)
			{
				ISignalSegment newSegment = ViewHelper.CreateDefaultValueSegment(ExtendedSegmentTypes.SignalValue, OperationTypes.Replace);
				if (ViewHelper.AddSignalValueFromDropObject(newSegment, e.Data))
					signalsList.Add(newSegment);
			}

			// The selection is cleared before inserting, so the new segments are not mixed with
			// the old selection.
			CurrentContext.Instance.Clear();

			if (interactiveObject != null)
			{
				IDSSignalSegment target;
				int index;
				interactiveObject.GetGraphicSegment().GetDragDropTarget(e, interactiveObject, out target, out index);
				// Dropped onto a loop, the segments are added inside it. Dropped onto an
				// operation, each one is set as its operand. Each gets its own undo entry.
				if (target.SegmentType == ExtendedSegmentTypes.Loop)
				{
					IDSLoopSegment loopSegment = (IDSLoopSegment) target;
					foreach (var item in signalsList)
					{
						// At a fixed index the next segment goes after the one before, so the order is kept.
						ICommandObject addLoopCmd = new AddSegmentToLoopCommand(loopSegment, item, index < 0 ? index : index++);
						addLoopCmd.Do();
						CommandManager.Instance.AddUndoCommand(addLoopCmd);
					}
				}
				else if (target.SegmentType == ExtendedSegmentTypes.Operation)
				{
					IOperationSegment opSegment = (IOperationSegment) target;
					foreach (var item in signalsList)
					{
						ICommandObject setBaseCmd = new SetOperationSegmentCommand(opSegment, item, index);
						setBaseCmd.Do();
						CommandManager.Instance.AddUndoCommand(setBaseCmd);
					}
				}
				else if (ViewController.Instance.ViewDragData.DragDataType == DragData.DragDataTypes.SignalValue)
				{
					if (target is ISignalValueSegment)
					{
						ViewHelper.AddSignalValueFromDropObject(target, e.Data);
					}
				}
			}
			else
			{
				// insert on top: reversed at a fixed insertion point, in order when appended
				for (int i = signalsList.Count - 1; i >= 0; i--)
				{
					DoAddSegment(signalsList[ViewController.Instance.ActInsertionPoint != null ? i : signalsList.Count - 1 - i], true, false);
				}
			}

			if (ViewController.Instance.ViewDragData.DragDataType == DragData.DragDataTypes.Variable)
			{
				if (parentSetControl.SignalGenerator != null)
				{
					string variableName;
					object varInfo;
					string variablePath;
					string deviceName;
					string variableDescriptionName;
					string platformType;
					bool hasVariableInfo = ViewController.Instance.Adapter.Data.GetVariableInfoFromDropObject(e.Data, out varInfo, out variableName, out variablePath, out deviceName,
																				 out variableDescriptionName, out platformType);

					if (hasVariableInfo)
					{
						// Mapping is wrapped in begin and end notifications so listeners can treat
						// it as one procedure.
						ViewController.Instance.SendOnBeginMappingProcedure();
						ViewHelper.DoMapping(parentSetControl.SignalGenerator, dataSignal.Name, variablePath, deviceName, variableDescriptionName, platformType, varInfo);
						ViewController.Instance.SendOnEndMappingProcedure();

						CurrentContext.Instance.SelectSignalGenerator(parentSetControl.SignalGenerator as IDSSignalGenerator);
					}
					else
					{
						MessageAdapter.Instance.SendMessageDialog(new W_PLATFORMNOTSUPPORTED());
					}
				}
			}
			else if (ViewController.Instance.ViewDragData.IsSignal)
			{
			    parentSetControl.HandleDragDrop(e, addCopy);
			}
		}

		/// <summary>
		/// Scrolls the graphic view if necessary, so that the given Segment is visible.
		/// </summary>
		/// <param name="dataSegment">Segment that becomes visible.</param>
		public void ScrollSegmentToView(ISignalSegment dataSegment)
		{
			// get associated graphic segment;
			GraphicSegment graphicSegment = SignalPane.GetAssociatedSegment(dataSegment);
			if (graphicSegment != null)
			{
				double newScreenPos = graphicSegment.FirstXValue;
				parentSetControl.ScrollXAxis(newScreenPos);
			}
		}

		// Select segment which has to become selected.
		internal void SelectSegment(ISignalSegment segment)
		{
			GraphicSegment graphicSegment = SignalPane.GetAssociatedSegment(segment);
			if (graphicSegment != null)
			{
				// Selects the segment as if it were clicked, but with no mouse data.
				graphicSegment.OnClick(null);
			}
		}

		// Trigger mouse move. The cursor has to get a different shape if it doesn't shows text anymore.
		private void GraphicSignalDescription_MouseMove(object sender, MouseEventArgs e)
		{
			if (_masterPane == null)
				return;

			System.Drawing.Point newPoint = e.Location;
						
			isAreaZoom = false;
			HandlePointParameters(newPoint);
			SetCursor();
						
			if (e.Button == MouseButtons.Left)
			{
				// trigger drag-drop
				bool startedDrag = (Math.Abs(newPoint.X - dragStartPoint.X) > 4 || Math.Abs(newPoint.Y - dragStartPoint.Y) > 4) && 
					(Math.Abs(newPoint.X - dragStartPoint.X) < 10 || Math.Abs(newPoint.Y - dragStartPoint.Y) < 10);
					
				if (ViewController.Instance.IsSegmentSelecting && !ViewController.Instance.IsDragging)
				{
					if (startedDrag)
					{
						//patch #302815
						if (ViewController.Instance.Adapter.CheckFeature.CheckFeatureReadOnlyHandling())
							return;
						DataObject dataObj = new DataObject(SignalSelection.SegmentFormatString,  CurrentContext.Instance.GetSelectionObject());
						DoDragDrop(dataObj, DragDropEffects.Copy | DragDropEffects.Move);
						return;
					}
				}

				if (ViewController.Instance.IsSignalSelecting && !ViewController.Instance.IsDragging)
				{
					if (startedDrag)
					{
						//patch #302815
						if (ViewController.Instance.Adapter.CheckFeature.CheckFeatureReadOnlyHandling())
							return;
						DataObject dataObj = new DataObject(SignalSelection.SignalFormatString, CurrentContext.Instance.GetSelectionObject());
						DoDragDrop(dataObj, DragDropEffects.Copy | DragDropEffects.Move);
						return;
					}
				}
				if (ViewController.Instance.MouseIsZooming)
				{
					HandleZoomDrag(newPoint);
				}
				else if (ViewController.Instance.MouseIsPanning)
				{
					HandlePanDrag(newPoint);
				}
			}
		}

		private Rectangle CalcScreenRect(System.Drawing.Point mousePt1, System.Drawing.Point mousePt2)
		{
			System.Drawing.Point screenPt1 = PointToScreen(mousePt1);
			System.Drawing.Size screenSize = new System.Drawing.Size(mousePt2.X - mousePt1.X, mousePt2.Y - mousePt1.Y);
			Rectangle rect1 = new Rectangle( screenPt1, screenSize);
			
			// For a special zoom, the rectangle changes in width or height.
			if ( ViewController.Instance.MouseIsZooming)
			{
				Rectangle chartRectScreen = Rectangle.Round(SignalPane.Chart.Rect);
				System.Drawing.Point screenPtChart = PointToScreen(chartRectScreen.Location);
				if ( !ViewController.Instance.EnableYZoom)
				{
					// With Y zoom off, the frame spans the full chart height; the +1 also covers
					// the bottom edge. The X branch below does the same for width.
					rect1.Y = screenPtChart.Y;
					rect1.Height = chartRectScreen.Height + 1;
				}
				else if (!ViewController.Instance.EnableXZoom)
				{
					rect1.X = screenPtChart.X;
					rect1.Width = chartRectScreen.Width + 1;
				}
			}
			return rect1;
		}

		private void HandleZoomDrag(System.Drawing.Point mousePt)
		{
			Rectangle prevScreenRect = CalcScreenRect( dragStartPoint, dragEndPoint);

			// Drawing a reversible frame twice on the same rectangle restores the pixels. The
			// first call erases the old frame and the second draws the new one.
			ControlPaint.DrawReversibleFrame(prevScreenRect, BackColor, FrameStyle.Dashed);
			// The end point is clamped to the chart area, so the zoom frame never leaves the plot.
			dragEndPoint = Point.Round(BoundPointToRect(mousePt, SignalPane.Chart.Rect));
			Rectangle newScreenRect = CalcScreenRect( dragStartPoint, dragEndPoint);
			ControlPaint.DrawReversibleFrame(newScreenRect, BackColor, FrameStyle.Dashed);
			
		}

		// Scroll and revert RangeScale if the graph is dragged
		private System.Drawing.Point HandlePanDrag(System.Drawing.Point mousePt)
		{
			double[] startYValue, newYValue;
			double[] startY2Value, newY2Value;
			double startX, newX, startXOrd, newXOrd;

			GraphPane graphPane = this.SignalPane;

			// Both points are converted to data coordinates so that panning shifts the scales by a
			// value difference, not a pixel difference.
			graphPane.ReverseTransform(dragStartPoint, out startX, out startXOrd, out startYValue, out startY2Value);
			graphPane.ReverseTransform(mousePt, out newX, out newXOrd, out newYValue, out newY2Value);

			if (ViewController.Instance.EnableHPanning)
			{
				ViewHelper.PanScale(graphPane.XAxis, startX, newX);
				ViewHelper.PanScale(graphPane.X2Axis, startXOrd, newXOrd);
                // Update Y zooming state
                ViewHelper.SetScroll( vScrollBar1, graphPane.YAxis, _yScrollRange.Min, _yScrollRange.Max, false);
			}
			if (ViewController.Instance.EnableVPanning)
			{
				for (int i = 0; i < startYValue.Length; i++)
					ViewHelper.PanScale(graphPane.YAxisList[i], startYValue[i], newYValue[i]);
			    for (int i = 0; i < startY2Value.Length; i++) 
					ViewHelper.PanScale(graphPane.Y2AxisList[i], startY2Value[i], newY2Value[i]);
                // Update Y zooming state
                ViewHelper.SetScroll( vScrollBar1, graphPane.YAxis, _yScrollRange.Min, _yScrollRange.Max, false);
            }
			if (IsSynchronizedXAxis)
			{
			    // With a synchronized X axis, the panned range is copied to all panes of the set.
			    parentSetControl.SetXScroll(SignalPane);
				parentSetControl.ApplyToAllPanes(SignalPane, true);
			}
            Invalidate();

            // The start point moves to the current point, so each mouse move pans only by the step
            // since the last one.
            dragStartPoint = mousePt;

			return mousePt;
		}

		// Find out if mouse position is over a point with tooltip.
		private void HandlePointParameters(System.Drawing.Point mousePt)
		{
		    using (Graphics graphicsObj = this.CreateGraphics())
			{		
                GraphPane pane = MasterPane.FindChartRect(mousePt);
				object nearestObj;
				int index;
				bool found = SignalPane.FindNearestObject(mousePt, graphicsObj, out nearestObj, out index);
				if (found)
				{
					if (nearestObj is IInteractiveSegment)
					{
						IInteractiveSegment interactiveObject = (IInteractiveSegment)nearestObj;
						if (interactiveObject.IsTooltipArea)
						{
							// The text is set only while the tooltip is inactive, so it is not
							// reset on every mouse move.
							if (!pointTooltip.Active)
							{
								string tooltipString = interactiveObject.GetToolTip(mousePt, index);								
								// Null or empty tooltip text is not shown.
								if ( tooltipString != null  &&  tooltipString != "")
								{
									pointTooltip.SetToolTip(this, tooltipString);
                                    pointTooltip.Active = true;
								}
							}
						}
						else
						{
							pointTooltip.Active = false;
						}
					}
					else if (nearestObj == SignalPane.YAxis)
					{
						if (!pointTooltip.Active)
						{
							string tooltip = SignalPane.GetMappingTooltip();
							pointTooltip.SetToolTip(this, tooltip);
                            pointTooltip.Active = true;
						}
					}
					else
                    {
                        pointTooltip.Active = false;
                    }
				}
                else if (pane != null)
                {
                    pointTooltip.Active = false;
                }

                else
                {
                    pointTooltip.Active = false;
                }

			}
		}

		// Select object on which was clicked. Open context menu if the right mouse button was pressed.
		private void GraphicSignalDescription_MouseDown(object sender, MouseEventArgs e)
		{
			System.Drawing.Point mousePt = new System.Drawing.Point(e.X, e.Y);
			ViewController.Instance.SetHighlightInsertionPoint( false);
            ViewController.Instance.SetSignalInsertionPoint(-1);
			if (e.Button == MouseButtons.Right)
			{
				GraphPane chartRectPane = MasterPane.FindChartRect(mousePt);
				// Segment selected
				if (HandleSegmentSelection(sender, e))
				{
					ViewController.Instance.IsSegmentSelecting = true;
					return;
				}
				// Signal selected
				if (chartRectPane == null)
				{
					HandleSignalSelection(sender, e);
					ViewController.Instance.IsSignalSelecting = true;
					return;
				}
			}
			else
			{
				paintCoutner = 0;
				// normal mouse selecion, select object or start drag
				ViewController.Instance.IsSignalSelecting = false;
				ViewController.Instance.IsSegmentSelecting = false;
				ViewController.Instance.IsDragging = false;
				interactiveObject = null;

				dragStartPoint = mousePt;
				dragEndPoint = mousePt;
				// Offsetting by one pixel makes the first erase in HandleZoomDrag act on a 1x1
				// frame instead of an empty one.
				dragEndPoint.Offset(1,1);
				if (ViewController.Instance.MouseIsSelecting) //  Normal pointer
				{
					// check CTRL/SHIFT key pressed.
					if (Control.ModifierKeys == Keys.Control && ViewHelper.MultiSelectionEnabled)
					{
						ViewController.Instance.IsMultiSelection = true;
					}
					else if (Control.ModifierKeys == Keys.Shift && ViewHelper.MultiSelectionEnabled)
					{
						ViewController.Instance.IsRangeSelection = true;
					}
					else
					{
						ViewController.Instance.IsMultiSelection = false;
						ViewController.Instance.IsRangeSelection = false;
					}
					
					GraphPane chartRectPane = MasterPane.FindChartRect(mousePt);
					
					// Segment selected?
					if (HandleSegmentSelection(sender, e))
					{
						ViewController.Instance.IsSegmentSelecting = true;
						return;
					}

					// Signal selected?
					if (chartRectPane == null)
					{
						HandleSignalSelection(sender, e);
						ViewController.Instance.IsSignalSelecting = true;
					}
				}
			}
		}
		
		//mouse button released
		private void GraphicSignalDescription_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
			{
				// Single selection is settled on button release, so pressing on an already
				// selected item can start a drag without losing a multi-selection.
				if (!ViewController.Instance.IsMultiSelection && !ViewController.Instance.IsRangeSelection && interactiveObject != null && ViewController.Instance.IsSegmentSelecting)
				{
					CurrentContext.Instance.Clear();
					interactiveObject.OnClick(e);
				}
				else if (!ViewController.Instance.IsMultiSelection && !ViewController.Instance.IsRangeSelection && ViewController.Instance.IsSignalSelecting)
				{
					CurrentContext.Instance.Clear();
					CurrentContext.Instance.AddElement(this);
				}
			}
			// Selection and drag flags are reset after every release, whichever button was used.
			ViewController.Instance.IsSignalSelecting = false;
			ViewController.Instance.IsSegmentSelecting = false;
			ViewController.Instance.IsDragging = false;
			interactiveObject = null;

			// Handle Zoom if necessary
			if (ViewController.Instance.MouseIsZooming && e.Button == MouseButtons.Left)
			{
				HandleZoomFinish(sender, e);
			}
		}
		
		#region Zoom event handlers  (status info in Tabbase!)

		#region private
		private void HandleZoomFinish(object sender, MouseEventArgs e)
		{
            // Check preconditions: Trivial case, drag point is near to start point.
            PointF mouseEndPt = BoundPointToRect(new System.Drawing.Point(e.X, e.Y), SignalPane.Chart.Rect);
			// Close to start point => No zoom at all
			if (Math.Abs(mouseEndPt.X - dragStartPoint.X) <= 5 && ViewController.Instance.EnableYZoom &&
				Math.Abs(mouseEndPt.Y - dragStartPoint.Y) <= 5 && ViewController.Instance.EnableXZoom)
				return;

			// First find out zoom mode and set scales.
			double startX, endX, startXord, endXord;
			double[] startY, endY, startYOrd, endYOrd;
			SignalPane.ReverseTransform(dragStartPoint, out startX, out startXord, out startY, out startYOrd);
			SignalPane.ReverseTransform(mouseEndPt, out endX, out endXord, out endY, out endYOrd);

			// Precondition for zoom: No 0-Zoom
			bool isZeroZoom = false;
			if (ViewController.Instance.EnableXZoom)
			{
				double minX = Math.Min(startX, endX);
				double maxX = Math.Max(startX, endX);
				double minXOrd = Math.Min(startXord, endXord);
				double maxXOrd = Math.Max(startXord, endXord);
				if (Math.Abs(startX - endX) < ZoomResolution || Math.Abs(startXord - endXord) < ZoomResolution)
					isZeroZoom = true;
			}
			if (ViewController.Instance.EnableYZoom && !isZeroZoom)
			{
				for (int i = 0; i < startY.Length; i++)
				{
					if (Math.Abs(startY[i] - endY[i]) < ZoomResolution)
					{
						isZeroZoom = true;
						break;
					}
				}
				for (int i = 0; i < startYOrd.Length; i++)
				{
					if (Math.Abs(startYOrd[i] - endYOrd[i]) < ZoomResolution)
					{
						isZeroZoom = true;
						break;
					}
				}
			}

			if (!isZeroZoom)
			{
				if (ViewController.Instance.EnableXZoom)
				{
					SignalPane.XAxis.Scale.Min = Math.Min(startX, endX);
					SignalPane.XAxis.Scale.MinAuto = false;
					SignalPane.XAxis.Scale.Max = Math.Max(startX, endX);
					SignalPane.XAxis.Scale.MaxAuto = false;
					SignalPane.X2Axis.Scale.Min = Math.Min(startXord, endXord);
					SignalPane.X2Axis.Scale.MinAuto = false;
					SignalPane.X2Axis.Scale.Max = Math.Max(startXord, endXord);
					SignalPane.X2Axis.Scale.MaxAuto = false;
                    SignalPane.OnScaleMinMaxChanged();
				}				
				if (ViewController.Instance.EnableYZoom)
				{
					for (int i = 0; i < startY.Length; i++)
					{
						SignalPane.YAxisList[i].Scale.Min = Math.Min(startY[i], endY[i]);
						SignalPane.YAxisList[i].Scale.Max = Math.Max(startY[i], endY[i]);
						SignalPane.YAxisList[i].Scale.MinAuto = false;
						SignalPane.YAxisList[i].Scale.MaxAuto = false;
					}
				}
				// Update Y zooming state
				ViewHelper.SetScroll(vScrollBar1, SignalPane.YAxis, _yScrollRange.Min, _yScrollRange.Max, false);
				if (IsSynchronizedXAxis)
				{
				    // With a synchronized X axis, the zoomed range is copied to all panes of the
				    // set.
				    parentSetControl.SetXScroll(SignalPane);
                    parentSetControl.ApplyToAllPanes(SignalPane, true);
				}				
			}
			Invalidate();
		}

		#region Zoom Step Factor
		
		/// <summary> Zoom Step is a factor that defines the Zoom steps in X and Y Axis if you use the mouse wheel.
        /// A new zoom factor for each scroll is 1 + ZoomStepFraction * Delta / 120 
        /// where Delta is the value provided in MouseEventArgs and 120 is the default delta.
        /// Set this member e.g. to 0.15 for 15% zoom steps.
        /// Default: 0.1 </summary>
		public double ZoomStepFraction
		{
			get { return _zoomStepFraction; }
            set { _zoomStepFraction = value; }
		}

		#endregion

		// The wheel zooms around the mouse position while the zoom key is held
		private void GraphicSignalDescription_MouseWheel(object sender, MouseEventArgs e)
		{
			if (Control.ModifierKeys == ViewHelper.ZoomKey)
				ZoomPane(SignalPane, 1 + ZoomStepFraction * e.Delta / 120.0, new PointF(e.X, e.Y), true, true);
		}

        // Zoom when mouse wheel was rotated
        protected void ZoomPane( GraphPane pane, double zoomFraction, PointF centerPt, bool isZoomOnCenter, bool isRefresh)
        {
            double xVal, xOrdVal;
            double[] yValue, yOrdValue;

            bool testWidth = false;
            bool testHeight = false;

            // Save origin for x and y pixel positions on the macro level
            pane.ReverseTransform(centerPt, out xVal, out xOrdVal, out yValue, out yOrdValue);
            // Set Y Zoom
            if (ViewController.Instance.EnableYZoom)
            {
                for (int i = 0; i < pane.YAxisList.Count; i++)
                {
                    ViewHelper.ZoomScale(pane.YAxisList[i], zoomFraction, yValue[i],isZoomOnCenter);
                }
                testHeight = true;
            }
            //Set X Zoom Step
            if (ViewController.Instance.EnableXZoom)
            {
                ViewHelper.ZoomScale(pane.XAxis, zoomFraction, xVal, isZoomOnCenter);
                testWidth = true;
            }
			//Calculate Zoom and scale redraw Pane
			using (Graphics graphicsObj = this.CreateGraphics())
			{
				SignalPane.AxisChange(graphicsObj);
			}
            
            // Only X zoom affects the other synchronized panes.
            if (testWidth  &&  IsSynchronizedXAxis)
            {
                // Set X Scroll
				parentSetControl.SetXScroll(SignalPane);
				parentSetControl.ApplyToAllPanes(SignalPane, true);
            }

            if (testHeight)
            {
                // Update Y zooming state
                ViewHelper.SetScroll(vScrollBar1, pane.YAxis, _yScrollRange.Min, _yScrollRange.Max, false);
            }

			if (isRefresh)
				Refresh();
		}
		#endregion
		#endregion


		// Set InfoStringStatusBar member and select mouse object
		private void HandleSignalSelection(object sender, MouseEventArgs e)
		{
			System.Drawing.Point mousePt = new System.Drawing.Point(e.X, e.Y);
			using (Graphics graphicsObj = this.CreateGraphics())
			{
				object nearestObj;
				int index;
				
				if (SignalPane.FindNearestObject(mousePt, graphicsObj, out nearestObj, out index))
				{
					if (nearestObj is IInteractiveSignal && index >= 0)
					{
						((IInteractiveSignal) nearestObj).OnClick(e);
					}		
				}	
				
				// Multi select, Range select
				if (ViewController.Instance.IsMultiSelection && !isSelected)
				{
					CurrentContext.Instance.AddElement(this);
				}
				else if (ViewController.Instance.IsRangeSelection)
				{
					ViewHelper.SelectRange(this);
				}
				else if (!isSelected)
				{
					CurrentContext.Instance.Clear();
					CurrentContext.Instance.AddElement(this);
				}
			}
		}

		// The select area of the segment symbol are separated from the rest of the control
		// because there must be an extra zoom-drag-area around this part.
		private bool HandleSegmentSelection(object sender, MouseEventArgs e)
		{
			bool segmentSelection = false;
			System.Drawing.Point mousePt = new System.Drawing.Point(e.X, e.Y);
			using (Graphics graphicsObj = this.CreateGraphics())
			{
				object nearestObj;
				int index;
				
				if (SignalPane.FindNearestObject(mousePt, graphicsObj, out nearestObj, out index))
				{
					if (nearestObj is IInteractiveSegment && index >= 0)
					{
						interactiveObject = (IInteractiveSegment) nearestObj;
						if (interactiveObject.IsSelectArea)
						{
							interactiveObject.OnClick(e);
							segmentSelection = true;
						}
					}

					if (nearestObj is SegmentInsertionPoint)
					{
						SegmentInsertionPoint iPoint = (SegmentInsertionPoint) nearestObj;
						ISelectable selectableObject = this;
						if (iPoint.ParentType == SegmentInsertionPoint.ParentTypes.LoopSegment)
						{
							// Looks at the segment before the insertion point: a loop itself, or
							// else its parent container.
							IDSSignalSegment prev = iPoint.PreviousGraphicSegment.DataSegment;
							object loopSegment = prev is IDSLoopSegment ? prev : ViewController.Instance.StimulusAccess.GetParentContainer(prev);
							if (loopSegment is IDSLoopSegment)
							{
								// For an insertion point inside a loop, the loop segment is
								// selected instead of the signal.
								selectableObject = this.SignalPane.GetAssociatedSegment((IDSLoopSegment) loopSegment);
							}
						}
	
						CurrentContext.Instance.Clear();
						ViewController.Instance.SetHighlightInsertionPoint(iPoint);
						CurrentContext.Instance.AddElement(selectableObject);
					}
				}	
			}
			return(segmentSelection);
		}
	
		// Show special mouse cursor if zooming and not yet finished - use same cursor for special panning.
		protected void SetCursor()
		{
			if ( ViewController.Instance.EnableYZoom || ViewController.Instance.EnableXZoom)
			{
				if ( ViewController.Instance.MouseIsZooming)
				{
					Cursor = Cursors.Cross;
					return;
				}
			}
			
			if ( ViewController.Instance.EnableVPanning || ViewController.Instance.EnableHPanning)
			{
				if ( ViewController.Instance.MouseIsPanning)
				{
					Cursor = Cursors.Hand;
					return;
				}

			}
	
			//end of special cursors
			Cursor = Cursors.Default;
		}
		
		// Adjust mouse point to given rectangle
		private PointF BoundPointToRect(System.Drawing.Point mousePt, RectangleF rect)
		{
			float x = mousePt.X;
			float y = mousePt.Y;
			
			// Now, examine each point and verify that it is within the specified bounds
			if ( mousePt.X < rect.X)
				x = rect.X;
			if ( mousePt.X > rect.Right)
				x = rect.Right;
			if ( mousePt.Y < rect.Y)
				y = rect.Y;
			if ( mousePt.Y > rect.Bottom)
				y = rect.Bottom;			

			return new PointF(x, y);
		}
		#endregion
		
		#region ISelectable
		/// <summary>
		/// Called to set the selected state of the control.
		/// </summary>
		/// <param name="selected"><see langword="true"/> if the control is selected; <see langword="false"/> otherwise.</param>
		public void OnSetSelected(bool selected)
		{
			isSelected = selected;
		}

		/// <summary>
		/// Called if control is the drop target.
		/// </summary>
		/// <param name="position"><see langword="true"/> if the control is drop target; <see langword="false"/> otherwise.</param>
		public void OnSetPosition(bool position)
		{
			if (position)
			{
				// A dotted border marks this control as the current drop target.
				MasterPane.Border.Style = DashStyle.Dot;
			}
			else
			{
				MasterPane.Border.Style = DashStyle.Solid;
			}
		}

		/// <summary>
		/// Gets the control instance.
		/// </summary>
		public SignalDescriptionControl GetControl()
		{
			return this;
		}
		#endregion

		/// <summary>
		/// Updates the signal description display. Changes are shown.
		/// </summary>
		public void UpdateSignalDescriptionDisplay()
		{
			SignalPane.UpdateSignalDescriptionName(true);
			SignalPane.UpdateMappingDisplay();
			SignalPane.SetViewStateIcons();
		}
		
		/// <summary>
		/// Updates the signal description display. Changes are shown without caption refresh.
		/// </summary>
		public void UpdateSignalDescriptionDisplayWithoutCaptionRefresh()
		{
			SignalPane.UpdateSignalDescriptionName(false);
			SignalPane.UpdateMappingDisplay();
			SignalPane.SetViewStateIcons();
		}

		#region SignalDescriptionControl_FormEvents
		protected override void OnPaint(PaintEventArgs e)
		{
			lock (this)
			{
				if (BeenDisposed || _masterPane == null || SignalPane == null)
					return;

                // The scroll bars are synced with the current axis scales before every draw.
                if (SignalPane != null && vScrollBar1 != null)
				    ViewHelper.SetScroll(vScrollBar1, SignalPane.YAxis, _yScrollRange.Min, _yScrollRange.Max, false);
				if (SignalPane != null && hScrollBar1 != null)
                    ViewHelper.SetScroll(hScrollBar1, SignalPane.XAxis, _xScrollRange.Min, _xScrollRange.Max, !BlockRepresentation);

				base.OnPaint(e);
				try
				{
					_masterPane.Draw(e.Graphics);

					IInteractive highLightObj = ViewController.Instance.HighLightObject;
					if (highLightObj != null)
					{
						if (highLightObj == this || highLightObj is IInteractiveSegment)
						{
							ViewController.Instance.RefreshHighlightObject(e.Graphics);
						}
					}
					PaintSelection(e.Graphics);
				}
				catch
				{
					// no need to handle any wrong paint events
					// sometimes there are internal zedgraph errors
				}
			}
		}

		private void PaintSelection(Graphics graphics)
		{
			var selection = CurrentContext.Instance.GetSelectionObject();
			selection.PaintSelection(graphics, this);
		}

		/// <summary>
		/// Gets a value indicating whether disposed.
		/// </summary>
		public bool BeenDisposed
		{
			get
			{
				lock (this)
				{
					// A null master pane is the marker used for a disposed control.
					return _masterPane == null;
				}
			}
		}

		protected void SignalDescriptionControl_ReSize(object sender, System.EventArgs e)
		{
			lock (this)
			{
				if (BeenDisposed || _masterPane == null)
					return;

				Size size = this.Size;
				
				// Vertical zoombar
				vScrollBar1.Visible = true;
				// The vertical bar's width is taken off first, so the horizontal bar and the chart
				// span only what remains.
				size.Width = size.Width - vScrollBar1.Size.Width;
				vScrollBar1.Location = new System.Drawing.Point(size.Width, 0);
				vScrollBar1.Size = new Size(vScrollBar1.Width, size.Height);

				// Horizontal Zoombar
				if (!IsSynchronizedXAxis && hScrollBar1 != null)
				{
					size.Height = size.Height - hScrollBar1.Size.Height;
					hScrollBar1.Location = new System.Drawing.Point(0, size.Height);
					hScrollBar1.Size = new Size(size.Width, hScrollBar1.Height);
				}
				using (Graphics graphicsObj = CreateGraphics())
				{
					// The chart gets the area left after both scroll bars.
					_masterPane.ReSize(graphicsObj, new RectangleF(0, 0, size.Width, size.Height));
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Refreshes axis.
		/// </summary>
		public virtual void AxisChange()
		{
			lock (this)
			{
				if (BeenDisposed || _masterPane == null)
					return;

				// Must be called after a data change
				using (Graphics graphicsObj = this.CreateGraphics())
				{
					_masterPane.AxisChange(graphicsObj);
				}
			}
		}

		/// <summary>
		/// Gets measured value of minimal Y-axis space.
		/// </summary>
		/// <returns></returns>
		public float GetMinYAxisSpace()
		{
			float minYAxisSpace = 0;
			using (Graphics graphicsObj = this.CreateGraphics())
			{
				minYAxisSpace = SignalPane.GetYAxisSpace(graphicsObj);
			}
			return minYAxisSpace;
		}

		/// <summary>
		/// Set range for vertical and horizontal zoom bar
		/// </summary>
		public void SetScrollRangeFromData()
		{
			if (SignalPane != null)
			{
                for (int i = 0; i < SignalPane.YAxisList.Count; i++)
                {
                    Axis axis = SignalPane.YAxisList[i];
                    // Each pass overwrites the range, so the last Y axis decides the vertical
                    // scroll range.
                    _yScrollRange.Min = axis.Scale.Min;
                    _yScrollRange.Max = axis.Scale.Max;
                }
                // The X range is set only when the data extends past 0. Otherwise the previous
                // range is kept.
                if (MaxXValue > 0)
                {
                    _xScrollRange.Min = 0;
                    _xScrollRange.Max = MaxXValue;
                    _xScrollRange.IsScrollable = true;
                }
			}
		}
		#endregion
		#region Draw signal
		/// <summary>
		/// First Initialisation (Draw of canvas). Draws graphic elements.
		/// </summary>
		/// <param name="initializing">Initializing flag.</param>
		public void DrawSignal(bool initializing)
		{
			SignalPane = new SignalPane(this);
			double numDataPoints = SignalPane.CalculateSignalDataPoints();
			// Above MaxSignalDataPoints the view is forced into block representation and the user
			// gets a notice.
			if (!BlockRepresentation && numDataPoints > ViewHelper.MaxSignalDataPoints)
			{
			    MessageAdapter.Instance.SendMessage(new I_SIMPLE(
			        String.Format("Number of {0} datapoints is to high. {1}.", (int)numDataPoints, Resources.IDS_Display_Name_Signal_BlockRepr)));
                BlockRepresentation = true;
			}
			// Show blocks, hide ticks and labels
			bool showBlockRepr = BlockRepresentation;
			SignalPane.XAxis.Scale.IsVisible = !showBlockRepr;
			SignalPane.YAxis.Scale.IsVisible = !showBlockRepr;
			SignalPane.XAxis.MajorTic.IsAllTics = !showBlockRepr;
			SignalPane.XAxis.MinorTic.IsAllTics = !showBlockRepr;
			SignalPane.YAxis.MajorTic.IsAllTics = !showBlockRepr;
			SignalPane.YAxis.MinorTic.IsAllTics = !showBlockRepr;

			SignalPane.SetAutoYScale(true);
			SignalPane.DrawSignal(showBlockRepr);
			// While initializing, axis calculation and scroll ranges are left for later.
			if (!initializing)
			{
				AxisChange();

				// Update the min and max value of horizontal and vertical zoom bar
				SetScrollRangeFromData();
			}
			UpdateShowGrid();
		}
				
		/// <summary>
		/// A new Segment has been added in the DataSignal description at position.
		/// </summary>
		/// <param name="item">New segment</param>
		/// <param name="position">Position of new segment</param>
		internal void AddSegment(ISignalSegment item, int position)
		{
			UpdateSignal(true);
		}

		// A new Segment has been removed from the DataSignal description
		internal void RemoveSegment(ISignalSegment item)
		{
			UpdateSignal(true);
		}

		/// <summary>
		/// Recalculates values and displays the signal.
		/// </summary>
		/// <param name="createNew">Flag value: True means substitute signal by new signal. False means only update existing signal.</param>
		public void UpdateSignal(bool createNew)
		{			
			double numDataPoints = SignalPane.CalculateSignalDataPoints();
			if (!BlockRepresentation && numDataPoints > ViewHelper.MaxSignalDataPoints)
			{
                MessageAdapter.Instance.SendMessage(new I_SIMPLE(
					String.Format("Number of {0} datapoints is to high. {1}.", (int)numDataPoints, Resources.IDS_Display_Name_Signal_BlockRepr)));
				BlockRepresentation = true;
			}

			// If new segments are added to an existing signal, there is no need to create a new signal
			// but the existing signal can only be updated
			if (createNew)
			{
				SignalPane.ClearSignal();
				SignalPane.SetAutoYScale(true);
				SignalPane.DrawSignal(/* showBlockRepr */ BlockRepresentation);
			}
			else
			{
				SignalPane.SetAutoYScale(true);
				SignalPane.UpdateSignal(/* showBlockRepr */ BlockRepresentation);
			}
			// Reset display and scrolling to new signal
			AxisChange();
			SetScrollRangeFromData();
		}
        #endregion
        /// <summary>
        /// Open the signal properties dialog.
        /// </summary>
        /// <returns>EditSignal instance.</returns>
        public EditSignal CreateEditSignal()
		{
			if (DataSignal is IOperationSignalDescription)
    			return new EditOperationSignal(this);

			return new EditSegmentSignal( this);
		}

		#region ISignalSelectable Members
		internal bool IsChildSegment(ISignalSegment item)
		{
			return SignalPane.IsChildSegment(item);
		}
		#endregion

		#region ZoomBar

		/// <summary>
		/// Vertical zoom bar, called if scrolling is done.
		/// </summary>
		private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			if (SignalPane != null)
			{
				for (int i = 0; i < SignalPane.YAxisList.Count; i++)
				{
					ScrollRange yScrollRange = _yScrollRange;
					if (yScrollRange.IsScrollable)
					{
						Axis axis = SignalPane.YAxisList[i];
						// The reverse flag here is the opposite of the horizontal bar's, because a
						// vertical bar grows downward while Y values grow upward.
						ViewHelper.HandleScroll(axis, e.NewValue, yScrollRange.Min,
												yScrollRange.Max,
												vScrollBar1.LargeChange,
												!axis.Scale.IsReverse);
					}
				}
				Invalidate();
			}
		}
		#endregion

		#region ContextMenus

		/// <summary>
		/// Called to remove this data object.
		/// Hides or deletes the object.
		/// </summary>
		/// <param name="holdReferences">Signal references will be maintained.</param>
		public void RemoveDataObject(bool holdReferences)
		{
		    if (ViewHelper.UpdateReferencedSignals)
		    {
		        parentSetControl.SaveReferencedSignals(this);
	        }
		    ViewHelper.RemoveSignal(dataSignal, ParentSignalSet, parentSetControl.SignalGenerator, holdReferences);
		}

		private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ContextMenuStrip contextMenu = sender as ContextMenuStrip;
			string itemToolTipText = String.Empty;
			System.Drawing.Point currentMousePos = PointToClient(MousePosition);

			// The menu is rebuilt on every opening so check marks and enabled states match the
			// current signal.
			contextMenu.Items.Clear();

			ViewController.Instance.CreateGlobalContextMenu(contextMenu);
			if (isSelected)
			{
				ToolStripItem menuItem = contextMenu.Items.Add(Resources.IDS_Menu_Signal_ZoomDef, null, OnContextMenuClick);
				menuItem.Tag = CommandIDs.ZoomDefault;
				menuItem = contextMenu.Items.Add(Resources.IDS_Menu_Signal_FitScreen, null, OnContextMenuClick);
				menuItem.Tag = CommandIDs.ZoomFitScreen;

				contextMenu.Items.Add("-");

				ToolStripMenuItem displayMenu = new ToolStripMenuItem(Resources.IDS_Category_Segment_Display);

				ToolStripMenuItem subMenu = new ToolStripMenuItem(Resources.IDS_Display_Name_Signal_ShowSegmentParams, null, OnContextMenuClick);
				subMenu.Tag = CommandIDs.DisplayParameters;
				subMenu.Checked = ShowSegmentParameters;
				displayMenu.DropDownItems.Add( subMenu);

				subMenu = new ToolStripMenuItem(Resources.IDS_Display_Name_Signal_SyncXAxis, null, OnContextMenuClick);
				subMenu.Tag = CommandIDs.DisplaySyncXAxis;
				subMenu.Checked = IsSynchronizedXAxis;
				displayMenu.DropDownItems.Add( subMenu);

				subMenu = new ToolStripMenuItem(Resources.IDS_Display_Name_Signal_BlockRepr, null, OnContextMenuClick);
				subMenu.Tag = CommandIDs.DisplayBlockRepr;
				subMenu.Checked = BlockRepresentation;
				displayMenu.DropDownItems.Add( subMenu);

				subMenu = new ToolStripMenuItem(Resources.IDS_Display_Name_Signal_ShowGrid, null, OnContextMenuClick);
				subMenu.Tag = CommandIDs.DisplayGrid;
				subMenu.Checked = ShowGrid;
				displayMenu.DropDownItems.Add(subMenu);

				contextMenu.Items.Add(displayMenu);
				contextMenu.Items.Add("-");

				menuItem = contextMenu.Items.Add(Resources.IDS_Menu_Signal_Refresh, null, OnContextMenuClick);
				menuItem.Tag = CommandIDs.RefreshView;

				subMenu = new ToolStripMenuItem(Resources.IDS_Menu_SelectInVarBrowser, null, OnContextMenuClick);
				subMenu.Tag = CommandIDs.SelectInVarBrowser;
				subMenu.Enabled = AllowCommand(CommandIDs.SelectInVarBrowser);
				subMenu.ShortcutKeys = Keys.Control | Keys.B;
				contextMenu.Items.Add(subMenu);

				menuItem = contextMenu.Items.Add(Resources.IDS_Menu_Signal_Properties, Resources.IMG_Properties, OnContextMenuClick);
				menuItem.Tag = CommandIDs.ShowProperties;
				menuItem.Font = new Font(menuItem.Font, FontStyle.Bold);
			}	
			e.Cancel = false;
		}
		private void contextMenuStrip1_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
		{}
		
		private void OnContextMenuClick(object sender, System.EventArgs e)
		{
		    try
		    {
                ToolStripMenuItem toolStripItem = sender as ToolStripMenuItem;
                if (toolStripItem != null)
                {
                    // Each item's Tag holds the CommandIDs value it runs.
                    ViewController.Instance.OnCommand((CommandIDs)toolStripItem.Tag);
                }
		    }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError("0815", ex.ToString() + "OnContextMenuClick");
            }
            
		}
		#endregion

		#region ICommandTarget Members
		private void DoRefresh()
		{
            try
            {
                UpdateSignal(true);
                UpdateSignalDescriptionDisplay();
                Invalidate();
			}
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError("0815", ex.ToString());
            }
		}

		private void DoZoomDefault()
		{
            try
            {
                // Set zoom to standard width
			    if (ViewController.Instance.EnableYZoom)
			    {
				    SignalPane.YAxis.Scale.MinAuto = true;
				    SignalPane.YAxis.Scale.MaxAuto = true;
				    SignalPane.AxisChange();
			    }
			    if (ViewController.Instance.EnableXZoom)
			    {
			        parentSetControl.UpdateViewPeriod(ViewHelper.DefaultViewPeriod, false);
			    }
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError("0815", ex.ToString());
            }
		}

		private void DoFitScreen()
		{
            try
            {
                // Fit to screen
			    if (ViewController.Instance.EnableYZoom)
			    {
				    SignalPane.YAxis.Scale.MinAuto = true;
				    SignalPane.YAxis.Scale.MaxAuto = true;
				    SignalPane.AxisChange();
			    }
			    if (ViewController.Instance.EnableXZoom)
                {
                    // If no segment in the signal, use the default view period
			        double newViewPeriod = MaxXValue > 0 ? MaxXValue : ViewHelper.DefaultViewPeriod;
                    parentSetControl.ScrollXAxis(0);
			        parentSetControl.UpdateViewPeriod(newViewPeriod, false);
			    }
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError("0815", ex.ToString());
            }
		}

	    /// <summary>
	    /// Returns the instance of the signal.
	    /// </summary>
	    /// <returns></returns>
	    public ISignalDescription GetDataObject()
	    {
	        return dataSignal;
	    }

	    bool isSelected;

        /// <summary>
        /// Gets selected state.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
        }

		public bool AllowCommand(CommandIDs commandID)
		{
		    bool allowCommand = true;
		    switch (commandID)
			{
				case CommandIDs.Paste:
			        allowCommand = IsPasteAllowed();
			        break;
				case CommandIDs.SelectInVarBrowser:
			        allowCommand = ViewHelper.IsSelectableInVarBrowser(dataSignal);
			        break;
			}
		    return allowCommand;
		}

		private bool IsPasteAllowed()
		{
			// only a single insertion point possible
			// The paste command is accessible from a selection of a segment or from a single selected segment
			bool isPasteAllowed = false;
			if (dataSignal is ISegmentSignalDescription)
			{
				SignalSelection actSelection = CurrentContext.Instance.GetSelectionObject();
				if ( actSelection != null)
				{
					// Paste needs a segment selection with a single insertion point.
					isPasteAllowed = actSelection.IsSegmentSelection(true);
				}
			}
			return isPasteAllowed;
		}

		public void DoCommand(CommandIDs commandID)
		{
			switch (commandID)
			{
				case CommandIDs.Paste:
					DoInsertCurrentContext();
					break;
				case CommandIDs.RefreshView:
                    DoRefresh();
                    break;
                case CommandIDs.ZoomDefault:
					DoZoomDefault();
					break;
				case CommandIDs.ZoomFitScreen:
					DoFitScreen();
					break;
				case CommandIDs.DisplayParameters:
					ShowSegmentParameters = !ShowSegmentParameters;
					break;
				case CommandIDs.DisplaySyncXAxis:
					IsSynchronizedXAxis = !IsSynchronizedXAxis;
					break;
				case CommandIDs.DisplayBlockRepr:
					BlockRepresentation = !BlockRepresentation;
					break;
				case CommandIDs.DisplayGrid:
					ShowGrid = !ShowGrid;
					break;
                case CommandIDs.SelectInVarBrowser:
                    ViewHelper.SelectInVarBrowser(dataSignal);
                    break;
				default:
					return;
			}
		}

		private void DoInsertCurrentContext()
		{
			SignalSelection selection = CurrentContext.Instance.GetSelectionObject();
			if ( selection != null)
			{
                ISignalDescriptionSet actSignalSet = this.parentSignalSet;
                ISignalDescriptionSet sourceSignalSet = selection.SavedSelectionControl.ParentSignalSet;

				// Insert Saved selections: reversed at a fixed insertion point, in order when appended
				for (int i = selection.SavedSegments.Count-1; i >= 0; i--)
				{
					// Each paste inserts a copy, so the saved segments can be pasted again.
					ISignalSegment insertSegment = ViewController.Instance.StimulusAccess.CopySegment(selection.SavedSegments[ViewController.Instance.ActInsertionPoint != null ? i : selection.SavedSegments.Count - 1 - i], false);
					DoAddSegment(insertSegment, true, false);
				}
			}
		}
		#endregion

        #region Windows Forms Designer

        private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.VScrollBar vScrollBar1;
		private CustomScrollbar hScrollBar1;
		private System.Windows.Forms.ToolTip pointTooltip;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Private function to initiate the initialisation of the components.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.pointTooltip = new System.Windows.Forms.ToolTip(components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
			this.SuspendLayout();
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Location = new System.Drawing.Point(47, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(17, 200);
			this.vScrollBar1.TabIndex = 0;
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(153, 26);
			this.contextMenuStrip1.Opening += contextMenuStrip1_Opening;
			this.contextMenuStrip1.Closed += contextMenuStrip1_Closed;
			// 
			// SignalDescriptionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.vScrollBar1);
			this.MaximumSize = new System.Drawing.Size(2000, 200);
			this.Name = "SignalDescriptionControl";
			this.Size = new System.Drawing.Size(64, 200);
			this.Resize += SignalDescriptionControl_ReSize;
			this.ContextMenuStrip = this.contextMenuStrip1;
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
    }
}
