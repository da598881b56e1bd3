/*
 * Draws the vertical insertion line. Its index follows the segment it comes after. The line is
 * orange when that segment's length flag is false and alwaysGreen is not set, and green in all
 * other cases. Highlight switches it to a wider red line and back. SetValues moves it and
 * recomputes the colour by the same rule.
 */
using ZedGraph;
using System.Drawing;
using HILAPI.torneTec.Extensions;
using System.Windows.Forms;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Contains the painting information of the green or red insertion line.
    /// </summary>
    public class SegmentInsertionPoint : LineObj
    {
        public enum ParentTypes
        {
            Signal, 
            LoopSegment            
        }

        /// <summary>
        /// May be null, in which case InsertPosition returns the stored index and the line stays
        /// green.
        /// </summary>
        private GraphicSegment previousGraphicSegment;
        private int insertPosition;
        private Color standardColor;
        /// <summary>
        /// ParentType is only stored here; it can be read back or changed after construction.
        /// </summary>
        private ParentTypes parentType;

        public GraphicSegment PreviousGraphicSegment
        {
           get { return previousGraphicSegment; }
        }

        public ParentTypes ParentType
        {
            get
            {
                return parentType;
            }
            set
            {
                parentType = value;
            }
        }

        /// <summary>
        /// Calculates the correct index for the insert position.
        /// </summary>
        public int InsertPosition
        {
            get
            {
                // The stored index is only a fallback.
                int position = insertPosition;

                //Recalculates the insert position.
                if (previousGraphicSegment != null)
                {
                    int calcPos = previousGraphicSegment.GetSegmentPosition();

                    if (calcPos >= 0)
                    {
                        // The index is taken after the previous segment's current position; for
                        // example, position 2 gives 3. This keeps the result correct after
                        // segments before it have moved. A negative position keeps the stored
                        // index.
                        position = calcPos + 1;
                    }
                }

                return position;
            }
        }

        public SegmentInsertionPoint(GraphicSegment prevGraphicSegment, double displayXPosition, int insertPosition, bool alwaysGreen)
        {
            previousGraphicSegment = prevGraphicSegment;
            this.insertPosition = insertPosition;           
            Line.Width = 2;
            // Orange only when a previous segment exists, its correctLenght is false and
            // alwaysGreen is off; for example, alwaysGreen set to true always gives green.
            standardColor = (previousGraphicSegment != null && !previousGraphicSegment.correctLenght && !alwaysGreen ) ? Color.Orange : Color.Green;
            Line.Color = standardColor;
            IsClippedToChartRect = true;

            // Zero width and full chart height draw a vertical line at the insertion X.
            Location = new Location(displayXPosition, 0, 0, 1, CoordType.XScaleYChartFraction,
                AlignH.Left, AlignV.Bottom);
            // A zero width with a height of 1 draws a vertical line across the chart at the X
            // position.
            ZOrder = ZOrder.B_BehindLegend;
        }

        public void Highlight(bool isHighlighted)
        {
            if (isHighlighted)
            {
                Line.Width = 4;
                Line.Color = Color.Red;
            }
            else
            {
                Line.Width = 2;
                // Restores the colour last computed by the constructor or SetValues, not a fixed
                // green.
                Line.Color = standardColor;
            }
        }

        public void SetValues(double xPos, bool alwaysGreen)
        {
            Location.X = xPos;
            standardColor = (previousGraphicSegment != null && !previousGraphicSegment.correctLenght && !alwaysGreen) ? Color.Orange : Color.Green;
            Line.Color = standardColor;
        }
    }
}
