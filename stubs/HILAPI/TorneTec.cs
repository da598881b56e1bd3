// Stands in for the host's stimulus model (ASAM HILAPI / HILAPI.torneTec): the HILAPI.torneTec
// extension interfaces, events, resources and errors that the view library uses. The in-memory
// model is in Model/.
//
// Inside `namespace HILAPI.*` the simple name `torneTec` means HILAPI.torneTec; ASAM types are
// reached through `using ASAM.…` (no ASAM namespace exists below HILAPI).

using System;
using System.Collections.Generic;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using ASAM.HILAPI.Interfaces.Common.WatcherHandling;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;

namespace HILAPI.torneTec.Extensions
{
    /// <summary>
    /// Segment kinds: the twelve the model creates, and DialogParameterSegment, which the view
    /// names but has no display name for. ViewHelper.FillIcons keys a dictionary by display name
    /// over all values, so no further unnamed kind may be added.
    /// </summary>
    public enum ExtendedSegmentTypes
    {
        Const, Ramp, RampSlope, Sin, Saw, Exp, Idle, Pulse, Noise, SignalValue, Operation, Loop,
        DialogParameterSegment
    }

    public interface IDSSignalSegment : ISignalSegment
    {
        ExtendedSegmentTypes SegmentType { get; }
        string Comment { get; set; }
    }

    public interface IDSLoopSegment : IDSSignalSegment, IEnumerable<ISignalSegment>
    {
        uint LoopCount { get; set; }
        int Count { get; }
        /// <summary>-1 if absent.</summary>
        int IndexOf(ISignalSegment s);
        void Add(ISignalSegment s);
        /// <summary>Note the order: item first, then index.</summary>
        void Insert(ISignalSegment s, int position);
        void Remove(ISignalSegment s);
        ISignalSegment this[int index] { get; }
    }

    public interface IDSOperationSegment : IDSSignalSegment
    {
        /// <summary>= LeftSegment; null = unset.</summary>
        IDSSignalSegment DSLeftSegment { get; }
        IDSSignalSegment DSRightSegment { get; }
    }

    public interface IDSSignalDescription : ISignalDescription
    {
        /// <summary>May hold macros such as {%VARIABLE%} and {%BLOCK%}.</summary>
        string Caption { get; set; }
        /// <summary>The host's variable object of the mapping, or null (a cache).</summary>
        object MappedVariable { get; set; }
        /// <summary>The host's ID of that variable (a cache).</summary>
        string MappedVariableID { get; set; }
        bool ShowGrid { get; set; }
        bool SynchronizedXAxsis { get; set; }
    }

    public interface IDSSegmentSignalDescription : ISegmentSignalDescription, IDSSignalDescription, IEnumerable<ISignalSegment>
    {
        /// <summary>Passes of the whole signal, >= 1.</summary>
        uint LoopCount { get; set; }
        int Count { get; }
        /// <summary>Direct children only, else -1.</summary>
        int IndexOf(ISignalSegment s);
        ISignalSegment this[int index] { get; }
        bool BlockRepresentation { get; set; }
        bool ShowParameters { get; set; }
    }

    public interface IDSSignalDescriptionSet : ISignalDescriptionSet
    {
        /// <summary>Seconds; &lt;= 0 = the view's default.</summary>
        double PlotResolution { get; set; }
        int Count { get; }
        int IndexOf(ISignalDescription s);
        ISignalDescription this[int index] { get; }
        /// <summary>null if absent.</summary>
        ISignalDescription this[string name] { get; }
    }

    public interface IDSSignalGenerator : ISignalGenerator
    {
        string Name { get; set; }
        string FileName { get; }
        /// <summary>"" = no platform.</summary>
        string DeviceName { get; }
        string DeviceConnectionID { get; }
        bool IsMPMember { get; }
        string[] AvailableDevices { get; }
    }

    public delegate void ObjectChangedEventHandler<T>(T element, string info);
    public delegate void SignalEventHandler<TParent, TItem>(TParent parent, TItem item, string info, int position);
    public delegate void ParamChangedEventHandler<TItem, TParam>(TItem item, TParam param, string paramName, bool updateAll);

    /// <summary>Change events of the stimulus model, raised synchronously after each change.</summary>
    public interface IStimulusEvents
    {
        event ObjectChangedEventHandler<ISignalGenerator> OnSignalGeneratorChanged;
        event SignalEventHandler<ISignalDescriptionSet, ISignalDescription> OnAddSignal;
        event SignalEventHandler<ISignalDescriptionSet, ISignalDescription> OnDeleteSignal;
        event SignalEventHandler<ISegmentSignalDescription, ISignalSegment> OnAddSegment;
        event SignalEventHandler<ISegmentSignalDescription, ISignalSegment> OnDeleteSegment;
        event SignalEventHandler<IDSLoopSegment, ISignalSegment> OnLoopSegmentChanged;
        event ParamChangedEventHandler<IOperationSignalDescription, object> OnOperationSignalChanged;
        event ParamChangedEventHandler<ISignalSegment, ISymbol> OnSegmentParameterChanged;
        event ParamChangedEventHandler<ISignalGenerator, object> OnMappingChanged;
        event ParamChangedEventHandler<ISignalDescription, object> OnSignalParameterChanged;
        event ParamChangedEventHandler<ISignalDescriptionSet, object> OnSignalSetParamChanged;
    }

    /// <summary>Queries, factories and evaluation of the stimulus model.</summary>
    public interface IStimulusAccess
    {
        IDSSegmentSignalDescription GetParentSignal(ISignalSegment s);
        IDSSignalDescriptionSet GetParentSet(ISignalDescription s);
        object GetParentContainer(ISignalSegment s);
        void GetParents(object item, ref List<object> parents);
        void GetReferencedSignals(ISignalDescription s, ref List<ISignalDescription> list);
        double GetSegmentLength(ISignalSegment s);
        bool EvaluateSegment(ISignalSegment s, double resolution, out ISignalValue result);
        IMappingOptions GetMappingOptions(ISignalGenerator g);
        List<string> GetAllLinkableSymbols(ISignalDescriptionSet set);
        bool CheckCondition(string condition, ref string message);
        IConditionWatcher CreateWatcher(string condition);
        ISignalSegment CopySegment(ISignalSegment s, bool keepReferences);
        ISignalDescription CopySignalDescription(ISignalDescription s, bool keepReferences);
        ISignalDescription CreateSegmentSignal(string name);
        ISignalDescription CreateOperationSignal(string name);
        ISignalSegment CreateSegment(SegmentTypes t);
        ISignalSegment CreateConstSegment(double duration, double value);
        ISignalSegment CreateSineSegment(double duration, double amplitude, double period, double phase, double offset);
        ISignalSegment CreateSawSegment(double duration, double amplitude, double period, double offset, double phase, double dutyCycle);
        ISignalSegment CreateExpSegment(double duration, double start, double stop, double tau);
        ISignalSegment CreateRampSlopeSegment(double duration, double slope, double offset);
        ISignalSegment CreateIdleSegment(double duration);
        ISignalSegment CreatePulseSegment(double duration, double amplitude, double period, double offset, double dutyCycle, double phase);
        ISignalSegment CreateNoiseSegment(double duration, double mean, double sigma, double seed);
        ISignalSegment CreateRampSegment(double duration, double start, double stop);
        ISignalSegment CreateSignalValueSegment(ISignalValue value, InterpolationTypes interpolation);
        ISignalSegment CreateLoopSegment(uint loopCount);
        ISymbol CreateConstSymbol(double value);
        ISymbol CreateStringSymbol(string value);
        ISymbol CreateSignalSymbol(ISignalDescription signal);
        ISymbol CreateWatcherSymbol(IConditionWatcher watcher);
        /// <summary>A signal value (an IXYValue) from a time vector and its function values.</summary>
        ISignalValue CreateSignalValue(double[] xVector, double[] fcnValues);
    }
}

namespace HILAPI.torneTec.Extensions.Resources.NonLocalizable
{
    /// <summary>The names of the mapping options.</summary>
    public static class CommonResources
    {
        public const string IDS_Mapping_Option_Device = "Device";
        public const string IDS_Mapping_Option_PlatformType = "PlatformType";
        public const string IDS_Mapping_Option_VarDesc = "VariableDescription";
    }
}

namespace HILAPI.torneTec.MAPort.Error
{
    /// <summary>Thrown by the stimulus model when it cannot do what was asked.</summary>
    public class StimulusException : Exception
    {
        public StimulusException(int code, string message)
            : this(code, message, null)
        {
        }

        public StimulusException(int code, string message, Exception inner)
            : base(message, inner)
        {
            Code = code;
            Inner = inner;
        }

        public int Code { get; private set; }

        /// <summary>An extra inner error beside InnerException; may be null.</summary>
        public Exception Inner { get; private set; }
    }

    /// <summary>Signals refer to each other in a circle, so they cannot be evaluated.</summary>
    public class CircularReferenceException : StimulusException
    {
        public CircularReferenceException(string message)
            : base(ErrorCodes.CircularReference, message)
        {
        }
    }

    /// <summary>The codes the stand-in gives its StimulusExceptions.</summary>
    internal static class ErrorCodes
    {
        /// <summary>A name, index or object that does not fit (duplicate name, bad position, already attached, absent).</summary>
        public const int InvalidArgument = 1;
        /// <summary>A value that is known only on the running platform (variable alias, watcher, idle level).</summary>
        public const int NotEvaluableOffline = 2;
        /// <summary>A parameter that is missing or of a kind the parameter cannot take.</summary>
        public const int InvalidParameter = 3;
        public const int CircularReference = 4;
        /// <summary>More samples than the stand-in evaluates at once.</summary>
        public const int TooManySamples = 5;
    }
}
