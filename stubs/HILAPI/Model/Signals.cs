// Stands in for the host's stimulus model (ASAM HILAPI / HILAPI.torneTec): signals, the signal
// set, the generator and its mapping options. Every change raises its event afterwards.

using System.Collections;
using System.Collections.Generic;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using HILAPI.torneTec.Extensions;
using HILAPI.torneTec.MAPort.Error;

namespace HILAPI.torneTec.Model
{
    internal abstract class Signal : IDSSignalDescription
    {
        private string name;
        private string comment = "";
        private string caption = "";
        private object mappedVariable;
        private bool showGrid = true;
        private bool synchronizedXAxsis = true;

        protected Signal(StimulusModel model, string name)
        {
            StimulusModel.CheckName(name);
            Model = model;
            this.name = name;
        }

        internal StimulusModel Model { get; private set; }

        /// <summary>The set that holds this signal; null = detached.</summary>
        internal SignalSet Set { get; set; }

        /// <summary>Unique in its set.</summary>
        public string Name
        {
            get { return name; }
            set
            {
                StimulusModel.CheckName(value);
                if (Set != null && value != name && Set.Contains(value))
                    throw new StimulusException(ErrorCodes.InvalidArgument, "The set already holds a signal named '" + value + "'.");
                name = value;
                Changed("Name", value, false);
            }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; Changed("Comment", value, false); }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; Changed("Caption", value, false); }
        }

        /// <summary>
        /// The mapping commands write this right after they change the generator's Assignments in
        /// place (which the model cannot see), so the setter reports the signal's link as changed.
        /// </summary>
        public object MappedVariable
        {
            get { return mappedVariable; }
            set
            {
                mappedVariable = value;
                if (Set != null && Set.Generator != null)
                    Model.RaiseMappingChanged(Set.Generator, name, "Link", false);
            }
        }

        /// <summary>A cache the view also writes while it draws the mapping, so it raises no event.</summary>
        public string MappedVariableID { get; set; }

        public bool ShowGrid
        {
            get { return showGrid; }
            set { showGrid = value; Changed("ShowGrid", value, false); }
        }

        public bool SynchronizedXAxsis
        {
            get { return synchronizedXAxsis; }
            set { synchronizedXAxsis = value; Changed("SynchronizedXAxsis", value, false); }
        }

        protected void Changed(string paramName, object param, bool updateAll)
        {
            Model.RaiseSignalParameterChanged(this, param, paramName, updateAll);
        }

        /// <summary>A detached deep copy without the mapping caches; without keepReferences it refers to no other signal.</summary>
        internal Signal Copy(bool keepReferences)
        {
            Signal copy = (Signal)MemberwiseClone();
            copy.Set = null;
            copy.mappedVariable = null;
            copy.MappedVariableID = null;
            copy.CopyContent(keepReferences);
            return copy;
        }

        protected abstract void CopyContent(bool keepReferences);

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>A signal made of segments, played LoopCount times.</summary>
    internal class SegmentSignal : Signal, IDSSegmentSignalDescription
    {
        private List<Segment> segments = new List<Segment>();
        private uint loopCount = 1;
        private bool blockRepresentation;
        private bool showParameters;

        public SegmentSignal(StimulusModel model, string name)
            : base(model, name)
        {
        }

        public uint LoopCount
        {
            get { return loopCount; }
            set
            {
                if (value < 1)
                    throw new StimulusException(ErrorCodes.InvalidArgument, "A signal is played at least once.");
                loopCount = value;
                Changed("LoopCount", value, true);
            }
        }

        public int Count { get { return segments.Count; } }

        public ISignalSegment this[int index] { get { return segments[index]; } }

        internal IList<Segment> Segments { get { return segments; } }

        public bool BlockRepresentation
        {
            get { return blockRepresentation; }
            set { blockRepresentation = value; Changed("BlockRepresentation", value, false); }
        }

        public bool ShowParameters
        {
            get { return showParameters; }
            set { showParameters = value; Changed("ShowParameters", value, false); }
        }

        public int IndexOf(ISignalSegment s)
        {
            return segments.IndexOf(s as Segment);
        }

        public void Add(ISignalSegment segment)
        {
            Insert(segment, segments.Count, "Add");
        }

        public void Insert(ISignalSegment segment, int position)
        {
            Insert(segment, position, "Insert");
        }

        private void Insert(ISignalSegment s, int position, string info)
        {
            StimulusModel.CheckPosition(position, segments.Count);
            Segment segment = Model.Attachable(s, this);
            segments.Insert(position, segment);
            segment.Container = this;
            Model.RaiseAddSegment(this, segment, info, position);
        }

        public ISignalSegment RemoveByIndex(int index)
        {
            if (index < 0 || index >= segments.Count)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The signal has no segment at position " + index + ".");
            Segment segment = segments[index];
            segments.RemoveAt(index);
            Model.RaiseDeleteSegment(this, segment, "Remove", index);
            // As with loops, the back-link goes only after the event.
            segment.Container = null;
            return segment;
        }

        public IEnumerator<ISignalSegment> GetEnumerator()
        {
            return ((IEnumerable<ISignalSegment>)segments).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected override void CopyContent(bool keepReferences)
        {
            List<Segment> copied = new List<Segment>();
            foreach (Segment segment in segments)
            {
                Segment copy = segment.Copy(keepReferences);
                copy.Container = this;
                copied.Add(copy);
            }
            segments = copied;
        }
    }

    /// <summary>Two other signals combined sample by sample.</summary>
    internal class OperationSignal : Signal, IOperationSignalDescription
    {
        private ISignalDescription left;
        private ISignalDescription right;
        private OperationTypes operation = OperationTypes.Plus;

        public OperationSignal(StimulusModel model, string name)
            : base(model, name)
        {
        }

        public ISignalDescription LeftSignal
        {
            get { return left; }
            set { left = value; Model.RaiseOperationSignalChanged(this, value, "LeftSignal", true); }
        }

        public ISignalDescription RightSignal
        {
            get { return right; }
            set { right = value; Model.RaiseOperationSignalChanged(this, value, "RightSignal", true); }
        }

        public OperationTypes Operation
        {
            get { return operation; }
            set { operation = value; Model.RaiseOperationSignalChanged(this, value, "Operation", true); }
        }

        public ISignalValue CreateSignalValue(double resolution)
        {
            return new Evaluator(resolution).SignalValue(this);
        }

        protected override void CopyContent(bool keepReferences)
        {
            if (!keepReferences)
            {
                left = null;
                right = null;
            }
        }
    }

    /// <summary>The ordered signals of a generator; names are unique.</summary>
    internal class SignalSet : IDSSignalDescriptionSet
    {
        private readonly StimulusModel model;
        private readonly List<Signal> signals = new List<Signal>();
        private string comment = "";
        private double plotResolution;

        public SignalSet(StimulusModel model, string name)
        {
            this.model = model;
            Name = name;
        }

        internal SignalGenerator Generator { get; set; }

        public string Name { get; private set; }

        public string Comment
        {
            get { return comment; }
            set { comment = value; model.RaiseSignalSetParamChanged(this, value, "Comment", false); }
        }

        /// <summary>Seconds; &lt;= 0 = the view's default.</summary>
        public double PlotResolution
        {
            get { return plotResolution; }
            set { plotResolution = value; model.RaiseSignalSetParamChanged(this, value, "PlotResolution", true); }
        }

        public int Count { get { return signals.Count; } }

        public ISignalDescription this[int index] { get { return signals[index]; } }

        public ISignalDescription this[string name] { get { return GetByName(name); } }

        public int IndexOf(ISignalDescription s)
        {
            return signals.IndexOf(s as Signal);
        }

        public bool Contains(string name)
        {
            return GetByName(name) != null;
        }

        public ISignalDescription GetByName(string name)
        {
            return signals.Find(s => s.Name == name);
        }

        public void Add(ISignalDescription signal)
        {
            Insert(signal, signals.Count, "Add");
        }

        public void Insert(ISignalDescription signal, int position)
        {
            Insert(signal, position, "Insert");
        }

        private void Insert(ISignalDescription s, int position, string info)
        {
            StimulusModel.CheckPosition(position, signals.Count);
            Signal signal = model.Own(s);
            if (signal.Set != null)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The signal '" + signal.Name + "' already belongs to a set.");
            if (Contains(signal.Name))
                throw new StimulusException(ErrorCodes.InvalidArgument, "The set already holds a signal named '" + signal.Name + "'.");
            signals.Insert(position, signal);
            signal.Set = this;
            model.RaiseAddSignal(this, signal, info, position);
        }

        public void RemoveByName(string name)
        {
            int index = signals.FindIndex(s => s.Name == name);
            if (index < 0)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The set holds no signal named '" + name + "'.");
            Signal signal = signals[index];
            signals.RemoveAt(index);
            model.RaiseDeleteSignal(this, signal, "Remove", index);
            signal.Set = null;
        }

        public IEnumerator<ISignalDescription> GetEnumerator()
        {
            return ((IEnumerable<ISignalDescription>)signals).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal class SignalGenerator : IDSSignalGenerator
    {
        private readonly StimulusModel model;
        private string name;

        public SignalGenerator(StimulusModel model, string name, string fileName, string deviceName, string deviceConnectionID, string[] availableDevices)
        {
            this.model = model;
            this.name = name;
            FileName = fileName;
            DeviceName = deviceName ?? "";
            DeviceConnectionID = deviceConnectionID;
            AvailableDevices = availableDevices ?? new string[0];
            Assignments = new Dictionary<string, string>();
            Options = new MappingOptions();
            Set = new SignalSet(model, name);
            Set.Generator = this;
        }

        internal SignalSet Set { get; private set; }

        internal MappingOptions Options { get; private set; }

        public string Name
        {
            get { return name; }
            set { name = value; model.RaiseSignalGeneratorChanged(this, "Name"); }
        }

        public string FileName { get; private set; }

        /// <summary>The connected device; "" = no platform.</summary>
        public string DeviceName { get; private set; }

        public string DeviceConnectionID { get; private set; }

        /// <summary>A member of a multi-platform system: there are several devices to connect to.</summary>
        public bool IsMPMember { get { return AvailableDevices.Length > 1; } }

        public string[] AvailableDevices { get; private set; }

        public Dictionary<string, string> Assignments { get; private set; }

        public ISignalDescriptionSet SignalDescriptionSet { get { return Set; } }
    }

    /// <summary>Named mapping options of one generator, in the order they were added.</summary>
    internal class MappingOptions : IMappingOptions
    {
        private readonly List<KeyValuePair<string, string>> options = new List<KeyValuePair<string, string>>();

        public string GetByName(string name)
        {
            int index = options.FindIndex(o => o.Key == name);
            return index < 0 ? null : options[index].Value;
        }

        public void Add(string name, string value)
        {
            if (GetByName(name) != null)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The mapping option '" + name + "' is already set.");
            options.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Remove(string name)
        {
            options.RemoveAll(o => o.Key == name);
        }

        public void RemoveAll()
        {
            options.Clear();
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return options.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
