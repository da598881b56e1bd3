// Stands in for the host's stimulus model (ASAM HILAPI / HILAPI.torneTec): segment lengths and
// offline evaluation of segments and signals.
//
// Every curve is sampled at t = 0, r, 2r, ... below its length, t relative to its own start.
// A parameter that refers to a signal follows that signal: at sample time t it takes the signal's
// value at t (from the signal's start; the last value holds after its end). What is known only on
// the running platform (a variable alias, a watcher duration, the level during an idle segment)
// is never guessed: lengths give NaN, values throw a StimulusException.

using System;
using System.Collections.Generic;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using HILAPI.torneTec.MAPort.Error;

namespace HILAPI.torneTec.Model
{
    internal class Evaluator
    {
        /// <summary>The view's plot resolution when its set gives none (ViewHelper.DefaultResolution).</summary>
        internal const double DefaultResolution = 0.01;

        /// <summary>Upper bound of samples per curve, to fail instead of running out of memory.</summary>
        private const long MaxSamples = 20000000;

        /// <summary>Samples x (ascending) and y, and the end of the curve (x of the last sample lies below it).</summary>
        private class Curve
        {
            public double[] X;
            public double[] Y;
            public double End;
        }

        private readonly double resolution;
        /// <summary>Signals being evaluated, to find circles.</summary>
        private readonly HashSet<Signal> active = new HashSet<Signal>();
        private readonly Dictionary<Signal, Curve> signalCurves = new Dictionary<Signal, Curve>();

        public Evaluator(double resolution)
        {
            if (!(resolution > 0) || double.IsInfinity(resolution))
                throw new StimulusException(ErrorCodes.InvalidArgument, "The resolution must be a positive number of seconds.");
            this.resolution = resolution;
        }

        #region Lengths

        /// <summary>
        /// Duration = its constant (NaN for a watcher or alias); signal value = last x plus the
        /// plot resolution of its set, the step the view draws after the last sample; loop = sum of
        /// its children times LoopCount; operation = the longer operand (0 without operands).
        /// </summary>
        public static double Length(Segment segment)
        {
            if (segment is ParameterSegment)
            {
                IConstSymbol duration = ((ParameterSegment)segment).Duration as IConstSymbol;
                return duration == null ? double.NaN : duration.Value;
            }
            if (segment is SignalValueSegment)
            {
                ISignalValue value = ((SignalValueSegment)segment).SignalValue;
                if (value == null || value.Length <= 0)
                    return 0;
                double[] x = value.XVector.Value;
                return x[x.Length - 1] + PlotResolutionOf(segment);
            }
            if (segment is LoopSegment)
            {
                LoopSegment loop = (LoopSegment)segment;
                double sum = 0;
                foreach (Segment child in loop.Children)
                    sum += Length(child);
                return sum * loop.LoopCount;
            }
            OperationSegment operation = (OperationSegment)segment;
            double left = operation.LeftSegment == null ? 0 : Length((Segment)operation.LeftSegment);
            double right = operation.RightSegment == null ? 0 : Length((Segment)operation.RightSegment);
            return Math.Max(left, right);
        }

        /// <summary>The plot resolution of the set that holds the segment, else the view's default.</summary>
        private static double PlotResolutionOf(Segment segment)
        {
            SegmentSignal signal = (SegmentSignal)segment.Model.GetParentSignal(segment);
            double resolution = signal == null || signal.Set == null ? 0 : signal.Set.PlotResolution;
            return resolution > 0 ? resolution : DefaultResolution;
        }

        #endregion

        #region Entry points

        public bool Evaluate(Segment segment, out ISignalValue result)
        {
            double length = Length(segment);
            if (double.IsNaN(length))
                throw NotOffline("The length of this " + segment.SegmentType + " segment is known only on the platform.");
            if (!(length > 0))
            {
                result = new XYValue(new double[0], new double[0]);
                return false;
            }
            Curve curve = Evaluate(segment);
            result = new XYValue(curve.X, curve.Y);
            return curve.X.Length > 0;
        }

        /// <summary>The whole signal; a last point at its end holds the last value.</summary>
        public ISignalValue SignalValue(Signal signal)
        {
            Curve curve = EvaluateSignal(signal);
            int n = curve.X.Length;
            if (n == 0 || !(curve.End > curve.X[n - 1]))
                return new XYValue(curve.X, curve.Y);
            double[] x = new double[n + 1];
            double[] y = new double[n + 1];
            curve.X.CopyTo(x, 0);
            curve.Y.CopyTo(y, 0);
            x[n] = curve.End;
            y[n] = y[n - 1];
            return new XYValue(x, y);
        }

        #endregion

        #region Segments

        private Curve Evaluate(Segment segment)
        {
            double length = Length(segment);
            if (double.IsNaN(length))
                throw NotOffline("The length of this " + segment.SegmentType + " segment is known only on the platform.");
            if (segment is LoopSegment)
            {
                LoopSegment loop = (LoopSegment)segment;
                return Concatenate(loop.Children, loop.LoopCount);
            }
            if (segment is OperationSegment)
            {
                OperationSegment operation = (OperationSegment)segment;
                Curve left = operation.LeftSegment == null ? null : Evaluate((Segment)operation.LeftSegment);
                Curve right = operation.RightSegment == null ? null : Evaluate((Segment)operation.RightSegment);
                return Combine(operation.Operation, left, right);
            }

            double[] t = Times(length);
            Curve curve = new Curve { X = t, Y = new double[t.Length], End = length };
            double[] y = curve.Y;
            if (t.Length == 0)
                return curve;
            if (segment is SignalValueSegment)
            {
                ISignalValue value = ((SignalValueSegment)segment).SignalValue;
                Curve data = new Curve { X = value.XVector.Value, Y = value.FcnValues.Value };
                for (int i = 0; i < t.Length; i++)
                    y[i] = ValueAt(data, t[i]);
            }
            else if (segment is ConstSegment)
            {
                double[] c = Parameter(((ConstSegment)segment).Value, "Value", t);
                c.CopyTo(y, 0);
            }
            else if (segment is IdleSegment)
            {
                throw NotOffline("During an idle segment the variable keeps the level it has on the platform.");
            }
            else if (segment is RampSegment)
            {
                RampSegment ramp = (RampSegment)segment;
                double[] start = Parameter(ramp.Start, "Start", t);
                double[] stop = Parameter(ramp.Stop, "Stop", t);
                for (int i = 0; i < t.Length; i++)
                    y[i] = start[i] + (stop[i] - start[i]) * t[i] / length;
            }
            else if (segment is RampSlopeSegment)
            {
                RampSlopeSegment ramp = (RampSlopeSegment)segment;
                double[] offset = Parameter(ramp.Offset, "Offset", t);
                double[] slope = Parameter(ramp.Slope, "Slope", t);
                for (int i = 0; i < t.Length; i++)
                    y[i] = offset[i] + slope[i] * t[i];
            }
            else if (segment is WaveSegment)
            {
                WaveSegment wave = (WaveSegment)segment;
                double[] amplitude = Parameter(wave.Amplitude, "Amplitude", t);
                double[] period = Parameter(wave.Period, "Period", t);
                double[] phase = Parameter(wave.Phase, "Phase", t);
                double[] offset = Parameter(wave.Offset, "Offset", t);
                SawSegment saw = segment as SawSegment;
                PulseSegment pulse = segment as PulseSegment;
                double[] duty = saw != null ? Parameter(saw.DutyCycle, "DutyCycle", t)
                    : pulse != null ? Parameter(pulse.DutyCycle, "DutyCycle", t) : null;
                for (int i = 0; i < t.Length; i++)
                {
                    // Saw and pulse: within each period (shifted by phase, in periods) the saw rises
                    // from offset to offset + amplitude during the duty cycle and falls back during
                    // the rest; the pulse is offset + amplitude during the duty cycle, else offset.
                    double f = Fraction(t[i] / period[i] + phase[i]);
                    if (saw != null)
                        y[i] = offset[i] + amplitude[i] * (f < duty[i] ? f / duty[i] : (1 - f) / (1 - duty[i]));
                    else if (pulse != null)
                        y[i] = offset[i] + (f < duty[i] ? amplitude[i] : 0);
                    else
                        y[i] = offset[i] + amplitude[i] * Math.Sin(2 * Math.PI * (t[i] / period[i] + phase[i]));
                }
            }
            else if (segment is ExpSegment)
            {
                ExpSegment exp = (ExpSegment)segment;
                double[] start = Parameter(exp.Start, "Start", t);
                double[] stop = Parameter(exp.Stop, "Stop", t);
                double[] tau = Parameter(exp.Tau, "Tau", t);
                for (int i = 0; i < t.Length; i++)
                    y[i] = start[i] + (stop[i] - start[i]) * (1 - Math.Exp(-t[i] / tau[i]));
            }
            else if (segment is NoiseSegment)
            {
                // Normally distributed (Box-Muller); the same seed gives the same samples.
                NoiseSegment noise = (NoiseSegment)segment;
                double[] mean = Parameter(noise.Mean, "Mean", t);
                double[] sigma = Parameter(noise.Sigma, "Sigma", t);
                IConstSymbol seed = noise.Seed as IConstSymbol;
                if (seed == null)
                    throw new StimulusException(ErrorCodes.InvalidParameter, "The seed of a noise segment must be a constant.");
                Random random = new Random((int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Math.Round(seed.Value))));
                for (int i = 0; i < t.Length; i++)
                {
                    double u1 = 1.0 - random.NextDouble();
                    double u2 = random.NextDouble();
                    double z = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2);
                    y[i] = mean[i] + sigma[i] * z;
                }
            }
            else
            {
                throw new StimulusException(ErrorCodes.InvalidArgument, "Unknown segment kind " + segment.SegmentType + ".");
            }
            return curve;
        }

        /// <summary>The values of a parameter at the times t.</summary>
        private double[] Parameter(ISymbol symbol, string name, double[] t)
        {
            double[] values = new double[t.Length];
            if (symbol is IConstSymbol)
            {
                double value = ((IConstSymbol)symbol).Value;
                for (int i = 0; i < values.Length; i++)
                    values[i] = value;
            }
            else if (symbol is ISignalSymbol)
            {
                ISignalDescription referenced = ((ISignalSymbol)symbol).Signal;
                if (referenced == null)
                    throw new StimulusException(ErrorCodes.InvalidParameter, "The parameter " + name + " refers to no signal.");
                Curve curve = EvaluateSignal(referenced);
                if (curve.X.Length == 0)
                    throw new StimulusException(ErrorCodes.InvalidParameter, "The parameter " + name + " refers to the signal '" + referenced.Name + "', which has no samples.");
                for (int i = 0; i < values.Length; i++)
                    values[i] = ValueAt(curve, t[i]);
            }
            else if (symbol is IStringSymbol)
            {
                throw NotOffline("The parameter " + name + " is the variable alias '" + ((IStringSymbol)symbol).Value + "'; its value is known only on the platform.");
            }
            else if (symbol == null)
            {
                throw new StimulusException(ErrorCodes.InvalidParameter, "The parameter " + name + " is not set.");
            }
            else
            {
                throw new StimulusException(ErrorCodes.InvalidParameter, "The parameter " + name + " cannot be a " + symbol.GetType().Name + ".");
            }
            return values;
        }

        #endregion

        #region Signals

        private Curve EvaluateSignal(ISignalDescription description)
        {
            Signal signal = description as Signal;
            if (signal == null)
                throw new StimulusException(ErrorCodes.InvalidArgument, "The signal does not belong to this model.");
            Curve curve;
            if (signalCurves.TryGetValue(signal, out curve))
                return curve;
            if (!active.Add(signal))
                throw new CircularReferenceException("The signal '" + signal.Name + "' depends on itself through the signals it refers to.");
            try
            {
                if (signal is SegmentSignal)
                {
                    SegmentSignal segmentSignal = (SegmentSignal)signal;
                    curve = Concatenate(segmentSignal.Segments, segmentSignal.LoopCount);
                }
                else
                {
                    OperationSignal operation = (OperationSignal)signal;
                    Curve left = operation.LeftSignal == null ? null : EvaluateSignal(operation.LeftSignal);
                    Curve right = operation.RightSignal == null ? null : EvaluateSignal(operation.RightSignal);
                    curve = Combine(operation.Operation, left, right);
                }
            }
            finally
            {
                active.Remove(signal);
            }
            signalCurves[signal] = curve;
            return curve;
        }

        #endregion

        #region Curves

        /// <summary>The segments one after another, passes times.</summary>
        private Curve Concatenate(IList<Segment> segments, uint passes)
        {
            List<Curve> curves = new List<Curve>();
            foreach (Segment segment in segments)
                curves.Add(Evaluate(segment));

            List<double> x = new List<double>();
            List<double> y = new List<double>();
            double start = 0;
            for (uint pass = 0; pass < passes; pass++)
            {
                foreach (Curve curve in curves)
                {
                    CheckSampleCount(x.Count + curve.X.Length);
                    for (int i = 0; i < curve.X.Length; i++)
                    {
                        x.Add(start + curve.X[i]);
                        y.Add(curve.Y[i]);
                    }
                    start += curve.End;
                }
            }
            return new Curve { X = x.ToArray(), Y = y.ToArray(), End = start };
        }

        /// <summary>
        /// Two operands (null = absent) sample by sample, as long as the longer one. Where both
        /// exist: Plus adds, Mult multiplies, Replace takes the right one; where only one exists,
        /// it is taken as it is.
        /// </summary>
        private Curve Combine(OperationTypes operation, Curve left, Curve right)
        {
            double end = Math.Max(left == null ? 0 : left.End, right == null ? 0 : right.End);
            double[] t = Times(end);
            double[] y = new double[t.Length];
            for (int i = 0; i < t.Length; i++)
            {
                // t lies below the longer end, so at least one operand exists here.
                bool hasLeft = left != null && t[i] < left.End;
                bool hasRight = right != null && t[i] < right.End;
                double a = hasLeft ? ValueAt(left, t[i]) : 0;
                double b = hasRight ? ValueAt(right, t[i]) : 0;
                if (hasLeft && hasRight)
                    y[i] = operation == OperationTypes.Plus ? a + b : operation == OperationTypes.Mult ? a * b : b;
                else
                    y[i] = hasLeft ? a : b;
            }
            return new Curve { X = t, Y = y, End = end };
        }

        /// <summary>t = 0, r, 2r, ... below length.</summary>
        private double[] Times(double length)
        {
            long n = length > 0 ? (long)Math.Ceiling(length / resolution - 1e-9) : 0;
            CheckSampleCount(n);
            double[] t = new double[n];
            for (long i = 0; i < n; i++)
                t[i] = i * resolution;
            return t;
        }

        /// <summary>The sample at or before t (the first one before the curve starts).</summary>
        private double ValueAt(Curve curve, double t)
        {
            int index = Array.BinarySearch(curve.X, t + resolution * 1e-6);
            if (index < 0)
                index = ~index - 1;
            return curve.Y[Math.Max(0, Math.Min(index, curve.Y.Length - 1))];
        }

        private static double Fraction(double value)
        {
            return value - Math.Floor(value);
        }

        private static void CheckSampleCount(long n)
        {
            if (n > MaxSamples)
                throw new StimulusException(ErrorCodes.TooManySamples, "Evaluating this would need more than " + MaxSamples + " samples; use a coarser resolution.");
        }

        private static StimulusException NotOffline(string message)
        {
            return new StimulusException(ErrorCodes.NotEvaluableOffline, message);
        }

        #endregion
    }
}
