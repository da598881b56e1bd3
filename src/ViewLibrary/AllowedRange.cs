using System;

using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Represents a range, that is allowed for a symbol.
    /// </summary>
    public struct AllowedRange
    {
        /// <summary>
        /// Both bounds are inclusive; min 0 and max 0 together mean no range.
        /// </summary>
        double min, max;

        /// <summary>
        /// Returns the minimum value of this range.
        /// </summary>
        public double Min
        {
            get { return this.min; }
        }

        /// <summary>
        /// Returns the maximum value of this range.
        /// </summary>
        public double Max
        {
            get { return this.max; }
        }

        /// <summary>
        /// Initializes a new instance of the AllowedRange structure.
        /// </summary>
        /// <param name="min">the minimum value</param>
        /// <param name="max">the maximum value</param>
        public AllowedRange(double min, double max)
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// Checks a value for validity.
        /// </summary>
        /// <param name="value">the value to check</param>
        /// <returns>true, if valid, otherwise false</returns>
        public bool InRange(double value)
        {
            // An undefined range accepts every value.
            if (!this.IsDefined)
            {
                return true;
            }
            return (value >= this.min) && (value <= this.max);
        }

        /// <summary>
        /// Returns true, if the range is defined, meaning there is a minimum or
        /// a maximum.
        /// </summary>
        public bool IsDefined
        {
            // A range written as exactly (0,0) cannot be told apart from no range and is treated
            // as unlimited.
            get { return !((this.min == 0.0) && (this.max == 0.0)); }
        }
        #region Standard ranges
        
        /// <summary>
        /// Private; callers get it through GetDurationRangeForSegment, which can replace it with a
        /// plot-resolution-based minimum.
        /// </summary>
        private static readonly AllowedRange DurationRange = new AllowedRange(ViewHelper.DefaultResolution * 2, Double.MaxValue);
        public static readonly AllowedRange DutyCycleRange = new AllowedRange(0, 1.0);
        public static readonly AllowedRange PeriodRange = new AllowedRange(ViewHelper.DefaultResolution * 2, Double.MaxValue);
        public static readonly AllowedRange PhaseRange = new AllowedRange(-1.0, 1.0);
        /// <summary>
        /// Bounds lie two inside each int extreme, so every accepted seed fits an Int32.
        /// </summary>
        public static readonly AllowedRange SeedRange = new AllowedRange(-2147483646.0, 2147483645.0);
        public static readonly AllowedRange TauRange = new AllowedRange(ViewHelper.DefaultResolution * 2, Double.MaxValue);
        
        #endregion

        /// <summary>
        /// Minimum duration is twice the parent set's plot resolution, falling back to twice the
        /// default when the set cannot be found or its resolution is zero, negative or equal to the
        /// default.
        /// </summary>
        public static AllowedRange GetDurationRangeForSegment(ISignalSegment segment)
        {
            AllowedRange retVal = AllowedRange.DurationRange;
            double resolution = ViewHelper.DefaultResolution;

            if (segment != null)
            {
                // get current signaldescription
                ISegmentSignalDescription signalDescription = ViewController.Instance.StimulusAccess.GetParentSignal(segment) as ISegmentSignalDescription;
                if (signalDescription != null)
                {
                    HILAPI.torneTec.Extensions.IDSSignalDescriptionSet descriptionSet = ViewController.Instance.StimulusAccess.GetParentSet(signalDescription) as HILAPI.torneTec.Extensions.IDSSignalDescriptionSet;
                    if (descriptionSet != null)
                    {
                        resolution = descriptionSet.PlotResolution;
                        // A resolution equal to the default keeps the shared static range instead
                        // of allocating a new equal one.
                        if ((resolution > 0) && (resolution != ViewHelper.DefaultResolution))
                        {
                            retVal = new AllowedRange(resolution * 2, Double.MaxValue);
                        }
                    }
                }
            }

            return retVal;
        }

        

        
    }
}
