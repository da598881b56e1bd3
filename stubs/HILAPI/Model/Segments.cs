// Stands in for the host's stimulus model (ASAM HILAPI / HILAPI.torneTec): the segments.
//
// The view writes segment parameters by reflection, by property name (Duration, Value, ...,
// SignalValue, LoopCount), so each one is a public, implicitly implemented, settable property
// declared once per class. Every setter raises OnSegmentParameterChanged after the change.

using System.Collections;
using System.Collections.Generic;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using HILAPI.torneTec.Extensions;
using HILAPI.torneTec.MAPort.Error;

namespace HILAPI.torneTec.Model
{
    internal abstract class Segment : IDSSignalSegment
    {
        private string comment = "";

        protected Segment(StimulusModel model, SegmentTypes type, ExtendedSegmentTypes segmentType)
        {
            Model = model;
            Type = type;
            SegmentType = segmentType;
        }

        internal StimulusModel Model { get; private set; }

        /// <summary>The segment signal, loop or operation segment that holds this segment; null = detached.</summary>
        internal object Container { get; set; }

        public SegmentTypes Type { get; private set; }

        public ExtendedSegmentTypes SegmentType { get; private set; }

        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
                Model.RaiseSegmentParameterChanged(this, null, "Comment");
            }
        }

        /// <summary>A detached deep copy; without keepReferences, signal symbols refer to no signal.</summary>
        internal Segment Copy(bool keepReferences)
        {
            Segment copy = (Segment)MemberwiseClone();
            copy.Container = null;
            copy.CopyContent(keepReferences);
            return copy;
        }

        /// <summary>Replaces what the memberwise clone still shares with the original.</summary>
        protected abstract void CopyContent(bool keepReferences);
    }

    /// <summary>A segment described by a duration and further ISymbol parameters.</summary>
    internal abstract class ParameterSegment : Segment
    {
        private Dictionary<string, ISymbol> parameters = new Dictionary<string, ISymbol>();

        protected ParameterSegment(StimulusModel model, SegmentTypes type, ExtendedSegmentTypes segmentType, double duration)
            : base(model, type, segmentType)
        {
            Init("Duration", duration);
        }

        public ISymbol Duration { get { return Get("Duration"); } set { Set("Duration", value); } }

        /// <summary>The parameters by name.</summary>
        internal IEnumerable<KeyValuePair<string, ISymbol>> Parameters { get { return parameters; } }

        protected void Init(string name, double value)
        {
            parameters[name] = new ConstSymbol(value);
        }

        protected ISymbol Get(string name)
        {
            ISymbol symbol;
            parameters.TryGetValue(name, out symbol);
            return symbol;
        }

        protected void Set(string name, ISymbol value)
        {
            parameters[name] = value;
            Model.RaiseSegmentParameterChanged(this, value, name);
        }

        protected override void CopyContent(bool keepReferences)
        {
            Dictionary<string, ISymbol> copied = new Dictionary<string, ISymbol>();
            foreach (KeyValuePair<string, ISymbol> parameter in parameters)
                copied[parameter.Key] = StimulusModel.CopySymbol(parameter.Value, keepReferences);
            parameters = copied;
        }
    }

    internal class ConstSegment : ParameterSegment, IConstSegment
    {
        public ConstSegment(StimulusModel model, double duration, double value)
            : base(model, SegmentTypes.Const, ExtendedSegmentTypes.Const, duration)
        {
            Init("Value", value);
        }

        public ISymbol Value { get { return Get("Value"); } set { Set("Value", value); } }
    }

    /// <summary>The generator leaves the variable alone; its level is known only on the platform.</summary>
    internal class IdleSegment : ParameterSegment, IIdleSegment
    {
        public IdleSegment(StimulusModel model, double duration)
            : base(model, SegmentTypes.Idle, ExtendedSegmentTypes.Idle, duration)
        {
        }
    }

    internal class ExpSegment : ParameterSegment, IExpSegment
    {
        public ExpSegment(StimulusModel model, double duration, double start, double stop, double tau)
            : base(model, SegmentTypes.Exp, ExtendedSegmentTypes.Exp, duration)
        {
            Init("Start", start);
            Init("Stop", stop);
            Init("Tau", tau);
        }

        public ISymbol Start { get { return Get("Start"); } set { Set("Start", value); } }
        public ISymbol Stop { get { return Get("Stop"); } set { Set("Stop", value); } }
        public ISymbol Tau { get { return Get("Tau"); } set { Set("Tau", value); } }
    }

    internal class RampSegment : ParameterSegment, IRampSegment
    {
        public RampSegment(StimulusModel model, double duration, double start, double stop)
            : base(model, SegmentTypes.Ramp, ExtendedSegmentTypes.Ramp, duration)
        {
            Init("Start", start);
            Init("Stop", stop);
        }

        public ISymbol Start { get { return Get("Start"); } set { Set("Start", value); } }
        public ISymbol Stop { get { return Get("Stop"); } set { Set("Stop", value); } }
    }

    internal class RampSlopeSegment : ParameterSegment, IRampSlopeSegment
    {
        public RampSlopeSegment(StimulusModel model, double duration, double slope, double offset)
            : base(model, SegmentTypes.RampSlope, ExtendedSegmentTypes.RampSlope, duration)
        {
            Init("Slope", slope);
            Init("Offset", offset);
        }

        public ISymbol Offset { get { return Get("Offset"); } set { Set("Offset", value); } }
        public ISymbol Slope { get { return Get("Slope"); } set { Set("Slope", value); } }
    }

    /// <summary>Sine, saw and pulse: a periodic wave of amplitude, period, phase (in periods) and offset.</summary>
    internal abstract class WaveSegment : ParameterSegment
    {
        protected WaveSegment(StimulusModel model, SegmentTypes type, ExtendedSegmentTypes segmentType, double duration, double amplitude, double period, double phase, double offset)
            : base(model, type, segmentType, duration)
        {
            Init("Amplitude", amplitude);
            Init("Period", period);
            Init("Phase", phase);
            Init("Offset", offset);
        }

        public ISymbol Amplitude { get { return Get("Amplitude"); } set { Set("Amplitude", value); } }
        public ISymbol Period { get { return Get("Period"); } set { Set("Period", value); } }
        public ISymbol Phase { get { return Get("Phase"); } set { Set("Phase", value); } }
        public ISymbol Offset { get { return Get("Offset"); } set { Set("Offset", value); } }
    }

    internal class SineSegment : WaveSegment, ISineSegment
    {
        public SineSegment(StimulusModel model, double duration, double amplitude, double period, double phase, double offset)
            : base(model, SegmentTypes.Sine, ExtendedSegmentTypes.Sin, duration, amplitude, period, phase, offset)
        {
        }
    }

    internal class SawSegment : WaveSegment, ISawSegment
    {
        public SawSegment(StimulusModel model, double duration, double amplitude, double period, double offset, double phase, double dutyCycle)
            : base(model, SegmentTypes.Saw, ExtendedSegmentTypes.Saw, duration, amplitude, period, phase, offset)
        {
            Init("DutyCycle", dutyCycle);
        }

        public ISymbol DutyCycle { get { return Get("DutyCycle"); } set { Set("DutyCycle", value); } }
    }

    internal class PulseSegment : WaveSegment, IPulseSegment
    {
        public PulseSegment(StimulusModel model, double duration, double amplitude, double period, double offset, double dutyCycle, double phase)
            : base(model, SegmentTypes.Pulse, ExtendedSegmentTypes.Pulse, duration, amplitude, period, phase, offset)
        {
            Init("DutyCycle", dutyCycle);
        }

        public ISymbol DutyCycle { get { return Get("DutyCycle"); } set { Set("DutyCycle", value); } }
    }

    internal class NoiseSegment : ParameterSegment, INoiseSegment
    {
        public NoiseSegment(StimulusModel model, double duration, double mean, double sigma, double seed)
            : base(model, SegmentTypes.Noise, ExtendedSegmentTypes.Noise, duration)
        {
            Init("Mean", mean);
            Init("Sigma", sigma);
            Init("Seed", seed);
        }

        public ISymbol Mean { get { return Get("Mean"); } set { Set("Mean", value); } }
        public ISymbol Sigma { get { return Get("Sigma"); } set { Set("Sigma", value); } }
        public ISymbol Seed { get { return Get("Seed"); } set { Set("Seed", value); } }
    }

    /// <summary>Recorded samples, each held until the next one.</summary>
    internal class SignalValueSegment : Segment, ISignalValueSegment
    {
        private ISignalValue signalValue;

        public SignalValueSegment(StimulusModel model, ISignalValue value, InterpolationTypes interpolation)
            : base(model, SegmentTypes.SignalValue, ExtendedSegmentTypes.SignalValue)
        {
            signalValue = value;
            Interpolation = interpolation;
        }

        public ISignalValue SignalValue
        {
            get { return signalValue; }
            set
            {
                signalValue = value;
                Model.RaiseSegmentParameterChanged(this, null, "SignalValue");
            }
        }

        public InterpolationTypes Interpolation { get; private set; }

        protected override void CopyContent(bool keepReferences)
        {
            if (signalValue != null)
                signalValue = new XYValue((double[])signalValue.XVector.Value.Clone(), (double[])signalValue.FcnValues.Value.Clone());
        }
    }

    /// <summary>Two operand segments combined sample by sample.</summary>
    internal class OperationSegment : Segment, IOperationSegment, IDSOperationSegment
    {
        private Segment left;
        private Segment right;
        private OperationTypes operation = OperationTypes.Plus;

        public OperationSegment(StimulusModel model)
            : base(model, SegmentTypes.Operation, ExtendedSegmentTypes.Operation)
        {
        }

        public ISignalSegment LeftSegment
        {
            get { return left; }
            set
            {
                left = Model.Reattach(left, value, this);
                Model.RaiseSegmentParameterChanged(this, null, "LeftSegment");
            }
        }

        public ISignalSegment RightSegment
        {
            get { return right; }
            set
            {
                right = Model.Reattach(right, value, this);
                Model.RaiseSegmentParameterChanged(this, null, "RightSegment");
            }
        }

        public IDSSignalSegment DSLeftSegment { get { return left; } }

        public IDSSignalSegment DSRightSegment { get { return right; } }

        public OperationTypes Operation
        {
            get { return operation; }
            set
            {
                operation = value;
                Model.RaiseSegmentParameterChanged(this, null, "Operation");
            }
        }

        protected override void CopyContent(bool keepReferences)
        {
            left = CopyOperand(left, keepReferences);
            right = CopyOperand(right, keepReferences);
        }

        private Segment CopyOperand(Segment operand, bool keepReferences)
        {
            if (operand == null)
                return null;
            Segment copy = operand.Copy(keepReferences);
            copy.Container = this;
            return copy;
        }
    }

    /// <summary>Its children one after another, LoopCount times.</summary>
    internal class LoopSegment : Segment, IDSLoopSegment
    {
        private List<Segment> children = new List<Segment>();
        private uint loopCount;

        public LoopSegment(StimulusModel model, uint loopCount)
            : base(model, SegmentTypes.Loop, ExtendedSegmentTypes.Loop)
        {
            this.loopCount = loopCount;
        }

        public uint LoopCount
        {
            get { return loopCount; }
            set
            {
                loopCount = value;
                Model.RaiseSegmentParameterChanged(this, null, "LoopCount");
            }
        }

        public int Count { get { return children.Count; } }

        public ISignalSegment this[int index] { get { return children[index]; } }

        internal IList<Segment> Children { get { return children; } }

        public int IndexOf(ISignalSegment s)
        {
            return children.IndexOf(s as Segment);
        }

        public void Add(ISignalSegment s)
        {
            Insert(s, children.Count, "Add");
        }

        public void Insert(ISignalSegment s, int position)
        {
            Insert(s, position, "Insert");
        }

        private void Insert(ISignalSegment s, int position, string info)
        {
            StimulusModel.CheckPosition(position, children.Count);
            Segment child = Model.Attachable(s, this);
            children.Insert(position, child);
            child.Container = this;
            Model.RaiseLoopSegmentChanged(this, child, info, position);
        }

        public void Remove(ISignalSegment s)
        {
            int index = IndexOf(s);
            if (index < 0)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The segment is not in this loop.");
            Segment child = children[index];
            children.RemoveAt(index);
            Model.RaiseLoopSegmentChanged(this, child, "Remove", index);
            // The back-link goes only after the event: the view looks up the row of the removed
            // child through GetParentSignal.
            child.Container = null;
        }

        public IEnumerator<ISignalSegment> GetEnumerator()
        {
            return ((IEnumerable<ISignalSegment>)children).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected override void CopyContent(bool keepReferences)
        {
            List<Segment> copied = new List<Segment>();
            foreach (Segment child in children)
            {
                Segment copy = child.Copy(keepReferences);
                copy.Container = this;
                copied.Add(copy);
            }
            children = copied;
        }
    }
}
