using System;
using System.Drawing;
using System.Windows.Forms;
using torneTec.SignalEditor.ViewLibrary;
using HILAPI.torneTec.Extensions;

using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// 多个View的控制器类，负责总体控制多个ViewUc操作。该类为单实例。
    /// This is the controller for multiple ViewUc and processes general control for the ViewUc operations.
    /// There is one instance of this class only.
    /// </summary>
    public class ViewController
    {
        #region 事件

        /// <summary>
        /// Each delegate stays null until something subscribes, so every raise site below checks
        /// for null before invoking.
        /// </summary>
        private EventHandler actSignalGeneratorChanged;
        private EventHandler actSignalSetChanged;
        private EventHandler onBeginMappingProcedure;
        private EventHandler onEndMappingProcedure;
        private EventHandler onUpdateMappingProcedure;

        /// <summary>
        /// The active signal generator view changed event.
        /// </summary>
        public event EventHandler ActiveSignalGeneratorChanged
        {
            add { actSignalGeneratorChanged += value; }
            remove { actSignalGeneratorChanged -= value; }
        }

        /// <summary>
        /// The active signal set view changed event.
        /// </summary>
        public event EventHandler ActiveSignalSetChanged
        {
            add { actSignalSetChanged += value; }
            remove { actSignalSetChanged -= value; }
        }

        /// <summary>
        /// Is sent at the beginning of a mapping procedure.
        /// It is called before any signal change event.
        /// </summary>
        public event EventHandler OnBeginMappingProcedure
        {
            add { onBeginMappingProcedure += value; }
            remove { onBeginMappingProcedure -= value; }
        }

        /// <summary>
        /// Sent at the end of a mapping procedure to indicate that all signals are updated
        /// and the old ones have been unmapped.
        /// Another call of OnUpdateMappingProcedure is not necessary for these signal changes.
        /// </summary>
        public event EventHandler OnEndMappingProcedure
        {
            add { onEndMappingProcedure += value; }
            remove { onEndMappingProcedure -= value; }
        }

        /// <summary>
        /// Sent after signal changes during the mapping procedure, to get graphical updates of the signal editor.
        /// </summary>
        public event EventHandler OnUpdateMappingProcedure
        {
            add { onUpdateMappingProcedure += value; }
            remove { onUpdateMappingProcedure -= value; }
        }

        #endregion

        #region fields & propeties

        private IAdapter adapter = null;
        /// <summary>
        /// Gets or sets the adapter.
        /// </summary>
        /// <value>The adapter.</value>
        public IAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; }
        }


        private static ViewController instance;
        /// <summary>
        /// 唯一实例
        /// </summary>
        public static ViewController Instance
        {
            // The object is created on the first access and then reused. ShutDown clears its
            // fields but keeps the object, so Instance still returns it afterwards.
            get 
            {
                if (instance == null)
                {
                    instance = new ViewController();
                }
                return instance; 
            }
        }
        
        private IStimulusAccess stimulusAccess;
        /// <summary>
        /// 信号编辑器访问接口，应该在刚开始时进行设置
        /// </summary>
        public IStimulusAccess StimulusAccess
        {
            get { return stimulusAccess; }
            // Every assignment re-runs Init, which initialises ViewHelper, even when the same or a
            // null value is assigned.
            set 
            { 
                stimulusAccess = value;
                Init();
            }
        }

        private IStimulusEvents stimulusEvents;
        /// <summary>
        /// Gets or sets the stimulus events.
        /// </summary>
        /// <value>The stimulus events.</value>
        public IStimulusEvents StimulusEvents
        {
            get { return stimulusEvents; }
            set 
            { 
                // The same reference is also handed to the STAHelper singleton, so both hold the
                // event interface set here.
                stimulusEvents = value;
                STAHelper.Instance.StimulusEvents = stimulusEvents;
            }
        }
        
        private bool isSignalSelecting = false;
        /// <summary>
        /// 是否在选择信号
        /// </summary>
        public bool IsSignalSelecting
        {
            get { return isSignalSelecting; }
            set { isSignalSelecting = value; }
        }

        private bool isMultiSelection = false;
        /// <summary>
        /// 是否在进行多选择
        /// </summary>
        public bool IsMultiSelection
        {
            get { return isMultiSelection; }
            set { isMultiSelection = value; }
        }

        private bool isRangeSelection = false;
        /// <summary>
        /// 是否在进行区域选择
        /// </summary>
        public bool IsRangeSelection
        {
            get { return isRangeSelection; }
            set { isRangeSelection = value; }
        }

        private bool isDragging = false;
        /// <summary>
        /// 是否在拖拽
        /// </summary>
        public bool IsDragging 
        {
            get { return isDragging; }
            set { isDragging = value; }
        }

        private bool isSegmentSelecting = false;
        /// <summary>
        /// 是否在进行Segment拖拽
        /// </summary>
        public bool IsSegmentSelecting
        {
            get { return isSegmentSelecting; }
            set { isSegmentSelecting = value; }
        }

        /// <summary>
        /// Zoom, select and pan share this one field, so the modes are mutually exclusive. The
        /// editor starts in Select mode.
        /// </summary>
        private ViewMouseMode mouseMode = ViewMouseMode.Select;
        /// <summary>
        /// 判断鼠标模式是否为缩放鼠标
        /// </summary>
        public bool MouseIsZooming
        {
            get { return mouseMode == ViewMouseMode.Zoom; }
            set 
            {
                // Clearing the zoom flag always switches to Select, even when the current mode is
                // Panning.
                if (value)
                {
                    mouseMode = ViewMouseMode.Zoom;
                }
                else
                {
                    mouseMode = ViewMouseMode.Select;
                }
            }
        }

        /// <summary>
        /// 判断鼠标模式是否为漫游鼠标
        /// </summary>
        public bool MouseIsPanning
        {
            get { return mouseMode == ViewMouseMode.Panning; }
        }

        /// <summary>
        /// 判断鼠标模式是否为选择鼠标
        /// </summary>
        public bool MouseIsSelecting
        {
            get { return mouseMode == ViewMouseMode.Select; }
        }

        /// <summary>
        /// 获取鼠标的模式
        /// </summary>
        public ViewMouseMode MouseMode
        {
            get { return mouseMode; }
        }

        private DragData viewDragData;
        /// <summary>
        /// Gets or sets the ViewUc drag data.
        /// </summary>
        /// <value>The ViewUc drag data.</value>
        public DragData ViewDragData
        {
            get { return viewDragData; }
            set { viewDragData = value; }
        }

        private SignalDescriptionSetControl activeView = null;
        /// <summary>
        /// 获取当前激活的视图
        /// </summary>
        public SignalDescriptionSetControl ActiveView
        {
            get { return activeView; }
            set 
            {
                // The insertion point resets to append only when a different view is assigned.
                // Reassigning the same view keeps the pending position.
                if (activeView != value)
                {
                    SetSignalInsertionPoint(-1);
                }                
                activeView = value;
                
                // Both change events fire on every assignment, including the same view or null.
                // They fire after the field is updated, so handlers already see the new ActiveView
                // and ActiveSignalGenerator.
                if (actSignalGeneratorChanged != null)
                {
                    actSignalGeneratorChanged(this, null);
                }
                if (actSignalSetChanged != null)
                {
                    actSignalSetChanged(this, null);
                }
                
                // Auto-Release object selection if view is being hided
                if (value == null) { Adapter.Properties.SelectObjects(null); } // Release object selection
            }
        }

        /// <summary>
        /// 获取当前激活的ViewUc所显示的信号生成器
        /// </summary>
        public ISignalGenerator ActiveSignalGenerator
        {
            get
            {
                if (activeView != null)
                {
                    return activeView.SignalGenerator;
                }
                return null;
            }
        }

        /// <summary>
        /// Return the current stimulus (signal description set) within the active view.
        /// </summary>
        public ISignalDescriptionSet ActiveSignalDescriptionSet
        {
            get
            {
                if (activeView != null)
                {
                    return activeView.SignalDescriptionSet;
                }
                return null;
            }
        }

        public IInteractive highLightObject;
        private HighlightArea highlightArea;

        /// <summary>
        /// Reads the same object as the public field. SetHighlightObject sets it together with the
        /// area that RefreshHighlightObject passes to GetBoundsRectangle.
        /// </summary>
        public IInteractive HighLightObject
        {
            get { return highLightObject; }
        }

        private bool enableXZoom = true;
        /// <summary>
        /// Gets or sets a value indicating whether [enable X zoom].
        /// </summary>
        /// <value><c>true</c> if [enable X zoom]; otherwise, <c>false</c>.</value>
        public bool EnableXZoom
        {
            get { return enableXZoom; }
            set { enableXZoom = value; }
        }

        private bool enableYZoom = true;
        /// <summary>
        /// Gets or sets a value indicating whether [enable Y zoom].
        /// </summary>
        /// <value><c>true</c> if [enable Y zoom]; otherwise, <c>false</c>.</value>
        public bool EnableYZoom
        {
            get { return enableYZoom; }
            set { enableYZoom = value; }
        }

        private bool enableHPanning = true;
        /// <summary>
        /// 水平移动
        /// </summary>
        public bool EnableHPanning
        {
            get { return enableHPanning; }
            set { enableHPanning = value; }
        }

        private bool enableVPanning = true;
        /// <summary>
        /// 垂直移动
        /// </summary>
        public bool EnableVPanning
        {
            get { return enableVPanning; }
            set { enableVPanning = value; }
        }

        #endregion

        #region 处理Event方法

        /// <summary>
        /// 刷新高亮对象
        /// </summary>
        /// <param name="g"></param>
        public void RefreshHighlightObject(Graphics g)
        {
            Brush brush;
            // Nothing is drawn while no highlight object is set. Alpha 100 of 255 gives roughly 39
            // percent opacity, so the content under the rectangle stays visible.
            if (highLightObject != null)
            {
                brush = new SolidBrush(Color.FromArgb(100, Color.Red));
                g.FillRectangle(brush, highLightObject.GetBoundsRectangle(highlightArea));
                brush.Dispose();
            }
        }

        #endregion

        #region 保存与读取其他信息方法

        /// <summary>
        /// Any value of zero or more is an index in the signal list. Minus one means the next
        /// signal is appended.
        /// </summary>
        private int signalInsertionPosition = -1; // Position where signal is inserted( -1 = append )

        /// <summary>
        /// Sets the position where the next signal is inserted (-1 = add at end).
        /// </summary>
        /// <param name="position">Position where the next signal is inserted (-1 = add at end).</param>
        public void SetSignalInsertionPoint(Int32 position) { signalInsertionPosition = position; }

        /// <summary>
        /// Gets the sinal insertion position. (-1 = insert at end)
        /// </summary>
        /// <returns></returns>
        public Int32 GetSignalInsertionPosition() { return signalInsertionPosition; }

        /// <summary>
        /// 设置高亮对象
        /// </summary>
        /// <param name="highLightObject"></param>
        public void SetHighlightObject(IInteractive highLightObject, HighlightArea highlightArea)
        {
            this.highLightObject = highLightObject;
            this.highlightArea = highlightArea;
        }

        /// <summary>
        /// The constructor is protected, so code outside this class hierarchy has to go through
        /// Instance.
        /// </summary>
        protected ViewController() { }

        private SegmentInsertionPoint actIsertionPoint;
        /// <summary>
        /// Gets the act insertion point.
        /// </summary>
        /// <value>The act insertion point.</value>
        public SegmentInsertionPoint ActInsertionPoint { get { return actIsertionPoint; } }

        /// <summary>
        /// Sets the highlight insertion point.
        /// </summary>
        /// <param name="newInsertionPoint">The new insertion point.</param>
        public void SetHighlightInsertionPoint(SegmentInsertionPoint newInsertionPoint)
        {
            // The previous point is unhighlighted before it is replaced, so at most one tracked
            // point shows the highlight. Passing null only clears it.
            if (actIsertionPoint != null)
            {
                actIsertionPoint.Highlight(false);
            }
            actIsertionPoint = newInsertionPoint;
            if (newInsertionPoint != null)
            {
                newInsertionPoint.Highlight(true);
            }
        }

        /// <summary>
        /// Removes the actual highlight insertion point after setting its highlight state.
        /// </summary>
        /// <param name="hightlight">The highlight state applied to the insertion point before it is removed.</param>
        public void SetHighlightInsertionPoint(bool hightlight)
        {
            // The given state is applied and then the point is forgotten. Passing true leaves the
            // point drawn as highlighted, and a later call of the other overload will not switch
            // it off.
            if (actIsertionPoint != null)
            {
                actIsertionPoint.Highlight(hightlight);
                actIsertionPoint = null;
            }
        }

        #endregion
        
        /// <summary>
        /// Shuts down. 在窗体退出时或引用该静态类结束时要进行的操作
        /// </summary>
        public void ShutDown()
        {
            // The fields are written directly instead of through ActiveView. This raises no change
            // events and does not touch Adapter.Properties, which is already released here.
            MessageAdapter.Instance.Disconnect();
            activeView = null;
            actIsertionPoint = null;
            adapter = null;
            stimulusAccess = null;
            stimulusEvents = null;
            highLightObject = null;

            CurrentContext.Instance.ShutDown();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            ViewHelper.Instance.Init();
        }

        /// <summary>
        /// Scroll the segment to the view
        /// </summary>
        /// <param name="segment">The segment.</param>
        public void ScrollSegmentToView(ISignalSegment segment)
        {
            // This requires stimulusAccess and ActiveView to be set. It acts only when the segment
            // belongs to the set shown in the active view, and does nothing otherwise.
            ISegmentSignalDescription signal = stimulusAccess.GetParentSignal(segment);
            ISignalDescriptionSet curAccessSignalDescSet = stimulusAccess.GetParentSet(signal);
            ISignalDescriptionSet curViewSignalDesSet = this.ActiveView.SignalDescriptionSet;

            // The two sets are compared as object references, not by content.
            if (curViewSignalDesSet == curAccessSignalDescSet)
            {
                // The current selection is cleared first, so the scrolled-to segment ends up as
                // the only selection.
                CurrentContext.Instance.Clear();
                ActiveView.SignalDict[signal].SelectSegment(segment);
                ActiveView.SignalDict[signal].ScrollSegmentToView(segment);
            }

        }

        #region 选中指令

        /// <summary>
        /// 执行某命令
        /// </summary>
        /// <param name="commandID"></param>
        public void OnCommand(CommandIDs commandID)
        {
            // The three mode commands and the two zoom-lock toggles are handled here. Every other
            // command is passed to CurrentContext.
            switch (commandID)
            {
                case CommandIDs.ZoomMode:	// (Standard)mouse mode
                    mouseMode = ViewMouseMode.Zoom;
                    break;
                case CommandIDs.SelectMode:	// (Standard)mouse mode
                    mouseMode = ViewMouseMode.Select;
                    break;
                case CommandIDs.PanMode:	// (Standard)mouse mode
                    mouseMode = ViewMouseMode.Panning;
                    break;
                // Each call flips the flag, so sending the command twice restores the previous
                // state.
                case CommandIDs.ZoomFixX:
                    this.EnableXZoom = !this.EnableXZoom;
                    break;
                case CommandIDs.ZoomFixY:
                    this.EnableYZoom = !this.EnableYZoom;
                    break;
                case CommandIDs.ShowProperties:
                    // Bring properties window to front
                    this.Adapter.Properties.BringToFront();
                    break;
                default:
                    CurrentContext.Instance.DoCommand(commandID);
                    break;
            }
        }

        /// <summary>
        /// Determines whether [is command allowed] [the specified command ID].
        /// </summary>
        /// <param name="commandID">The command ID.</param>
        /// <returns>
        /// <c>true</c> if [is command allowed] [the specified command ID]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCommandAllowed(CommandIDs commandID)
        {
            // Allowed states come only from CurrentContext, including for the commands that
            // OnCommand handles itself.
            return CurrentContext.Instance.IsCommandAllowed(commandID);
        }

        /// <summary>
        /// This appends to whatever menuStrip already holds. Checked and enabled states are read
        /// once here, so the menu has to be rebuilt to reflect later changes. Each item's Tag
        /// carries the CommandIDs value that CurrentContextMenuClick dispatches.
        /// </summary>
        internal void CreateGlobalContextMenu(ContextMenuStrip menuStrip)
        {
            ToolStripMenuItem item;

            // adding plot functions
            item = new ToolStripMenuItem(Resources.IDS_Menu_ZoomMode, Resources.IMG_Zoom, CurrentContextMenuClick);
            item.Checked = (ViewController.Instance.MouseMode==ViewMouseMode.Zoom);
            item.Tag = CommandIDs.ZoomMode;
            menuStrip.Items.Add(item);
            item = new ToolStripMenuItem(Resources.IDS_Menu_SelectMode, Resources.IMG_Pointer, CurrentContextMenuClick);
            item.Checked = (ViewController.Instance.MouseMode == ViewMouseMode.Select);
            item.Tag = CommandIDs.SelectMode;
            menuStrip.Items.Add(item);
            item = new ToolStripMenuItem(Resources.IDS_Menu_HandMode, Resources.IMG_Hand, CurrentContextMenuClick);
            item.Checked = (ViewController.Instance.MouseMode == ViewMouseMode.Panning);
            item.Tag = CommandIDs.PanMode;
            menuStrip.Items.Add(item);
            // A "-" text entry is added to the strip as a separator.
            menuStrip.Items.Add("-");
            item = new ToolStripMenuItem(Resources.IDS_Menu_Cut, Resources.IMG_Cut, CurrentContextMenuClick);
            item.Enabled = CurrentContext.Instance.IsCommandAllowed(CommandIDs.Cut);
            item.Tag = CommandIDs.Cut;
            item.ShortcutKeys = Keys.Control | Keys.X;
            menuStrip.Items.Add(item);
            item = new ToolStripMenuItem(Resources.IDS_Menu_Copy, Resources.IMG_Copy, CurrentContextMenuClick);
            item.Enabled = CurrentContext.Instance.IsCommandAllowed(CommandIDs.Copy);
            item.Tag = CommandIDs.Copy;
            item.ShortcutKeys = Keys.Control | Keys.C;
            menuStrip.Items.Add(item);
            item = new ToolStripMenuItem(Resources.IDS_Menu_Paste, Resources.IMG_Paste, CurrentContextMenuClick);
            item.Enabled = CurrentContext.Instance.IsCommandAllowed(CommandIDs.Paste);
            item.Tag = CommandIDs.Paste;
            item.ShortcutKeys = Keys.Control | Keys.V;
            menuStrip.Items.Add(item);
            item = new ToolStripMenuItem(Resources.IDS_Menu_Delete, Resources.IMG_Delete, CurrentContextMenuClick);
            item.Enabled = CurrentContext.Instance.IsCommandAllowed(CommandIDs.Delete);
            item.Tag = CommandIDs.Delete;
            item.ShortcutKeys = Keys.Delete;
            menuStrip.Items.Add(item);
            menuStrip.Items.Add("-");
            // The axis zoom locks can only be toggled in zoom mode. The check mark shows whether
            // zooming on that axis is enabled.
            item = new ToolStripMenuItem(Resources.IDS_Menu_Signal_ZoomY, null, CurrentContextMenuClick);
            item.Tag = CommandIDs.ZoomFixY;
            item.Checked = EnableYZoom;
            item.Enabled = ViewController.Instance.MouseIsZooming;
            menuStrip.Items.Add(item);
            item = new ToolStripMenuItem(Resources.IDS_Menu_Signal_ZoomX, null, CurrentContextMenuClick); 
            item.Checked = EnableXZoom;
            item.Tag = CommandIDs.ZoomFixX;
            item.Enabled = ViewController.Instance.MouseIsZooming;
            menuStrip.Items.Add(item);
        }

        private void CurrentContextMenuClick(object sender, EventArgs e)
        {
            // handling context menu actions
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            // Items without a CommandIDs tag are ignored, so other entries added to the same strip
            // do not reach OnCommand.
            if ((item != null) && (item.Tag is CommandIDs))
            {
                this.OnCommand((CommandIDs)item.Tag);
            }
        }
        #endregion

        #region Event invoke 方法

        /// <summary>
        /// 发送更新映射事件,如果映射没有终止，用户改变的信号仍要发送此事件
        /// </summary>
        public void SendUpdateMappingEvent()
        {
            // The sender is the active signal generator, which is null when no view is active.
            // Event arguments are always null.
            if (onUpdateMappingProcedure != null)
            {
                onUpdateMappingProcedure(ActiveSignalGenerator, null);
            }
        }

        /// <summary>
        /// Sends the on end mapping procedure.
        /// </summary>
        public void SendOnEndMappingProcedure()
        {
            // Subscribers expect this after the signal changes that follow
            // OnBeginMappingProcedure. No further update event is needed for those changes.
            if (onEndMappingProcedure != null)
            {
                onEndMappingProcedure(ActiveSignalGenerator, null);
            }
        }

        /// <summary>
        /// Sends the on begin mapping procedure.
        /// </summary>
        public void SendOnBeginMappingProcedure()
        {
            // This must be raised before any signal change of the mapping procedure.
            if (onBeginMappingProcedure != null)
            {
                onBeginMappingProcedure(ActiveSignalGenerator, null);
            }
        }

        #endregion
    }
}
