// Stands in for the host's stimulus model (ASAM HILAPI / HILAPI.torneTec): symbols, the condition
// watcher and the sampled signal value.

using System;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using ASAM.HILAPI.Interfaces.Common.WatcherHandling;

namespace HILAPI.torneTec.Model
{
    internal class ConstSymbol : IConstSymbol
    {
        public ConstSymbol(double value) { Value = value; }
        public double Value { get; private set; }
        public override string ToString() { return Value.ToString(); }
    }

    /// <summary>A variable alias.</summary>
    internal class StringSymbol : IStringSymbol
    {
        public StringSymbol(string value) { Value = value; }
        public string Value { get; private set; }
        public override string ToString() { return Value ?? ""; }
    }

    /// <summary>A parameter that follows another signal.</summary>
    internal class SignalSymbol : ISignalSymbol
    {
        public SignalSymbol(ISignalDescription signal) { Signal = signal; }
        public ISignalDescription Signal { get; private set; }
        public override string ToString() { return Signal == null ? "" : Signal.Name; }
    }

    /// <summary>A duration that lasts until the watcher fires.</summary>
    internal class WatcherSymbol : IWatcherSymbol
    {
        public WatcherSymbol(IConditionWatcher watcher) { Watcher = watcher; }
        public IConditionWatcher Watcher { get; private set; }
        public override string ToString() { return Watcher.Condition; }
    }

    internal class ConditionWatcher : IConditionWatcher
    {
        public ConditionWatcher(string condition)
        {
            Condition = condition;
            Timeout = -1;
        }

        public string Condition { get; private set; }
        public double Timeout { get; set; }
    }

    internal class FloatVectorValue : IFloatVectorValue
    {
        public FloatVectorValue(double[] value) { Value = value; }
        public long Count { get { return Value.Length; } }
        public double[] Value { get; private set; }
    }

    /// <summary>Samples (x, y); both vectors have the same length.</summary>
    internal class XYValue : IXYValue
    {
        public XYValue(double[] x, double[] y)
        {
            if (x.Length != y.Length)
                throw new ArgumentException("The x vector and the function values differ in length.");
            XVector = new FloatVectorValue(x);
            FcnValues = new FloatVectorValue(y);
        }

        public long Length { get { return XVector.Count; } }
        public IFloatVectorValue XVector { get; private set; }
        public IFloatVectorValue FcnValues { get; private set; }
    }
}
