// Stands in for the host's stimulus model (ASAM HILAPI / HILAPI.torneTec): the model object the
// host hands to ViewController.Instance.StimulusAccess and .StimulusEvents, with its factories,
// parent queries, copies and events. Evaluation is in Evaluator.cs, the condition check in
// ConditionChecker.cs.

using System.Collections.Generic;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using ASAM.HILAPI.Interfaces.Common.WatcherHandling;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using HILAPI.torneTec.Extensions;
using HILAPI.torneTec.MAPort.Error;

namespace HILAPI.torneTec.Model
{
    /// <summary>
    /// An in-memory stimulus model. Everything it creates starts detached; a set, signal or loop
    /// takes it in through Add/Insert (or an operand setter). Events are raised synchronously,
    /// after the change, on the thread that made it.
    /// </summary>
    public class StimulusModel : IStimulusAccess, IStimulusEvents
    {
        /// <summary>
        /// Creates a generator and its (empty) signal set, which takes the generator's name.
        /// A generator with several available devices is a multi-platform member.
        /// </summary>
        public IDSSignalGenerator CreateSignalGenerator(string name, string fileName, string deviceName, string deviceConnectionID, string[] availableDevices)
        {
            return new SignalGenerator(this, name, fileName, deviceName, deviceConnectionID, availableDevices);
        }

        #region Events

        public event ObjectChangedEventHandler<ISignalGenerator> OnSignalGeneratorChanged;
        public event SignalEventHandler<ISignalDescriptionSet, ISignalDescription> OnAddSignal;
        public event SignalEventHandler<ISignalDescriptionSet, ISignalDescription> OnDeleteSignal;
        public event SignalEventHandler<ISegmentSignalDescription, ISignalSegment> OnAddSegment;
        public event SignalEventHandler<ISegmentSignalDescription, ISignalSegment> OnDeleteSegment;
        public event SignalEventHandler<IDSLoopSegment, ISignalSegment> OnLoopSegmentChanged;
        public event ParamChangedEventHandler<IOperationSignalDescription, object> OnOperationSignalChanged;
        public event ParamChangedEventHandler<ISignalSegment, ISymbol> OnSegmentParameterChanged;
        public event ParamChangedEventHandler<ISignalGenerator, object> OnMappingChanged;
        public event ParamChangedEventHandler<ISignalDescription, object> OnSignalParameterChanged;
        public event ParamChangedEventHandler<ISignalDescriptionSet, object> OnSignalSetParamChanged;

        internal void RaiseSignalGeneratorChanged(ISignalGenerator generator, string info)
        {
            if (OnSignalGeneratorChanged != null) OnSignalGeneratorChanged(generator, info);
        }

        internal void RaiseAddSignal(ISignalDescriptionSet set, ISignalDescription signal, string info, int position)
        {
            if (OnAddSignal != null) OnAddSignal(set, signal, info, position);
        }

        internal void RaiseDeleteSignal(ISignalDescriptionSet set, ISignalDescription signal, string info, int position)
        {
            if (OnDeleteSignal != null) OnDeleteSignal(set, signal, info, position);
        }

        internal void RaiseAddSegment(ISegmentSignalDescription signal, ISignalSegment segment, string info, int position)
        {
            if (OnAddSegment != null) OnAddSegment(signal, segment, info, position);
        }

        internal void RaiseDeleteSegment(ISegmentSignalDescription signal, ISignalSegment segment, string info, int position)
        {
            if (OnDeleteSegment != null) OnDeleteSegment(signal, segment, info, position);
        }

        internal void RaiseLoopSegmentChanged(IDSLoopSegment loop, ISignalSegment child, string info, int position)
        {
            if (OnLoopSegmentChanged != null) OnLoopSegmentChanged(loop, child, info, position);
        }

        internal void RaiseOperationSignalChanged(IOperationSignalDescription signal, object param, string paramName, bool updateAll)
        {
            if (OnOperationSignalChanged != null) OnOperationSignalChanged(signal, param, paramName, updateAll);
        }

        /// <summary>param is the new symbol, or null for a parameter that is not a symbol.</summary>
        internal void RaiseSegmentParameterChanged(ISignalSegment segment, ISymbol param, string paramName)
        {
            if (OnSegmentParameterChanged != null) OnSegmentParameterChanged(segment, param, paramName, true);
        }

        /// <summary>item = the generator, param = the signal name, paramName = "Link".</summary>
        internal void RaiseMappingChanged(ISignalGenerator generator, object param, string paramName, bool updateAll)
        {
            if (OnMappingChanged != null) OnMappingChanged(generator, param, paramName, updateAll);
        }

        internal void RaiseSignalParameterChanged(ISignalDescription signal, object param, string paramName, bool updateAll)
        {
            if (OnSignalParameterChanged != null) OnSignalParameterChanged(signal, param, paramName, updateAll);
        }

        internal void RaiseSignalSetParamChanged(ISignalDescriptionSet set, object param, string paramName, bool updateAll)
        {
            if (OnSignalSetParamChanged != null) OnSignalSetParamChanged(set, param, paramName, updateAll);
        }

        #endregion

        #region Parents and references

        /// <summary>The segment signal that holds the segment, also through loops and operations; null if detached.</summary>
        public IDSSegmentSignalDescription GetParentSignal(ISignalSegment s)
        {
            object container = GetParentContainer(s);
            while (container is Segment)
                container = ((Segment)container).Container;
            return container as SegmentSignal;
        }

        public IDSSignalDescriptionSet GetParentSet(ISignalDescription s)
        {
            Signal signal = s as Signal;
            return signal == null ? null : signal.Set;
        }

        /// <summary>The loop, operation segment or segment signal that directly holds the segment.</summary>
        public object GetParentContainer(ISignalSegment s)
        {
            Segment segment = s as Segment;
            return segment == null ? null : segment.Container;
        }

        /// <summary>Appends the owners of a segment, signal or set, innermost first, up to the generator.</summary>
        public void GetParents(object item, ref List<object> parents)
        {
            if (parents == null)
                parents = new List<object>();
            for (object owner = OwnerOf(item); owner != null; owner = OwnerOf(owner))
                parents.Add(owner);
        }

        private static object OwnerOf(object item)
        {
            if (item is Segment) return ((Segment)item).Container;
            if (item is Signal) return ((Signal)item).Set;
            if (item is SignalSet) return ((SignalSet)item).Generator;
            return null;
        }

        /// <summary>
        /// Appends the signals of s's set that depend on s, directly or through other signals:
        /// operation signals with s as an operand and segment signals with a parameter that
        /// refers to s.
        /// </summary>
        public void GetReferencedSignals(ISignalDescription s, ref List<ISignalDescription> list)
        {
            if (list == null)
                list = new List<ISignalDescription>();
            Signal start = s as Signal;
            if (start == null || start.Set == null)
                return;

            List<Signal> dependents = new List<Signal> { start };
            for (int i = 0; i < dependents.Count; i++)
            {
                foreach (Signal other in start.Set)
                {
                    if (!dependents.Contains(other) && RefersTo(other, dependents[i]))
                        dependents.Add(other);
                }
            }
            foreach (Signal dependent in dependents)
            {
                if (dependent != start && !list.Contains(dependent))
                    list.Add(dependent);
            }
        }

        private static bool RefersTo(Signal signal, Signal target)
        {
            OperationSignal operation = signal as OperationSignal;
            if (operation != null)
                return operation.LeftSignal == target || operation.RightSignal == target;

            foreach (Segment segment in ((SegmentSignal)signal).Segments)
            {
                foreach (ISymbol symbol in SymbolsOf(segment))
                {
                    ISignalSymbol signalSymbol = symbol as ISignalSymbol;
                    if (signalSymbol != null && signalSymbol.Signal == target)
                        return true;
                }
            }
            return false;
        }

        /// <summary>The parameter symbols of a segment and of the segments inside it.</summary>
        private static IEnumerable<ISymbol> SymbolsOf(Segment segment)
        {
            List<ISymbol> symbols = new List<ISymbol>();
            if (segment is ParameterSegment)
            {
                foreach (KeyValuePair<string, ISymbol> parameter in ((ParameterSegment)segment).Parameters)
                    symbols.Add(parameter.Value);
            }
            else if (segment is LoopSegment)
            {
                foreach (Segment child in ((LoopSegment)segment).Children)
                    symbols.AddRange(SymbolsOf(child));
            }
            else if (segment is OperationSegment)
            {
                OperationSegment operation = (OperationSegment)segment;
                if (operation.LeftSegment != null) symbols.AddRange(SymbolsOf((Segment)operation.LeftSegment));
                if (operation.RightSegment != null) symbols.AddRange(SymbolsOf((Segment)operation.RightSegment));
            }
            return symbols;
        }

        /// <summary>
        /// The variable aliases a parameter can be linked to: those the set's segments already
        /// use, then the generator's assigned names that are not signals.
        /// </summary>
        public List<string> GetAllLinkableSymbols(ISignalDescriptionSet set)
        {
            List<string> names = new List<string>();
            SignalSet signalSet = set as SignalSet;
            if (signalSet == null)
                return names;

            foreach (Signal signal in signalSet)
            {
                SegmentSignal segmentSignal = signal as SegmentSignal;
                if (segmentSignal == null)
                    continue;
                foreach (Segment segment in segmentSignal.Segments)
                {
                    foreach (ISymbol symbol in SymbolsOf(segment))
                    {
                        IStringSymbol alias = symbol as IStringSymbol;
                        if (alias != null && !string.IsNullOrEmpty(alias.Value) && !names.Contains(alias.Value))
                            names.Add(alias.Value);
                    }
                }
            }
            if (signalSet.Generator != null)
            {
                foreach (string name in signalSet.Generator.Assignments.Keys)
                {
                    if (!signalSet.Contains(name) && !names.Contains(name))
                        names.Add(name);
                }
            }
            return names;
        }

        public IMappingOptions GetMappingOptions(ISignalGenerator g)
        {
            SignalGenerator generator = g as SignalGenerator;
            if (generator == null)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The generator does not belong to this model.");
            return generator.Options;
        }

        #endregion

        #region Evaluation

        /// <summary>
        /// The duration of a segment in seconds. NaN when it is known only on the platform (a
        /// watcher or variable-alias duration); 0 for an empty loop, operation or signal value.
        /// </summary>
        public double GetSegmentLength(ISignalSegment s)
        {
            return Evaluator.Length(Own(s));
        }

        /// <summary>
        /// Samples at t = 0, r, 2r, ... below the segment length, t relative to the segment start.
        /// False (with an empty value) when the segment has no positive length.
        /// </summary>
        public bool EvaluateSegment(ISignalSegment s, double resolution, out ISignalValue result)
        {
            return new Evaluator(resolution).Evaluate(Own(s), out result);
        }

        public bool CheckCondition(string condition, ref string message)
        {
            return ConditionChecker.Check(condition, out message);
        }

        #endregion

        #region Factories and copies

        public ISignalDescription CreateSegmentSignal(string name)
        {
            return new SegmentSignal(this, name);
        }

        public ISignalDescription CreateOperationSignal(string name)
        {
            return new OperationSignal(this, name);
        }

        /// <summary>Only operation segments; the other kinds have their own factories.</summary>
        public ISignalSegment CreateSegment(SegmentTypes t)
        {
            if (t != SegmentTypes.Operation)
                throw new StimulusException(ErrorCodes.InvalidArgument, "CreateSegment creates operation segments only; use the factory of the " + t + " segment.");
            return new OperationSegment(this);
        }

        public ISignalSegment CreateConstSegment(double duration, double value)
        {
            return new ConstSegment(this, duration, value);
        }

        public ISignalSegment CreateSineSegment(double duration, double amplitude, double period, double phase, double offset)
        {
            return new SineSegment(this, duration, amplitude, period, phase, offset);
        }

        public ISignalSegment CreateSawSegment(double duration, double amplitude, double period, double offset, double phase, double dutyCycle)
        {
            return new SawSegment(this, duration, amplitude, period, offset, phase, dutyCycle);
        }

        public ISignalSegment CreateExpSegment(double duration, double start, double stop, double tau)
        {
            return new ExpSegment(this, duration, start, stop, tau);
        }

        public ISignalSegment CreateRampSlopeSegment(double duration, double slope, double offset)
        {
            return new RampSlopeSegment(this, duration, slope, offset);
        }

        public ISignalSegment CreateIdleSegment(double duration)
        {
            return new IdleSegment(this, duration);
        }

        public ISignalSegment CreatePulseSegment(double duration, double amplitude, double period, double offset, double dutyCycle, double phase)
        {
            return new PulseSegment(this, duration, amplitude, period, offset, dutyCycle, phase);
        }

        public ISignalSegment CreateNoiseSegment(double duration, double mean, double sigma, double seed)
        {
            return new NoiseSegment(this, duration, mean, sigma, seed);
        }

        public ISignalSegment CreateRampSegment(double duration, double start, double stop)
        {
            return new RampSegment(this, duration, start, stop);
        }

        /// <summary>value may be null (no data yet).</summary>
        public ISignalSegment CreateSignalValueSegment(ISignalValue value, InterpolationTypes interpolation)
        {
            return new SignalValueSegment(this, value, interpolation);
        }

        public ISignalSegment CreateLoopSegment(uint loopCount)
        {
            return new LoopSegment(this, loopCount);
        }

        public ISymbol CreateConstSymbol(double value)
        {
            return new ConstSymbol(value);
        }

        public ISymbol CreateStringSymbol(string value)
        {
            return new StringSymbol(value);
        }

        public ISymbol CreateSignalSymbol(ISignalDescription signal)
        {
            return new SignalSymbol(signal);
        }

        public ISymbol CreateWatcherSymbol(IConditionWatcher watcher)
        {
            if (watcher == null)
                throw new StimulusException(ErrorCodes.InvalidArgument, "A watcher symbol needs a watcher.");
            return new WatcherSymbol(watcher);
        }

        /// <summary>A watcher without timeout; CheckCondition tells whether the condition is well-formed.</summary>
        public IConditionWatcher CreateWatcher(string condition)
        {
            return new ConditionWatcher(condition);
        }

        /// <summary>An IXYValue holding copies of the two vectors; x must ascend.</summary>
        public ISignalValue CreateSignalValue(double[] xVector, double[] fcnValues)
        {
            if (xVector == null || fcnValues == null || xVector.Length != fcnValues.Length)
                throw new StimulusException(ErrorCodes.InvalidArgument, "A signal value needs an x vector and function values of the same length.");
            for (int i = 1; i < xVector.Length; i++)
            {
                if (!(xVector[i] >= xVector[i - 1]))
                    throw new StimulusException(ErrorCodes.InvalidArgument, "The x vector of a signal value must ascend (index " + i + ").");
            }
            return new XYValue((double[])xVector.Clone(), (double[])fcnValues.Clone());
        }

        public ISignalSegment CopySegment(ISignalSegment s, bool keepReferences)
        {
            return Own(s).Copy(keepReferences);
        }

        public ISignalDescription CopySignalDescription(ISignalDescription s, bool keepReferences)
        {
            return Own(s).Copy(keepReferences);
        }

        internal static ISymbol CopySymbol(ISymbol symbol, bool keepReferences)
        {
            if (symbol is IConstSymbol) return new ConstSymbol(((IConstSymbol)symbol).Value);
            if (symbol is IStringSymbol) return new StringSymbol(((IStringSymbol)symbol).Value);
            if (symbol is ISignalSymbol) return new SignalSymbol(keepReferences ? ((ISignalSymbol)symbol).Signal : null);
            if (symbol is IWatcherSymbol)
            {
                IConditionWatcher watcher = ((IWatcherSymbol)symbol).Watcher;
                return new WatcherSymbol(new ConditionWatcher(watcher.Condition) { Timeout = watcher.Timeout });
            }
            return symbol;
        }

        #endregion

        #region Checks used by the model's objects

        internal Segment Own(ISignalSegment s)
        {
            Segment segment = s as Segment;
            if (segment == null || segment.Model != this)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The segment does not belong to this model.");
            return segment;
        }

        internal Signal Own(ISignalDescription s)
        {
            Signal signal = s as Signal;
            if (signal == null || signal.Model != this)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The signal does not belong to this model.");
            return signal;
        }

        /// <summary>The segment, if it is detached and taking it into container makes no circle.</summary>
        internal Segment Attachable(ISignalSegment s, object container)
        {
            Segment segment = Own(s);
            if (segment.Container != null)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The segment already belongs to a signal, loop or operation.");
            for (object owner = container; owner is Segment; owner = ((Segment)owner).Container)
            {
                if (owner == segment)
                    throw new StimulusException(ErrorCodes.InvalidArgument, "A segment cannot contain itself.");
            }
            return segment;
        }

        /// <summary>Puts value into an operand slot of container in place of current (either may be null).</summary>
        internal Segment Reattach(Segment current, ISignalSegment value, OperationSegment container)
        {
            if (value == current)
                return current;
            Segment operand = value == null ? null : Attachable(value, container);
            if (current != null)
                current.Container = null;
            if (operand != null)
                operand.Container = container;
            return operand;
        }

        internal static void CheckPosition(int position, int count)
        {
            if (position < 0 || position > count)
                throw new StimulusException(ErrorCodes.InvalidArgument, "Position " + position + " is outside 0.." + count + ".");
        }

        internal static void CheckName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new StimulusException(ErrorCodes.InvalidArgument, "A signal needs a name.");
        }

        #endregion
    }
}
