/*
 * Builds the example's main window and runs it on an STA thread. The constructor creates one
 * signal generator in a StimulusModel and fills its description set with four signals. It then
 * registers the adapter and the model with the ViewController singleton before the stimulus view
 * is initialised and made active. The toolbox, stimulus view and property grid are docked side by
 * side. The form previews keys so that Ctrl+Z, Ctrl+Y and F1 work through CommandManager and the
 * adapter, and closing the form shuts the ViewController down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using HILAPI.torneTec.Extensions;
using HILAPI.torneTec.Model;
using torneTec.SignalEditor.ViewLibrary;

namespace SignalEditorExample
{
    /// <summary>
    /// The host example: the toolbox on the left, the stimulus in the middle, a property grid on
    /// the right, all joined to the stand-in stimulus model.
    /// </summary>
    public class HostForm : Form
    {
        /// <summary>
        /// Created by the field initializer, so it exists before the constructor body makes the
        /// generator.
        /// </summary>
        public readonly StimulusModel Model = new StimulusModel();
        public readonly IDSSignalGenerator Generator;
        public readonly HostAdapter Adapter;
        public readonly SegmentSelector Toolbox;
        public readonly SignalDescriptionSetControl SetControl;
        public readonly PropertyGrid Grid;

        [STAThread]
        static void Main()
        {
            Application.Run(new HostForm());
        }

        public HostForm()
        {
            Text = "Signal Editor";
            ClientSize = new Size(1280, 900);
            // With KeyPreview the form's OnKeyDown sees a key before the focused child control
            // does, so undo, redo and help work wherever the focus is.
            KeyPreview = true;

            // The platform name "Platform" is the same as the device of both browser variables
            // below.
            Generator = Model.CreateSignalGenerator("Stimulus", "Stimulus.stz", "Platform", "1", new[] { "Platform" });
            BuildStimulus(Model, Generator.SignalDescriptionSet);

            Grid = new PropertyGrid { Dock = DockStyle.Right, Width = 340 };
            Adapter = new HostAdapter(Grid, new[]
            {
                new HostVariable("Model/Engine/Speed", "Platform"),
                new HostVariable("Model/Engine/Torque", "Platform")
            });
            // The adapter, the model and its events are registered before the view controls are
            // created, initialised and activated.
            ViewController.Instance.Adapter = Adapter;
            ViewController.Instance.StimulusAccess = Model;
            ViewController.Instance.StimulusEvents = Model;

            Toolbox = new SegmentSelector { Dock = DockStyle.Left, Width = 200 };
            SetControl = new SignalDescriptionSetControl { Dock = DockStyle.Fill };
            // WinForms docks the last-added control first, so the Fill control is added first and
            // takes only the width left beside the grid and the toolbox: 1280 - 340 - 200 = 740
            // pixels.
            Controls.Add(SetControl);
            Controls.Add(Grid);
            Controls.Add(Toolbox);

            // Mono's Invalidate(true) reaches only the direct children; the rows lie deeper.
            SetControl.Invalidated += delegate
            {
                foreach (SignalDescriptionControl row in SetControl.SignalDict.Values)
                    row.Invalidate();
            };
            // The generator is set before Init and ShowSignalDescriptionSet, and the view becomes
            // active only after it shows the set.
            SetControl.SignalGenerator = Generator;
            SetControl.Init();
            SetControl.ShowSignalDescriptionSet();
            ViewController.Instance.ActiveView = SetControl;
        }

        /// <summary>
        /// A small stimulus that holds every segment kind, a loop, an operation segment with both
        /// operands and an operation signal.
        /// </summary>
        private static void BuildStimulus(StimulusModel model, ISignalDescriptionSet set)
        {
            // Signal_1 holds const, ramp, ramp-slope, sine and saw segments, added in that order.
            ISegmentSignalDescription basic = (ISegmentSignalDescription)model.CreateSegmentSignal("Signal_1");
            basic.Add(model.CreateConstSegment(2, 1));
            basic.Add(model.CreateRampSegment(2, 1, 3));
            basic.Add(model.CreateRampSlopeSegment(2, -1, 3));
            basic.Add(model.CreateSineSegment(3, 1, 1, 0, 1));
            basic.Add(model.CreateSawSegment(3, 2, 1, 0, 0, 0.5));
            set.Add(basic);

            // Signal_2 holds pulse, exponential, noise and idle segments, then a signal-value
            // segment whose four time and data points are joined by step interpolation.
            ISegmentSignalDescription more = (ISegmentSignalDescription)model.CreateSegmentSignal("Signal_2");
            more.Add(model.CreatePulseSegment(3, 2, 1, 0, 0.3, 0));
            more.Add(model.CreateExpSegment(3, 0, 2, 0.5));
            more.Add(model.CreateNoiseSegment(2, 1, 0.2, 7));
            more.Add(model.CreateIdleSegment(1));
            more.Add(model.CreateSignalValueSegment(model.CreateSignalValue(new double[] { 0, 0.5, 1, 1.5 }, new double[] { 0, 2, 1, 3 }), InterpolationTypes.Step));
            set.Add(more);

            ISegmentSignalDescription nested = (ISegmentSignalDescription)model.CreateSegmentSignal("Signal_3");
            // The loop holds a ramp and a const segment and is added to Signal_3 as one segment.
            IDSLoopSegment loop = (IDSLoopSegment)model.CreateLoopSegment(3);
            loop.Add(model.CreateRampSegment(1, 0, 1));
            loop.Add(model.CreateConstSegment(1, 0.5));
            nested.Add(loop);
            // The operation segment is made through the generic CreateSegment with its type, then
            // given its left and right operand.
            IOperationSegment operation = (IOperationSegment)model.CreateSegment(SegmentTypes.Operation);
            operation.LeftSegment = model.CreateSineSegment(4, 1, 2, 0, 0);
            operation.RightSegment = model.CreateRampSlopeSegment(4, 0.5, 0);
            nested.Add(operation);
            set.Add(nested);

            // Signal_4 refers to the Signal_1 and Signal_3 objects that are already in the set, as
            // its left and right operand.
            IOperationSignalDescription sum = (IOperationSignalDescription)model.CreateOperationSignal("Signal_4");
            sum.LeftSignal = basic;
            sum.RightSignal = nested;
            set.Add(sum);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyData is compared whole, so Ctrl+Shift+Z matches neither branch; F1 asks for help
            // only while the stimulus view holds the focus, passing its context id and the form's
            // handle.
            if (e.KeyData == (Keys.Control | Keys.Z) || e.KeyData == (Keys.Control | Keys.Y))
            {
                if (e.KeyData == (Keys.Control | Keys.Z))
                    CommandManager.Instance.Undo();
                else
                    CommandManager.Instance.Redo();
                // The grid shows the selection's values as they are now.
                CurrentContext.Instance.ShowInPropertyGrid();
            }
            else if (e.KeyData == Keys.F1 && SetControl.ContainsFocus)
                Adapter.DisplayHelp((int)SetControl.GetContextID(), Handle.ToInt32());
            // Reached for every key, so the KeyDown event is still raised.
            base.OnKeyDown(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The library is shut down before the base class finishes closing the form.
            ViewController.Instance.ShutDown();
            base.OnFormClosed(e);
        }
    }
}
