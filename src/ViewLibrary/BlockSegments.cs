/*
 * Builds preview waveforms for the block view. The constructor creates one sine and one constant
 * segment from the fixed defaults below, then samples each through ViewHelper.EvaluateSegment. It
 * caches the resulting x/y arrays by segment type. GetSegmentValues then hands out copies of the
 * cached points, so only these two types can ever be found.
 */
#region --- Using ---

using System;

using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using HILAPI.torneTec.Extensions;





#endregion

namespace torneTec.SignalEditor.ViewLibrary
{
    #region --- Description ---

    // Creates segment wave forms from component values
    // Saves the wave forms for usage in blockview (Diagram about segment parameter)

    #endregion

    public class BlockSegments
    {
        #region --- Variables ---

        /// <summary>
        /// Defaults used for both preview segments, so their curves do not depend on any user data.
        /// </summary>
        private static double DefValDur = 0.6;

        private static double DefValOff = 2d;
        private static double DefValPha = 0d;
        private static double DefValConst = 2d;
        private static double DefValPeri = 0.2;
        private static double DefValAmpl = 1d;

        /// <summary>
        /// Filled once in the constructor and read-only afterwards; holds at most one entry per
        /// segment type.
        /// </summary>
        private System.Collections.Generic.Dictionary<SegmentTypes, ValueArray> segmentValues;

        public struct ValueArray
        {
            public double[] xArray;
            public double[] yArray;

            public ValueArray(double[] xvalues, double[] yvalues)
            {
                xArray = xvalues;
                yArray = yvalues;
            }
        }

        #endregion

        #region --- Construtor ---

        public BlockSegments()
        {

            // The shared stimulus access from the view controller must already exist when a
            // BlockSegments is built.
            IStimulusAccess stimulusAccess = ViewController.Instance.StimulusAccess;

            segmentValues = new System.Collections.Generic.Dictionary<SegmentTypes, ValueArray>();
            // The sine preview uses the same duration as the constant one, so both diagrams cover
            // the same x range.
            ISignalSegment segment = stimulusAccess.CreateSineSegment(DefValDur, DefValAmpl, DefValPeri, DefValPha, DefValOff);
            CreateSegmentValues(segment);
            segment = stimulusAccess.CreateConstSegment(DefValDur, DefValConst);
            CreateSegmentValues(segment);
        }



        #endregion

        #region --- Methods ---

        /// <summary>
        /// Gets the segment values.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <returns></returns>
        public bool GetSegmentValues(SegmentTypes type, out double[] xValues, out double[] yValues)
        {
            // On a miss both outputs stay null and false is returned, so callers must check the
            // result before using the arrays.
            ValueArray values;
            bool result = segmentValues.TryGetValue(type, out values);
            xValues = null;
            yValues = null;
            if (result)
            {
                // Fresh arrays are returned so a caller that edits or scales the points cannot
                // alter the shared cache.
                xValues = new double[values.xArray.Length];
                yValues = new double[values.yArray.Length];
                values.xArray.CopyTo(xValues, 0);
                values.yArray.CopyTo(yValues, 0);
            }

            return result;
        }

        /// <summary>
        /// Creates the segment values.
        /// </summary>
        /// <param name="segment">The segment.</param>
        private void CreateSegmentValues(ISignalSegment segment)
        {
            // Only the success flag and the two arrays are used here; the other outputs are
            // discarded.
            bool success, correctLength, hasWatcher;
            double representationLength = ViewHelper.BlockRepresentationLenght;
            double[] xValues = null;
            double[] yValues = null;
            success = ViewHelper.EvaluateSegment(segment, out xValues, out yValues, out representationLength, out correctLength, out hasWatcher);
            if (success)
            {
                ValueArray valueArray = new ValueArray(xValues, yValues);
                // Add throws if a type is already present, so each segment type may be evaluated
                // only once per instance.
                segmentValues.Add(segment.Type, valueArray);
            }
        }



        #endregion
    }

}
