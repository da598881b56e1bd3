/*
 * Shows each signal description of one set as a row control in a table layout panel, with one
 * horizontal scrollbar shared by all rows whose x axis is synchronized. The signalDict map links
 * model signals to their row controls. Stimulus events from the view controller update rows, any
 * referencing signals and the shared scroll range through it. The primary pane is the pane of
 * firstControl; scrolling and zooming change its x scale and then copy that scale to the other
 * synchronized panes. Drag and drop and paste create, move or copy signals through undoable add
 * and insert commands, and a one-shot threading timer drives auto scroll while dragging. Init must
 * be called to subscribe to the events, and ShowSignalDescriptionSet builds the rows from the set.
 */
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using HILAPI.torneTec.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ZedGraph;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class SignalDescriptionSetControl : UserControl
    {
        /// <summary>
        /// The set shown here. It is read by position and by name, and every signal in it is
        /// expected to have a row in signalDict when Restore runs.
        /// </summary>
        private IDSSignalDescriptionSet signalDescriptionSet;
        /// <summary>
        /// Used only to filter mapping change events to this generator; setting it through the
        /// property also replaces the set.
        /// </summary>
        private ISignalGenerator signalGenerator;
        /// <summary>
        /// One row control per signal. A key already present makes AddSignal ignore the signal, and
        /// the delete handler removes the key before the table is rebuilt.
        /// </summary>
        private Dictionary<ISignalDescription, SignalDescriptionControl> signalDict;
        /// <summary>
        /// Created on first auto scroll request with no period, so each tick reschedules itself;
        /// disposed in Dispose.
        /// </summary>
        private System.Threading.Timer autoScrollTimer;
        /// <summary>
        /// Largest x value of the synchronized rows, or ViewHelper.DefaultViewPeriod when that is
        /// zero; written only by SetScrollRangeFromData.
        /// </summary>
        private double maxXValue;
        /// <summary>
        /// Common minimum y axis width given to every pane so that all plot areas start at the same
        /// x. The 35 matches the fallback in SetScrollRangeFromData.
        /// </summary>
        private float yAxisSpace = 35F;
        /// <summary>
        /// Width of the visible x range last set by UpdateViewPeriod.
        /// </summary>
        private double actViewPeriod;
        /// <summary>
        /// Row whose pane is the primary pane. The first added row fills it, UpdateFirstSyncControl
        /// picks the first synchronized row, and Maximize sets it to the maximized row.
        /// </summary>
        private SignalDescriptionControl firstControl;
        /// <summary>
        /// True while a tick is scheduled, so repeated requests only change the direction instead
        /// of rescheduling.
        /// </summary>
        private bool autoScrollTimerEnabled;
        private bool actioning;
        /// <summary>
        /// Sign gives the auto scroll direction; zero means the cursor is outside every scroll zone
        /// and the timer only waits.
        /// </summary>
        private int scrollDirection;
        private bool scrollOrientationVertical;
        /// <summary>
        /// Set during RefreshLayout so the resize it causes does not run RefreshLayout again from
        /// the size handler.
        /// </summary>
        private bool tempSizing;
        /// <summary>
        /// Set while the add event builds a row, so the size handler does not lay the table out in
        /// between.
        /// </summary>
        private bool isAdding;
        /// <summary>
        /// Set during ShowSignalDescriptionSet so AddSignal skips per-row range and sync work that
        /// is done once after the loop.
        /// </summary>
        private bool initializing;
        /// <summary>
        /// Filled by SaveReferencedSignals and emptied by UpdateReferencedSignals, so the two are
        /// always called as a pair.
        /// </summary>
        private List<ISignalDescription> tempReferencesSignals;

        private IContainer components;
        private CustomScrollbar hScrollBar1;
        private SetTableLayoutPanel tableLayoutPanel1;
        private ContextMenuStrip contextMenuStrip1;

        public IDSSignalDescriptionSet SignalDescriptionSet
        {
            get { return signalDescriptionSet; }
            set { signalDescriptionSet = value; }
        }

        public ISignalGenerator SignalGenerator
        {
            get { return signalGenerator; }
            // Assigning a generator also replaces the set with its set; if that set is not an
            // IDSSignalDescriptionSet the as cast gives null and ShowSignalDescriptionSet returns
            // false.
            set
            {
                signalGenerator = value;
                signalDescriptionSet = value.SignalDescriptionSet as IDSSignalDescriptionSet;
            }
        }

        /// <summary>
        /// Returns the live map, not a copy; callers see rows added and removed later.
        /// </summary>
        public Dictionary<ISignalDescription, SignalDescriptionControl> SignalDict
        {
            get { return signalDict; }
        }

        public double MaxXValue
        {
            get { return maxXValue; }
        }

        public float YAxisSpace
        {
            get { return yAxisSpace; }
        }

        public SignalDescriptionControl FirstControl
        {
            get { return firstControl; }
        }

        /// <summary>
        /// Range the horizontal scrollbar covers: Min 0 and Max the largest synchronized x value,
        /// updated only when that value is non-zero.
        /// </summary>
        private ScrollRange _xScrollRange;

        public SignalPane FirstSyncPane()
        {
            if (firstControl != null)
                return firstControl.SignalPane;
            return null;
        }

        /// <summary>
        /// Recomputes the shared range first, then makes the first synchronized row in signalDict's
        /// value order the primary one and fits the scrollbar to it. With no synchronized row,
        /// firstControl becomes null and the scrollbar is disabled.
        /// </summary>
        public void UpdateFirstSyncControl()
        {
            SetScrollRangeFromData(0.0, 0.0f, true);
            
            foreach (SignalDescriptionControl control in signalDict.Values)
            {
                if (!control.IsSynchronizedXAxis)
                    continue;

                firstControl = control;

                SetXScroll(control.SignalPane);

                return;
            }

            firstControl = null;

            SetXScroll(null);
        }
        #region Construction
        public SignalDescriptionSetControl()
        {
            // Creates the table, scrollbar and menu before the handlers below are attached to
            // them.
            InitializeComponent();

            signalDict = new Dictionary<ISignalDescription, SignalDescriptionControl>();

            tempReferencesSignals = new List<ISignalDescription>();

            this._xScrollRange = new ScrollRange(true);

            // Lets drag events reach this control; DragEnter, DragOver and DragDrop handle them.
            this.AllowDrop = true;
			
			
            this.DragDrop += new DragEventHandler(SignalDescriptionSetControl_DragDrop);

            this.DragEnter += new DragEventHandler(SignalDescriptionSetControl_DragEnter);

            this.DragOver += new DragEventHandler(SignalDescriptionSetControl_DragOver);

            
            this.tableLayoutPanel1.ClientSizeChanged += new EventHandler(tableLayoutPanel1_ClientSizeChanged);

            this.tableLayoutPanel1.Paint += new PaintEventHandler(tableLayoutPanel1_Paint);
            this.tableLayoutPanel1.CellPaint += new TableLayoutCellPaintEventHandler(tableLayoutPanel1_CellPaint);
            // Bound to MouseDown, so the insertion point moves as soon as a button is pressed.
            this.tableLayoutPanel1.MouseDown += new MouseEventHandler(tableLayoutPanel1_MouseClick);
			
        }

        #endregion

        #region Auto Scroll
        /// <summary>
        /// Records the direction, then arms the timer unless a tick is already pending; a pending
        /// tick reads the new direction itself. Direction zero waits AutoScrollDeleay, any other
        /// direction waits AutoScrollTime.
        /// </summary>
        private void DoInternalAutoScroll(int scrollDirection, bool orientationVertial)
        {
            this.scrollDirection = scrollDirection;
            scrollOrientationVertical = orientationVertial;
            if (autoScrollTimer == null)
            {
                // The tick handler is passed as the timer state; dueTime and period -1 leave the
                // timer stopped until Change arms it.
                autoScrollTimer = new System.Threading.Timer(new TimerCallback(autoScrollCallback), new EventHandler(autoScrollTick), -1, -1);
                autoScrollTimerEnabled = false;
            }

            if (autoScrollTimerEnabled) return;

            autoScrollTimerEnabled = true;

            if (scrollDirection == 0)
            {
                autoScrollTimer.Change(ViewHelper.AutoScrollDeleay, -1);
                return;
            }

            autoScrollTimer.Change(ViewHelper.AutoScrollTime, -1);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so Invoke moves the tick handler onto the UI thread. Ticks
        /// that arrive before the window handle exists are dropped.
        /// </summary>
        private void autoScrollCallback(object sender)
        {
            if (this.IsHandleCreated)
               this.Invoke((EventHandler)sender);
        }

        /// <summary>
        /// After StopAutoScroll a tick still in flight does nothing and does not rearm the timer,
        /// which ends the loop.
        /// </summary>
        private void autoScrollTick(object sender, EventArgs evt)
        {
            if (!autoScrollTimerEnabled) return;

            if (scrollDirection == 0)
            {
                autoScrollTimer.Change(ViewHelper.AutoScrollDeleay, -1);
                return;

            }

            DoAutoScrollTick();

            autoScrollTimer.Change(ViewHelper.AutoScrollTime, -1);
        }

        /// <summary>
        /// Scrolls one step toward the cursor zone. It stops auto scroll when the cursor has left
        /// the client area or no primary pane exists. Horizontally the scrollbar moves by a quarter
        /// of SmallChange, only while the view is not already at 0 or at maxXValue. Vertically the
        /// panel moves by twice SmallChange, clamped to 0 and Maximum.
        /// </summary>
        internal void DoAutoScrollTick()
        {
            Point pt = Cursor.Position;
            Point ptCtl = this.PointToClient(pt);
            pt = this.PointToScreen(pt);

            var pane = FirstSyncPane();
            if (!this.ClientRectangle.Contains(ptCtl) || pane == null)
            {
                StopAutoScroll();
                return;
            }

            if (!scrollOrientationVertical)
            {
                int newValue = hScrollBar1.Value;
                var scale = pane.XAxis.Scale;
                // Example: SmallChange 40 gives a step of 10 scrollbar units per tick.
                int smallDelta = hScrollBar1.SmallChange / 4;
                if (scrollDirection < 0 && scale.Min > 0)
                {
                    newValue -= smallDelta;
                    UpdateScaleScroll(newValue, true);
                }
                else if (scrollDirection > 0 && scale.Max < maxXValue)
                {
                    newValue += smallDelta;
                    UpdateScaleScroll(newValue, true);
                }

            }
            else
            {
                VScrollProperties scroll = this.tableLayoutPanel1.VerticalScroll;
                if (scroll.Visible)
                {
                    int smallDelta = scroll.SmallChange * 2;
                    if (scrollDirection > 0)
                    {
                        scroll.Value = (scroll.Value + smallDelta) > scroll.Maximum ? scroll.Maximum : scroll.Value + smallDelta;
                    }
                    else if (scrollDirection < 0 && scroll.Value > 0)
                    {
                        // Example: Value 5 with SmallChange 10 gives a delta of 20, so Value is
                        // set to 0 instead of -15.
                        scroll.Value = scroll.Value < smallDelta ? 0 : scroll.Value - smallDelta;
                    }
                }
            }
        }

        /// <summary>
        /// Disables the timer and resets the direction. A tick already queued then returns at its
        /// enabled check.
        /// </summary>
        internal void StopAutoScroll()
        {
            actioning = false;
            if (autoScrollTimer != null)
            {
                autoScrollTimerEnabled = false;
                autoScrollTimer.Change(-1, -1);
                this.scrollDirection = 0;
            }
        }

        #endregion

        #region ContextMenu Events
        /// <summary>
        /// Rebuilds the menu on each opening from the view controller's global context menu, so
        /// items never carry over between openings.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip strip = sender as ContextMenuStrip;

            string signalName = String.Empty;
            Point ptCtl = this.PointToClient(Control.MousePosition);

            strip.Items.Clear();

            
            ViewController.Instance.CreateGlobalContextMenu(strip);

            e.Cancel = false;
        }

        private void contextMenuStrip1_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
        }

        /// <summary>
        /// Turns the click height into a row boundary and stores it as the insertion point for
        /// drops and adds, then selects this set and repaints so the marker moves.
        /// </summary>
        private void tableLayoutPanel1_MouseClick(object sender, MouseEventArgs e)
        {
            int scroll = tableLayoutPanel1.VerticalScroll.Value;
            // Example: Y 130, scroll 0 and a row height of 100 round 1.3 to 1, so the insertion
            // point is before the second row.
            int insertPosition = (int)(Math.Round((double)(e.Y + scroll)/ ViewHelper.DefaultSignalHeigth));
            // Clicks below the last row are clamped to Count, which means appending at the end.
            insertPosition = Math.Min(signalDescriptionSet.Count, insertPosition);
            ViewController.Instance.SetSignalInsertionPoint(insertPosition);
            CurrentContext.Instance.SelectSignalDescriptionSet(signalDescriptionSet);

            Refresh();
        }

        /// <summary>
        /// Draws the insertion marker only in the active view and only when an insertion point is
        /// set.
        /// </summary>
        private void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            int insertPoint = ViewController.Instance.GetSignalInsertionPosition();
            if (insertPoint < 0) return;
            if (ViewController.Instance.ActiveView != this) return;

            int row = e.Row;

            if (insertPoint == row)
            {
                //Draw insertion marker for current signaldescription
                RectangleF cellRect = e.CellBounds;
                // A 4-pixel red bar centered on the top edge of the row at the insertion point.
                RectangleF bounds = new RectangleF(cellRect.X, cellRect.Y - 2, cellRect.Width, 4);
                Brush dragBrush = new SolidBrush(Color.Red);
                e.Graphics.FillRectangle(dragBrush, bounds);
                dragBrush.Dispose();
            }
            else if ( tableLayoutPanel1.Controls.Count == insertPoint && insertPoint == row+1)
            {
                RectangleF cellRect = e.CellBounds;
                int height = tableLayoutPanel1.Controls[row].Height;
                RectangleF bounds = new RectangleF(cellRect.X, cellRect.Y + height + 2, cellRect.Width, 4);
                Brush dragBrush = new SolidBrush(Color.Red);
                e.Graphics.FillRectangle(dragBrush, bounds);
                dragBrush.Dispose();
            }
        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            
        }
        #endregion

        public long GetContextID()
        {
            return CurrentContext.Instance.GetContextHelpID();
        }

        /// <summary>
        /// True when this control or any of its rows has focus.
        /// </summary>
        public bool IsChildElementFocused()
        {
            bool isFocused = this.Focused;
            foreach (SignalDescriptionControl control in signalDict.Values)
            {
                isFocused |= control.Focused;
            }
            return isFocused;
        }

        #region External Drag&Drop Events
        /// <summary>
        /// Sets the drop effect by drag type: new signals always move, and signal selections copy
        /// when Ctrl is held, otherwise move. Other drag types leave the effect unchanged.
        /// </summary>
        private void SignalDescriptionSetControl_DragOver(object sender, DragEventArgs e)
        {
            bool copyState = false;

            DragData dragData = ViewController.Instance.ViewDragData;

            if ((e.KeyState & ViewHelper.CtrlKey) == ViewHelper.CtrlKey)
            {
                copyState = true;
            }

            if (dragData.DragDataType == DragData.DragDataTypes.NewSignal)
            {
                e.Effect = DragDropEffects.Move;
            }
            else if (dragData.DragDataType == DragData.DragDataTypes.SignalSelection)
            {
                e.Effect = copyState ? DragDropEffects.Copy : DragDropEffects.Move;

            }
        }

        /// <summary>
        /// Checks the zones in a fixed order: bottom (twice the region height above the panel
        /// bottom), top, right (region width plus a further 17 pixels), then left. Only the first
        /// match counts. Outside every zone direction zero keeps the timer armed at the delay.
        /// </summary>
        internal void CheckAutoScroll(Point mousePos)
        {
            int scrollPos = tableLayoutPanel1.VerticalScroll.Value;
            var modPos = this.PointToClient(mousePos);

            if (modPos.Y > tableLayoutPanel1.Bottom - 2 * ViewHelper.AutoScrollRegion.Height)
            {
                DoInternalAutoScroll(1, true);
                return;
            }
            else if (modPos.Y < ViewHelper.AutoScrollRegion.Height)
            {
                DoInternalAutoScroll(-1, true);
                return;
            }
            else if (modPos.X > tableLayoutPanel1.Right - ViewHelper.AutoScrollRegion.Width - 17)
            {
                DoInternalAutoScroll(1, false);
                return;
            }
            else if (modPos.X < tableLayoutPanel1.Left + ViewHelper.AutoScrollRegion.Width)
            {
                DoInternalAutoScroll(-1, false);
                return;
            }

            DoInternalAutoScroll(0, true);
        }

        /// <summary>
        /// Lays the table out again when its client height falls below the height left above the
        /// scrollbar. It is skipped during RefreshLayout and while a signal is added.
        /// </summary>
        private void tableLayoutPanel1_ClientSizeChanged(object sender, EventArgs e)
        {
            if (!tempSizing && !isAdding)
            {
                int height, availableHeight;
                var clientSize = tableLayoutPanel1.ClientSize;
                height = clientSize.Height;
                availableHeight = ClientSize.Height - hScrollBar1.Height;

                if (height < availableHeight)
                {
                    RefreshLayout();
                }

            }
        }

        /// <summary>
        /// Builds every row with initializing set, so per-row range work is skipped, then lays out
        /// once. It then recomputes each row's axes and range, the shared range and the common y
        /// axis width, and picks the primary row. It returns false without a set.
        /// </summary>
        public bool ShowSignalDescriptionSet()
        {
            if (signalDescriptionSet == null)
                return false;

            initializing = true;
            // Paired with the ResumeLayout inside RefreshLayout.
            this.SuspendLayout();

            for (int i = 0; i < signalDescriptionSet.Count; i++)
            {
                AddSignal(signalDescriptionSet[i], i);
            }

            initializing = false;

            RefreshLayout();

            foreach (SignalDescriptionControl control in signalDict.Values)
            {
                control.AxisChange();

                control.SetScrollRangeFromData();
            }

            SetScrollRangeFromData(0.0, 0.0f, true);

            foreach (SignalDescriptionControl control in signalDict.Values)
            {
                control.SignalPane.YAxis.MinSpace = yAxisSpace;
            }

            UpdateFirstSyncControl();
            Invalidate(true);
            return true;
        }

        /// <summary>
        /// Resumes layout without an immediate pass, then widens the control by 20 and narrows it
        /// back to force a resize layout. tempSizing keeps the size handler from reacting to these
        /// two changes.
        /// </summary>
        private void RefreshLayout()
        {
            tempSizing = true;
            ResumeLayout(false);
            Width = Width + 20;
            Width = Width - 20;
            tempSizing = false;
        }

        /// <summary>
        /// Starts with no effect so read-only mode refuses the drag. Only the first enter of a drag
        /// fills the drag data; DragOver then chooses the real effect.
        /// </summary>
        private void SignalDescriptionSetControl_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            if (ViewController.Instance.Adapter.CheckFeature.CheckFeatureReadOnlyHandling())
                return;

            if (!ViewController.Instance.IsDragging)
            {
                ViewHelper.FillDragData(e, null, null);
                ViewController.Instance.IsDragging = true;
            }
        }

        /// <summary>
        /// Ignored in read-only mode; Ctrl held at release turns the drop into a copy.
        /// </summary>
        private void SignalDescriptionSetControl_DragDrop(object sender, DragEventArgs e)
        {
            if (ViewController.Instance.Adapter.CheckFeature.CheckFeatureReadOnlyHandling())
                return;

            bool copyState = false;

            if ((e.KeyState & ViewHelper.CtrlKey) == ViewHelper.CtrlKey)
            {
                copyState = true;
            }

            HandleDragDrop(e, copyState);
        }
        #endregion

        #region Add, Remove, Undo
        /// <summary>
        /// Runs an undoable add and pushes it only on success. The row lookup expects the add event
        /// raised by the command to have created the row already; the row is then scrolled into
        /// view and optionally selected.
        /// </summary>
        private void DoAddSignal(ISignalDescription signal, bool selectNew)
        {
            AddSignalCommand command = new AddSignalCommand(this.signalDescriptionSet, signal);

            if (command.Do())
            {
                CommandManager.Instance.AddUndoCommand(command);
               
                SignalDescriptionControl control = signalDict[signal];
                this.tableLayoutPanel1.ScrollControlIntoView(control);

                if (selectNew)
                {
                    CurrentContext.Instance.AddElement(control);
                }
            }
        }

        /// <summary>
        /// Same as DoAddSignal but inserts at the given row, shifting later signals down.
        /// </summary>
        private void DoInsertSignal(ISignalDescription signal, int insertionPosition, bool selectNew)
        {
            InsertSignalCommand command = new InsertSignalCommand(this.signalDescriptionSet, signal, insertionPosition);

            if (command.Do())
            {
                CommandManager.Instance.AddUndoCommand(command);
                
                SignalDescriptionControl control = signalDict[signal];
                this.tableLayoutPanel1.ScrollControlIntoView(control);

                if (selectNew)
	            {

                    CurrentContext.Instance.AddElement(control);
	            }
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Subscribes every stimulus handler of this control. Each call adds another subscription,
        /// so Init is meant to run once per control.
        /// </summary>
        private void RegisterEvents()
        {
            ViewController.Instance.StimulusEvents.OnAddSignal += new SignalEventHandler<ISignalDescriptionSet, ISignalDescription>(StimulusEvents_OnAddSignal);
            ViewController.Instance.StimulusEvents.OnAddSegment += new SignalEventHandler<ISegmentSignalDescription, ISignalSegment>(StimulusEvents_OnAddSegment);
            ViewController.Instance.StimulusEvents.OnOperationSignalChanged += new ParamChangedEventHandler<IOperationSignalDescription, object>(StimulusEvents_OnOperationSignalChanged);
            ViewController.Instance.StimulusEvents.OnSegmentParameterChanged += new ParamChangedEventHandler<ISignalSegment, ISymbol>(StimulusEvents_OnSegmentParameterChanged);
            ViewController.Instance.StimulusEvents.OnMappingChanged += new ParamChangedEventHandler<ISignalGenerator, object>(StimulusEvents_OnMappingChanged);
            ViewController.Instance.StimulusEvents.OnDeleteSegment += new SignalEventHandler<ISegmentSignalDescription, ISignalSegment>(StimulusEvents_OnDeleteSegment);
            ViewController.Instance.StimulusEvents.OnDeleteSignal += new SignalEventHandler<ISignalDescriptionSet, ISignalDescription>(StimulusEvents_OnDeleteSignal);
            ViewController.Instance.StimulusEvents.OnSignalParameterChanged += new ParamChangedEventHandler<ISignalDescription, object>(StimulusEvents_OnSignalParameterChanged);
            ViewController.Instance.StimulusEvents.OnLoopSegmentChanged += new SignalEventHandler<IDSLoopSegment, ISignalSegment>(StimulusEvents_OnLoopSegmentChanged);
            ViewController.Instance.StimulusEvents.OnSignalSetParamChanged += new ParamChangedEventHandler<ISignalDescriptionSet, Object>(StimulusEvents_OnSignalSetParamChanged);
        }

        /// <summary>
        /// Only a PlotResolution change on this set redraws the rows, with UpdateSignal(false) on
        /// each and no range recalculation.
        /// </summary>
        void StimulusEvents_OnSignalSetParamChanged(ISignalDescriptionSet item, Object param, string paramName, bool updateAll)
        {
            if (item != this.signalDescriptionSet)
                return;

            if (paramName == "PlotResolution")
            {
                foreach (var control in signalDict.Values)
                {
                    control.UpdateSignal(false);
                    control.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Finds the signal that owns the loop segment and ignores signals without a row here. It
        /// redraws that row and its referencing rows, then recomputes the shared range and refits
        /// the scrollbar.
        /// </summary>
        void StimulusEvents_OnLoopSegmentChanged(IDSLoopSegment parent, ISignalSegment item, string info, int position)
        {
            ISignalDescription parentSignal = ViewController.Instance.StimulusAccess.GetParentSignal(item);
            if (parentSignal == null) return;

            SignalDescriptionControl checkControl;
            bool success = signalDict.TryGetValue(parentSignal, out checkControl);
            if (!success || checkControl == null)
                return;
            checkControl.UpdateSignal(true);
            checkControl.UpdateSignalDescriptionDisplay();
            if (ViewHelper.UpdateReferencedSignals)
            {
                SaveReferencedSignals(checkControl);
                UpdateReferencedSignals();
            }
            SetScrollRangeFromData(0.0, 0.0f, true);
            checkControl.Invalidate(true);
            SetXScroll(FirstSyncPane());
        }

        /// <summary>
        /// With updateAll the row is redrawn and the shared range recomputed. A name change without
        /// updateAll only redraws the rows that reference the signal. In both cases the description
        /// and the row are refreshed.
        /// </summary>
        private void StimulusEvents_OnSignalParameterChanged(ISignalDescription item, object param, string paramName, bool updateAll)
        {
            SignalDescriptionControl checkControl;
            bool success = signalDict.TryGetValue(item, out checkControl);
            if (success)
            {
                if (updateAll)
                {
                    checkControl.UpdateSignal(true);
                    if (ViewHelper.UpdateReferencedSignals)
                    {
                        SaveReferencedSignals(checkControl);
                        UpdateReferencedSignals();
                    }
                    
                    SetScrollRangeFromData(0.0, 0.0f, true);
                    SetXScroll(FirstSyncPane());
                }
                else if (paramName == "Name")
                {
                    if (ViewHelper.UpdateReferencedSignals)
                    {
                        SaveReferencedSignals(checkControl);
                        UpdateReferencedSignals();
                    }
                }
                checkControl.UpdateSignalDescriptionDisplay();
                checkControl.Refresh();
            }
        }

        /// <summary>
        /// Handles deletes only for this set. The row is removed from the map before Restore
        /// rebuilds the table, and Restore looks up every signal still in the set, so the set must
        /// no longer hold the item. The primary row is then chosen again.
        /// </summary>
        private void StimulusEvents_OnDeleteSignal(ISignalDescriptionSet parent, ISignalDescription item, string info, int position)
        {
            if (parent == this.signalDescriptionSet)
            {
                SignalDescriptionControl checkControl;
                bool success = signalDict.TryGetValue(item, out checkControl);
                if (success)
                {
                    signalDict.Remove(item);
                    Restore(null);
                    UpdateFirstSyncControl();

                    if (ViewHelper.UpdateReferencedSignals)
                    {
                        UpdateReferencedSignals();
                    }
                    
                    SetXScroll(FirstSyncPane());
                    Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Removes the segment from the row, redraws referencing rows and recomputes the range,
        /// since the deleted segment may have set the largest x value.
        /// </summary>
        private void StimulusEvents_OnDeleteSegment(ISegmentSignalDescription parent, ISignalSegment item, string info, int position)
        {
            SignalDescriptionControl checkControl;
            bool success = signalDict.TryGetValue(parent, out checkControl);
            if (success)
            {
                checkControl.RemoveSegment(item);
                checkControl.UpdateSignalDescriptionDisplay();
                if (ViewHelper.UpdateReferencedSignals)
                {
                    SaveReferencedSignals(checkControl);
                    UpdateReferencedSignals();
                }
                SetScrollRangeFromData(0.0, 0.0f, true);
                checkControl.Invalidate(true);
                SetXScroll(FirstSyncPane());
            }
        }

        /// <summary>
        /// The string parameter is looked up by name in this set; a null result skips the update,
        /// otherwise that row's mapping display is redrawn.
        /// </summary>
        private void StimulusEvents_OnMappingChanged(ISignalGenerator item, object param, string paramName, bool updateAll)
        {
            if (this.signalGenerator != null)
            {
                // Only a "Link" change with a string parameter, for this generator, updates a
                // row. The string names the signal to update.
                if (signalGenerator == item && paramName == "Link" && param is string)
                {
                    string link = (string)param;
                    
                    var linkedSignal = signalDescriptionSet[link];
                    
                    if (linkedSignal != null)
                    {
                        SignalDescriptionControl control = signalDict[linkedSignal];

                        control.SignalPane.UpdateMappingDisplay();
                        control.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Segments carry no direct signal key, so FindControl walks their parents. Segments owned
        /// by another set's signals are ignored.
        /// </summary>
        private void StimulusEvents_OnSegmentParameterChanged(ISignalSegment item, ISymbol param, string paramName, bool updateAll)
        {
            SignalDescriptionControl control = FindControl(item);

            if (control == null)
                return;

            control.UpdateSignal(false);
            if (ViewHelper.UpdateReferencedSignals)
            {
                SaveReferencedSignals(control);
                UpdateReferencedSignals();
            }
            SetScrollRangeFromData(0.0, 0.0f, true);
            this.Invalidate(true);
            SetXScroll(FirstSyncPane());
        }

        /// <summary>
        /// Replaces the list with the signals StimulusAccess reports as referenced for this row's
        /// signal.
        /// </summary>
        internal void SaveReferencedSignals(SignalDescriptionControl checkControl)
        {
            tempReferencesSignals.Clear();
            ViewController.Instance.StimulusAccess.GetReferencedSignals(checkControl.DataSignal, ref tempReferencesSignals);
        }

        /// <summary>
        /// Redraws the listed signals that have rows here and skips the rest, then clears the list
        /// for the next SaveReferencedSignals.
        /// </summary>
        private void UpdateReferencedSignals()
        {
            SignalDescriptionControl control = null;

            foreach (ISignalDescription item in tempReferencesSignals)
            {
                if (!signalDict.TryGetValue(item, out control))
                    continue;

                control.UpdateSignal(false);
                control.Refresh();
            }

            tempReferencesSignals.Clear();
        }
        /// <summary>
        /// Takes the first parent that is a signal with a row in this control. TryGetValue sets
        /// control to null on each miss, so null is returned when no parent matches.
        /// </summary>
        private SignalDescriptionControl FindControl(object item)
        {
            SignalDescriptionControl control = null;
            List<object> parents = new List<object>();
            ViewController.Instance.StimulusAccess.GetParents(item, ref parents);

            foreach (object parent in parents)
            {
                if (parent is ISignalDescription && signalDict.TryGetValue((ISignalDescription) parent, out control))
                {
                    break;
                }
            }
            return control;
        }

        /// <summary>
        /// Operation signal changes redraw only that row, without range or scrollbar work.
        /// </summary>
        private void StimulusEvents_OnOperationSignalChanged(IOperationSignalDescription item, object param, string paramName, bool updateAll)
        {
            SignalDescriptionControl checkControl;
            bool success = signalDict.TryGetValue(item, out checkControl);
            if (success && checkControl != null)
            {
                checkControl.UpdateSignal(false);
                checkControl.Invalidate(true);
            }
        }

        /// <summary>
        /// Inserts the segment at the given position in the row. The range only grows here: the new
        /// maximum is the larger of the current value and the row's, with no full recalculation and
        /// no scrollbar refit.
        /// </summary>
        private void StimulusEvents_OnAddSegment(ISegmentSignalDescription parent, ISignalSegment item, string info, int position)
        {
            SignalDescriptionControl checkControl;
            bool success = signalDict.TryGetValue(parent, out checkControl);
            if (success && checkControl != null)
            {
                checkControl.AddSegment(item, position);
                checkControl.UpdateSignalDescriptionDisplay();
                
                if (ViewHelper.UpdateReferencedSignals)
                {
                    SaveReferencedSignals(checkControl);
                    UpdateReferencedSignals();
                }
                
                SetScrollRangeFromData(Math.Max(maxXValue, checkControl.MaxXValue), Math.Max(yAxisSpace, checkControl.GetMinYAxisSpace()), false);
            }
        }

        /// <summary>
        /// Handles adds only for this set. isAdding blocks the size handler until the rows are laid
        /// out in set order.
        /// </summary>
        private void StimulusEvents_OnAddSignal(ISignalDescriptionSet parent, ISignalDescription item, string info, int position)
        {
            if (parent == this.signalDescriptionSet)
            {
                isAdding = true;
                AddSignal(item, position);
                // The table puts a row added into an occupied cell at its end, so the rows are laid
                // out again in set order, as after a delete.
                Restore(null);
                RefreshLayout();
                isAdding = false;
            }
        }

        /// <summary>
        /// Creates and shows a row for one signal and ignores signals that already have a row.
        /// DataSignal and the parent set are set before drawing. Rows start with an unsynchronized
        /// x axis. Outside initialization the shared range may only grow, the new pane copies the
        /// primary x scale, and the scrollbar is refitted.
        /// </summary>
        private void AddSignal(ISignalDescription dataSignal, int position)
        {
            if (signalDict.ContainsKey(dataSignal)) return;

            SignalDescriptionControl signalDescriptionControl = new SignalDescriptionControl();
            signalDescriptionControl.DataSignal = dataSignal;
            signalDescriptionControl.ParentSignalSet = this.SignalDescriptionSet;

            signalDescriptionControl.DrawSignal(initializing);

            // Places the row in column 0 at the given table row.
            tableLayoutPanel1.Controls.Add(signalDescriptionControl, 0, position);
            // The first row ever added becomes the primary row, so FirstSyncPane below is not
            // null.
            if (firstControl == null) firstControl = signalDescriptionControl;
            signalDescriptionControl.ParentSetControl = this;

            signalDescriptionControl.UpdateSignalDescriptionDisplayWithoutCaptionRefresh();
            signalDescriptionControl.SetSynchronizedXAxis(false);

            signalDict.Add(dataSignal, signalDescriptionControl);

            if (!initializing)
            {

                SetScrollRangeFromData(Math.Max(maxXValue, signalDescriptionControl.MaxXValue), Math.Max(yAxisSpace, signalDescriptionControl.GetMinYAxisSpace()), false);


                SignalPane pane = FirstSyncPane();
                if (pane != signalDescriptionControl.SignalPane)
                {
                    ViewHelper.Synchronize(pane, signalDescriptionControl.SignalPane);

                }
                signalDescriptionControl.AxisChange();

                SetXScroll(FirstSyncPane());

                Invalidate(true);
            }
        }
        #endregion

        #region Scrolling and Zooming
        private void UpdateLayoutSettings()
        {
        }

        /// <summary>
        /// Must be called once after construction; the constructor does not subscribe to stimulus
        /// events.
        /// </summary>
        public void Init()
        {
            RegisterEvents();
        }

        private void hScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            UpdateScaleScroll(e.NewValue, true);
        }

        /// <summary>
        /// ViewHelper.HandleScroll maps the scrollbar value onto the primary x scale within the
        /// shared range, with LargeChange as the page size. The scrollbar is then refitted and the
        /// scale copied to all synchronized panes. Without a primary pane nothing happens.
        /// </summary>
        private void UpdateScaleScroll(int newValue, bool refresh)
        {
            SignalPane primaryPane = FirstSyncPane();

            if (primaryPane != null)
            {
                ViewHelper.HandleScroll(primaryPane.XAxis, newValue, _xScrollRange.Min,
                    _xScrollRange.Max, hScrollBar1.LargeChange, primaryPane.XAxis.Scale.IsReverse);

                SetXScroll(primaryPane);

                ApplyToAllPanes(primaryPane, refresh);
            }
        }

        /// <summary>
        /// Scroll the x axis so that the given value is centered
        /// </summary>
        /// <param name="xValue"></param>
        public void ScrollXAxis(double xValue)
        {
            // Keeps the visible width and moves the window so xValue sits in the middle, clamping
            // the left edge at 0. Example: scale 10 to 30 and xValue 5 give a minimum of -5,
            // clamped to 0, so the view becomes 0 to 20.
            SignalPane pane = FirstSyncPane();
            var scale = pane.XAxis.Scale;
            double range = scale.Max - scale.Min;
            double min = xValue - range / 2;

            if (min < 0)
                min = 0;

            scale.Min = min;
            scale.Max = min + range;

            SetXScroll(pane);

            ApplyToAllPanes(pane, true);
        }

        #endregion

        #region Overridings
        /// <summary>
        /// Messages with code 33 are dropped without base handling. Code 15 first refits the
        /// scrollbar through CustomPaint and then paints as usual.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 33)
                return;

            if (m.Msg == 15)
            {
                CustomPaint();
                base.WndProc(ref m);
            }

            else
                base.WndProc(ref m);
        }
        #endregion

        #region Export related functions
        /// <summary>
        /// Refits the scrollbar to the primary pane on every paint, so its thumb follows scale
        /// changes made outside this control. It does nothing while there are no rows.
        /// </summary>
        private void CustomPaint()
        {
            if (signalDict.Count <= 0)
                return;

            GraphPane pane = FirstSyncPane() as GraphPane;

            if ((hScrollBar1 == null) || (pane == null))
            {
                hScrollBar1.Enabled = false;

                return;
            }

            SetXScroll(pane);

        }
        #endregion

        #region ScrollBar
        /// <summary>
        /// A null pane disables the scrollbar; otherwise ViewHelper.SetScroll maps the pane's x
        /// axis onto it over the shared range.
        /// </summary>
        public void SetXScroll(GraphPane primaryPane)
        {
            if (primaryPane == null)
            {
                hScrollBar1.Enabled = false;

                return;
            }

            ViewHelper.SetScroll(hScrollBar1, primaryPane.XAxis, _xScrollRange.Min, _xScrollRange.Max, true);
        }
        #endregion


        /// <summary>
        /// Copies the primary x scale to every other synchronized pane and gives all panes the
        /// common y axis width. Axes are recomputed afterwards because the scale changed. refresh
        /// true repaints at once; false only invalidates.
        /// </summary>
        public void ApplyToAllPanes(SignalPane primaryPane, bool refresh)
        {
            foreach (SignalDescriptionControl control in signalDict.Values)
            {
                if (control.SignalPane != primaryPane && control.IsSynchronizedXAxis)
                {
                    ViewHelper.Synchronize(primaryPane, control.SignalPane);
                }

                control.SignalPane.YAxis.MinSpace = yAxisSpace;

                //Recalc headers, because scrollbar changes
                control.AxisChange();
            }

            if (refresh)
            {
                Refresh();
                return;
            }

            Invalidate(true);
        }

        /// <summary>
        /// With calculateNew the arguments are ignored and the maxima come from the synchronized
        /// rows only. A zero x maximum falls back to DefaultViewPeriod and leaves the scroll range
        /// as it was; a zero y width falls back to 35. Example: synchronized rows ending at 8 and
        /// 12 give a scroll range of 0 to 12.
        /// </summary>
        private void SetScrollRangeFromData(double actXValueMax, float actYAxisMinSpace, bool calculateNew)
        {
            if (calculateNew)
            {
                actXValueMax = 0.0;
                actYAxisMinSpace = 0.0f;

                foreach (SignalDescriptionControl control in signalDict.Values)
                {
                    if (!control.IsSynchronizedXAxis)
                        continue;

                    actXValueMax = Math.Max(control.MaxXValue, actXValueMax);
                    actYAxisMinSpace = Math.Max(control.GetMinYAxisSpace(), actYAxisMinSpace);
                }
            }

            if (actXValueMax == 0)
                actXValueMax = ViewHelper.DefaultViewPeriod;
            else
            {
                this._xScrollRange.Min = 0;
                this._xScrollRange.Max = actXValueMax;

                this._xScrollRange.IsScrollable = true;

            }
            if (actYAxisMinSpace == 0)
                actYAxisMinSpace = 35.0f;

            yAxisSpace = actYAxisMinSpace;
            maxXValue = actXValueMax;

        }

        /// <summary>
        /// Sets the primary pane to show 0 up to the new period, then scrolls to the current
        /// scrollbar value, which moves the window into place and syncs the other panes. It expects
        /// a primary pane to exist.
        /// </summary>
        public void UpdateViewPeriod(double actViewPeriod, bool refresh)
        {
            this.actViewPeriod = actViewPeriod;
            SignalPane primarySyncPane = FirstSyncPane();
            primarySyncPane.XAxis.Scale.Min = 0;
            primarySyncPane.XAxis.Scale.Max = this.actViewPeriod;
            primarySyncPane.AxisChange();
            primarySyncPane.OnScaleMinMaxChanged();

            this.UpdateScaleScroll(hScrollBar1.Value, refresh);
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The ratio of scrollbar maximum to page value is the zoom factor. Example: Maximum 1000
        /// and Pagevalue 250 give 4, so a range maximum of 20 shows 5 x units.
        /// </summary>
        private void hScrollBar1_RangeChanged(object sender, EventArgs e)
        {
            double numerator = hScrollBar1.Maximum;
            double div = hScrollBar1.Pagevalue;
            double factor = numerator/div;
            this.UpdateViewPeriod(_xScrollRange.Max / factor, true);
        }

        /// <summary>
        /// Empties and hides the table, then docks the given row alone over this control with no
        /// height limit. It becomes the primary row, and the range comes from that row only.
        /// Restore with the same row undoes this.
        /// </summary>
        internal void Maximize(SignalDescriptionControl signalDescriptionControl)
        {
            tableLayoutPanel1.Controls.Clear();
            tableLayoutPanel1.RowStyles.Clear();
            tableLayoutPanel1.Visible = false;
            signalDescriptionControl.MaximumSize = new Size(0, 0);
            signalDescriptionControl.SignalPane.Margin.Bottom = 20;
            firstControl = signalDescriptionControl;
            this.SetScrollRangeFromData(signalDescriptionControl.MaxXValue, signalDescriptionControl.GetMinYAxisSpace(), false);
            this.Controls.Add(signalDescriptionControl);
            signalDescriptionControl.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Rebuilds the table in set order. Each signal in the set must already have a row,
        /// otherwise the dictionary lookup throws. The table is shrunk to 10 high and 20 wide and undocked
        /// first so that docking it again forces a full layout.
        /// </summary>
        internal void Restore(SignalDescriptionControl signalDescriptionControl)
        {
            tableLayoutPanel1.Controls.Clear();

            int count = signalDescriptionSet.Count;
            // Takes the maximized row off this control so it can be added back to the table with
            // the others.
            if (signalDescriptionControl != null)
                this.Controls.Remove(signalDescriptionControl);

            tableLayoutPanel1.Dock = DockStyle.None;

            

            //Force the refresh; wide enough for the vertical scroll bar, else Mono gives the
            //horizontal one a negative range and throws when it hides it again.
            tableLayoutPanel1.Height = 10;
            tableLayoutPanel1.Width = 20;

            tableLayoutPanel1.Visible = true;
            for (int i = 0; i < count; i++)
            {
                SignalDescriptionControl control = signalDict[signalDescriptionSet[i]];

                // A narrow start width and a height cap of one default row let the fill-docked
                // table size every row the same.
                control.Width = 10;
                control.MaximumSize = new Size(2000, (int)ViewHelper.DefaultSignalHeigth);
                control.SignalPane.Margin.Bottom = 5;
                tableLayoutPanel1.Controls.Add(control, 0, i);

                // Runs for each row added, so the primary row is always picked from the rows
                // placed so far.
                this.UpdateFirstSyncControl();
            }

            tableLayoutPanel1.Dock = DockStyle.Fill;
            // Docks the formerly maximized row at the top after it has been added back to the
            // table.
            if (signalDescriptionControl != null)
                signalDescriptionControl.Dock = DockStyle.Top;

            // Reapplies the current range values without recomputing them from the rows.
            this.SetScrollRangeFromData(maxXValue, yAxisSpace, false);
        }

       

        public EditSignalDescriptionSet CreateEditSignalDescriptionSet()
        {
            return new EditSignalDescriptionSet(this);
        }

        /// <summary>
        /// Uses the table's control order. With fewer than two rows a row counts as both first and
        /// last.
        /// </summary>
        internal bool IsFirstControl(SignalDescriptionControl signaldescriptionControl)
        {
            bool isFirtControl = true;
            TableLayoutControlCollection controls = this.tableLayoutPanel1.Controls;
            if (controls.Count >= 2)
            {
                isFirtControl = controls.IndexOf(signaldescriptionControl) == 0;
            }

            return isFirtControl;

        }

        internal bool IsLastControl(SignalDescriptionControl signaldescriptionControl)
        {
            bool isLastControl = true;
            TableLayoutControlCollection controls = this.tableLayoutPanel1.Controls;
            if (controls.Count >= 2)
            {
                isLastControl = controls.IndexOf(signaldescriptionControl) == controls.Count - 1;
            }

            return isLastControl;
        }

        /// <summary>
        /// Moves a row one place up or down in the table's control collection only; the set order
        /// is not changed here. Moves past either end are ignored.
        /// </summary>
        internal void MoveSignalControl(SignalDescriptionControl signalDescriptionControl, bool moveUp)
        {
            TableLayoutControlCollection controls = this.tableLayoutPanel1.Controls;
            if (controls.Count < 2)
                return;

            int currentIndex = controls.IndexOf(signalDescriptionControl);
            if (moveUp && currentIndex > 0)
            {
                int newIndex = currentIndex - 1;
                controls.SetChildIndex(signalDescriptionControl, newIndex);
            }
            else if (!moveUp && currentIndex < controls.Count - 1) // move down
            {
                int newIndex = currentIndex + 1;
                controls.SetChildIndex(signalDescriptionControl, newIndex);
            }
            else
                return;
        }

        /// <summary>
        /// Completes a drop. A new signal gets a generated name unique in this set and is appended
        /// or inserted at the insertion point, then selected. A selection is copied or moved, its
        /// saved signals go back in at the insertion point or the end, and names already in the set
        /// are replaced. Afterwards the insertion point, the dragging flag and auto scroll are
        /// reset.
        /// </summary>
        internal void HandleDragDrop(DragEventArgs e, bool copyState)
        {
            DragData dragData = ViewController.Instance.ViewDragData;
            if (dragData.DragDataType == DragData.DragDataTypes.NewSignal)
            {
                ISignalDescription signal;
                if (!dragData.IsOperationSignal)
                    signal = ViewController.Instance.StimulusAccess.CreateSegmentSignal(ViewHelper.GenerateNewSignalName(signalDescriptionSet));
                else
                    signal = ViewController.Instance.StimulusAccess.CreateOperationSignal(ViewHelper.GenerateNewSignalName(signalDescriptionSet));
                

                int insertionPosition = ViewController.Instance.GetSignalInsertionPosition();
                if (insertionPosition == -1)
                {
                    DoAddSignal(signal, true);
                }
                else
                {
                    DoInsertSignal(signal, insertionPosition, true);
                }

            }
            else if (dragData.DragDataType == DragData.DragDataTypes.SignalSelection)
            {

                SignalSelection selection = ViewController.Instance.ViewDragData.DragDropSignalSelection;

                if (selection == null)
                    return;

                // True when the dragged selection's row belongs to this set, which makes the move
                // a reorder within the set.
                bool controlContained = signalDict.ContainsValue(selection.SelectionControl);

                int insertionPosition = ViewController.Instance.GetSignalInsertionPosition();

                if (copyState)
                {
                    selection.CopySelection(controlContained);
                }
                else
                {
                    if (controlContained)
                    {
                        selection.SaveSelectionData();

                        // Removing the moved signals shifts later positions up. Example: two
                        // signals taken from position 1 and dropped at 5 are reinserted at 3.
                        if (insertionPosition > selection.GetSignalPosition())
                        {
                            insertionPosition -= selection.SavedSignals.Count;
                        }
                    }
                    else
                    {
                        //Save the selection before creating a copy, because the copied control should
                        //be PaneCurve compatible
                        selection.CopySelection(controlContained);
                    }

                    selection.RemoveSelectedObjects(controlContained);
                }

                CurrentContext.Instance.Clear();

                // The saved signals are inserted in reverse at a fixed position, so they end up in
                // their original order; appended, they go in order.
                for (int i = selection.SavedSignals.Count - 1; i >= 0; i--)
                {
                    // Example: with three saved signals and no insertion point, i counts 2, 1, 0
                    // and picks indices 0, 1, 2.
                    ISignalDescription signal = selection.SavedSignals[insertionPosition > -1 ? i : selection.SavedSignals.Count - 1 - i];

                    //Check name conflict
                    if (signalDescriptionSet.Contains(signal.Name))
                    {
                        signal.Name = ViewHelper.GenerateNewSignalName(signalDescriptionSet);
                    }

                    if (insertionPosition > -1)
                    {
                        DoInsertSignal(signal, insertionPosition, false);
                    }
                    else
                    {
                        DoAddSignal(signal, false); 
                    }
                }
            }

            ViewController.Instance.SetSignalInsertionPoint(-1);
            ViewController.Instance.IsDragging = false;
            StopAutoScroll();
        }

        /// <summary>
        /// Pastes copies of the global selection's saved signals, each under a new name. Positions
        /// increase as signals are inserted, so they keep their order; without an insertion point
        /// they are appended.
        /// </summary>
        private void DoInsertCurrentContext()
        {
            SignalSelection globalSelection = CurrentContext.Instance.GetSelectionObject();

            if (globalSelection != null)
            {

                int insertionPosition = ViewController.Instance.GetSignalInsertionPosition();
                // Copies keep their internal links only when the source row belongs to this set.
                // Any operation signal lacking an operand clears the flag for itself and every
                // later signal.
                bool controlContained = this == globalSelection.SavedSelectionControl.ParentSetControl;
                for (int i = 0; i < globalSelection.SavedSignals.Count; i++)
                {
                    ISignalDescription signal = globalSelection.SavedSignals[i];

                    IOperationSignalDescription operation;
                    if (signal is IOperationSignalDescription)
                    {   
                        operation = (IOperationSignalDescription)signal;
                        controlContained &= (operation.LeftSignal != null && operation.RightSignal != null);
                    }

                    ISignalDescription newSignal = ViewController.Instance.StimulusAccess.CopySignalDescription(signal, controlContained);

                    newSignal.Name = ViewHelper.GenerateNewSignalName(signalDescriptionSet);

                    if (insertionPosition == -1)
                    {
                        DoAddSignal(newSignal, false);
                    }
                    else
                    {
                        DoInsertSignal(newSignal, insertionPosition++, false);
                    }
                }
            }
        }

        /// <summary>
        /// Only Paste is handled; other command IDs do nothing.
        /// </summary>
        internal void DoCommand(CommandIDs commandID)
        {
            switch (commandID)
            {
                case CommandIDs.Paste:
                    DoInsertCurrentContext();
                    break;
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Also disposes the auto scroll timer, so no tick invokes on a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && autoScrollTimer != null)
            {
                autoScrollTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The scrollbar is docked at the bottom and the table fills the rest, adding rows as
        /// needed and scrolling vertically. The scrollbar's Scroll event pans the x axis and its
        /// RangeChanged event zooms it.
        /// </summary>
        private void InitializeComponent()
        {
            this.hScrollBar1 = new CustomScrollbar();
            this.contextMenuStrip1 = new ContextMenuStrip();
            this.tableLayoutPanel1 = new SetTableLayoutPanel();
            this.SuspendLayout();
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Dock = DockStyle.Bottom;
            this.hScrollBar1.Location = new Point(0, 216);
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new Size(159, 18);
            this.hScrollBar1.TabIndex = 0;
            this.hScrollBar1.RangeChanged += new EventHandler(this.hScrollBar1_RangeChanged);
            this.hScrollBar1.Scroll += new ScrollEventHandler(this.hScrollBar1_Scroll);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(153, 26);
            this.contextMenuStrip1.Opening += new CancelEventHandler(this.contextMenuStrip1_Opening);
            this.contextMenuStrip1.Closed += new ToolStripDropDownClosedEventHandler(this.contextMenuStrip1_Closed);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ImeMode = ImeMode.NoControl;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.MinimumSize = new Size(0, 200);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Size = new Size(159, 200);
            this.tableLayoutPanel1.TabIndex = 1;
            this.tableLayoutPanel1.ContextMenuStrip = this.contextMenuStrip1;
            this.tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            this.tableLayoutPanel1.AutoScroll = true;
            // 
            // SignalDescriptionSetControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.hScrollBar1);
            this.DoubleBuffered = true;
            this.Name = "SignalDescriptionSetControl";
            this.Size = new Size(159, 234);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
