/*
 * Hosts a tool box that lists signal and segment types as tree nodes the user can drag into the
 * signal editor. The constructor creates the tool box, docks it to fill the control and fills it;
 * FillToolBox builds two top-level groups: one for the two signal kinds and one for twelve segment
 * kinds. Pressing F1 on the control opens a help page through the view controller's adapter.
 */
using System.Windows.Forms;
using torneTec.Visualization.Layouter;



namespace torneTec.SignalEditor.ViewLibrary {
    public class SegmentSelector : UserControl {

        private SignalEditorToolBox toolBox;


        /// <summary>
        /// The tool box is added to Controls and docked before FillToolBox runs. AllowDrop is
        /// cleared on this control only; drops on the tool box itself are refused by its own drag
        /// overrides.
        /// </summary>
        public SegmentSelector()
            : base() {
            this.toolBox = new SignalEditorToolBox();
            this.Controls.Add(this.toolBox);
            this.toolBox.Dock = DockStyle.Fill;
            this.FillToolBox();
            this.AllowDrop = false;
            this.HelpRequested += new HelpEventHandler(this.UserControl_HelpRequested);
    }

        void UserControl_HelpRequested(object sender, HelpEventArgs hlpevent) {
            // The help context id and this control's window handle are passed on to the help
            // access.
            ViewController.Instance.Adapter.HelpAccess.DisplayHelp(53506, this.Handle.ToInt32());
        }


        /// <summary>
        /// Both groups are expanded at the end so that every entry is visible when the control
        /// first appears.
        /// </summary>
        private void FillToolBox() {

            ToolBoxNode signalNode = new ToolBoxNode(Resources.IDS_Tool_SignalTypes, this.toolBox.RootNode);
            ToolBoxNode node = new ToolBoxNode(Resources.IDS_Tool_SegmentSignal, signalNode);
            node.SetIcon(Resources.ICO_SegmentSignal);

            ToolBoxNode operationSignal = new ToolBoxNode(Resources.IDS_Tool_OperationSignal, signalNode);
            operationSignal.SetIcon(Resources.ICO_OperationSignal);
            ToolBoxNode segmentNode = new ToolBoxNode(Resources.IDS_Tool_SegmentTypes, this.toolBox.RootNode);



            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Const, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Ramp, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.RampSlope, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Sin, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Saw, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Exp, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Idle, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Pulse, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Noise, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.SignalValue, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Operation, segmentNode);
            this.CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes.Loop, segmentNode);
            signalNode.Expand();
            segmentNode.Expand();
        }

        /// <summary>
        /// Segment nodes take their caption and icon from ViewHelper for the given segment type, so
        /// the tool box matches the names and images used elsewhere in the view.
        /// </summary>
        private void CreateNode(HILAPI.torneTec.Extensions.ExtendedSegmentTypes actType, ToolBoxNode parentNode) {
            ToolBoxNode actNode = new ToolBoxNode(ViewHelper.GetSegmentString(actType), parentNode);
            actNode.SetIcon(ViewHelper.GetSegmentImage(actType));
        }


    }
}
