/*
 * Tool box used by the segment selector: dragging an entry hands its text to drop targets under a
 * fixed data format, while the tool box itself rejects every drop and ignores right mouse
 * releases.
 */
using System;
using System.Windows.Forms;
using torneTec.Visualization.Layouter;


namespace torneTec.SignalEditor.ViewLibrary {
    public class SignalEditorToolBox : ToolBox {

        public static String FormatString = "SignalEditorToolBox";

        public SignalEditorToolBox()
            : base() {

        }

        /// <summary>
        /// No drag data is created when the read-only feature check returns true. Otherwise the
        /// hot-tracked entry's text travels under the FormatString format, which drop targets use
        /// to recognise a tool box item.
        /// </summary>
        protected override void StartDrag() {
            base.StartDrag();
            if (ViewController.Instance.Adapter.CheckFeature.CheckFeatureReadOnlyHandling()) {
                return;
            }
            DataObject data = new DataObject(SignalEditorToolBox.FormatString, base.HotTrackElement.Text);

            Console.WriteLine("StartDrag");
            ViewController.Instance.IsDragging = false;
            base.DoDragDrop(data, DragDropEffects.Move);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            // Right-button releases never reach the base handler.
            if (e.Button != MouseButtons.Right) {
                base.OnMouseUp(e);
            }
        }

        protected override void OnDragEnter(DragEventArgs e) {
            base.OnDragEnter(e);
            // Setting the effect to None here and in OnDragOver keeps anything from being dropped
            // back onto the tool box.
            e.Effect = DragDropEffects.None;

        }

        protected override void OnDragLeave(EventArgs e) {
            base.Invalidate();
            base.OnDragLeave(e);
        }

        protected override void OnDragOver(DragEventArgs e) {
            e.Effect = DragDropEffects.None;
            base.OnDragOver(e);
        }

    }
}
