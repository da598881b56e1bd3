// Stands in for the host's stimulus model (ASAM HILAPI / HILAPI.torneTec): the ASAM HILAPI
// interfaces and enums that the view library uses. The in-memory model is in Model/.
//
// Inside `namespace ASAM.HILAPI.*` the simple name `HILAPI` means ASAM.HILAPI, so nothing here
// names a HILAPI.torneTec type.

using System.Collections.Generic;

namespace ASAM.HILAPI.Interfaces.Common.Signal.Enum
{
    /// <summary>The kind of a segment; every kind has its own value.</summary>
    public enum SegmentTypes
    {
        Const, Idle, Exp, Ramp, RampSlope, Sine, Saw, Pulse, Noise, SignalValue, Operation, Loop
    }

    /// <summary>How the two operands of an operation segment or signal are combined.</summary>
    public enum OperationTypes
    {
        Plus = 0,
        Mult = 1,
        /// <summary>The right operand where it exists, else the left one.</summary>
        Replace = 2
    }

    /// <summary>How a signal value is read between its samples.</summary>
    public enum InterpolationTypes
    {
        /// <summary>Each sample holds until the next one.</summary>
        Step
    }
}

namespace ASAM.HILAPI.Interfaces.Common.Symbol
{
    /// <summary>A segment parameter: a constant, a variable alias, a signal or a watcher.</summary>
    public interface ISymbol
    {
    }

    public interface IConstSymbol : ISymbol
    {
        double Value { get; }
    }

    /// <summary>A variable alias; its value is known only on the running platform.</summary>
    public interface IStringSymbol : ISymbol
    {
        string Value { get; }
    }
}

namespace ASAM.HILAPI.Interfaces.Common.ValueContainer
{
    /// <summary>Sampled data: x ascending, one function value per x.</summary>
    public interface ISignalValue
    {
        /// <summary>Number of samples; 0 = no data.</summary>
        long Length { get; }
        IFloatVectorValue XVector { get; }
        IFloatVectorValue FcnValues { get; }
    }

    public interface IXYValue : ISignalValue
    {
    }

    public interface IFloatVectorValue
    {
        long Count { get; }
        double[] Value { get; }
    }
}

namespace ASAM.HILAPI.Interfaces.Common.WatcherHandling
{
    public interface IWatcher
    {
    }

    /// <summary>Fires when its condition becomes true on the platform.</summary>
    public interface IConditionWatcher : IWatcher
    {
        string Condition { get; }
        /// <summary>Seconds; -1 = no timeout.</summary>
        double Timeout { get; set; }
    }
}

namespace ASAM.HILAPI.Interfaces.Common.Signal
{
    using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
    using ASAM.HILAPI.Interfaces.Common.Symbol;
    using ASAM.HILAPI.Interfaces.Common.ValueContainer;
    using ASAM.HILAPI.Interfaces.Common.WatcherHandling;

    public interface ISignalSegment
    {
        SegmentTypes Type { get; }
    }

    public interface IConstSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
        ISymbol Value { get; set; }
    }

    public interface IIdleSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
    }

    public interface IExpSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
        ISymbol Start { get; set; }
        ISymbol Stop { get; set; }
        ISymbol Tau { get; set; }
    }

    public interface IRampSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
        ISymbol Start { get; set; }
        ISymbol Stop { get; set; }
    }

    public interface IRampSlopeSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
        ISymbol Offset { get; set; }
        ISymbol Slope { get; set; }
    }

    public interface ISineSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
        ISymbol Amplitude { get; set; }
        ISymbol Period { get; set; }
        ISymbol Phase { get; set; }
        ISymbol Offset { get; set; }
    }

    public interface ISawSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
        ISymbol Amplitude { get; set; }
        ISymbol Period { get; set; }
        ISymbol Phase { get; set; }
        ISymbol Offset { get; set; }
        ISymbol DutyCycle { get; set; }
    }

    public interface IPulseSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
        ISymbol Amplitude { get; set; }
        ISymbol Period { get; set; }
        ISymbol Phase { get; set; }
        ISymbol Offset { get; set; }
        ISymbol DutyCycle { get; set; }
    }

    public interface INoiseSegment : ISignalSegment
    {
        ISymbol Duration { get; set; }
        ISymbol Mean { get; set; }
        ISymbol Sigma { get; set; }
        ISymbol Seed { get; set; }
    }

    public interface ISignalValueSegment : ISignalSegment
    {
        /// <summary>null = no data.</summary>
        ISignalValue SignalValue { get; set; }
        InterpolationTypes Interpolation { get; }
    }

    public interface IOperationSegment : ISignalSegment
    {
        /// <summary>null = unset.</summary>
        ISignalSegment LeftSegment { get; set; }
        ISignalSegment RightSegment { get; set; }
        OperationTypes Operation { get; set; }
    }

    public interface ISignalDescription
    {
        /// <summary>The signal's unique key in its set.</summary>
        string Name { get; set; }
        string Comment { get; set; }
    }

    public interface ISegmentSignalDescription : ISignalDescription
    {
        void Add(ISignalSegment segment);
        /// <summary>Note the order: item first, then index.</summary>
        void Insert(ISignalSegment segment, int position);
        ISignalSegment RemoveByIndex(int index);
    }

    public interface IOperationSignalDescription : ISignalDescription
    {
        /// <summary>null = unset.</summary>
        ISignalDescription LeftSignal { get; set; }
        ISignalDescription RightSignal { get; set; }
        OperationTypes Operation { get; set; }
        /// <summary>The whole signal sampled every resolution seconds; its last x is the signal end.</summary>
        ISignalValue CreateSignalValue(double resolution);
    }

    public interface ISignalDescriptionSet : IEnumerable<ISignalDescription>
    {
        string Name { get; }
        string Comment { get; set; }
        void Add(ISignalDescription signal);
        /// <summary>Note the order: item first, then index.</summary>
        void Insert(ISignalDescription signal, int position);
        void RemoveByName(string name);
        bool Contains(string name);
        ISignalDescription GetByName(string name);
    }

    public interface ISignalSymbol : ISymbol
    {
        /// <summary>The referenced signal; null when a copy dropped the reference.</summary>
        ISignalDescription Signal { get; }
    }

    public interface IWatcherSymbol : ISymbol
    {
        /// <summary>Never null.</summary>
        IConditionWatcher Watcher { get; }
    }
}

namespace ASAM.HILAPI.Interfaces.MAPort.Stimulus
{
    using ASAM.HILAPI.Interfaces.Common.Signal;

    public interface ISignalGenerator
    {
        /// <summary>Live map signal name (or alias) to variable path ("link").</summary>
        Dictionary<string, string> Assignments { get; }
        ISignalDescriptionSet SignalDescriptionSet { get; }
    }

    public interface IMappingOptions : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>null if absent.</summary>
        string GetByName(string name);
        void Add(string name, string value);
        void Remove(string name);
        void RemoveAll();
    }
}
