/*
 * Provides an invisible hit area on the top axis for a segment; its drawing is suppressed. A hit
 * test moves the label to the visible start of the segment when the segment is scrolled off the
 * left side. A click adds the owning segment to the current selection and stretches the selection
 * rectangle upward to cover the label.
 */
using System;
using ZedGraph;
using System.Windows.Forms;
using System.Drawing;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Paints the segment label on the top axis of the signal.
    /// </summary>
    public class SegmentLabel : TextObj, IInteractiveSegment
    {
        public GraphicSegment graphicSegment;

        public SegmentLabel(GraphicSegment graphicSegment, double x, string displayText)
            : base (displayText, x, 0, CoordType.XScaleYChartFraction)
        {
            this.graphicSegment = graphicSegment;
            this.ZOrder = ZOrder.B_BehindLegend;
            this.FontSpec.Fill.Color = Color.WhiteSmoke;
            this.IsVisible = false;
            
            this.Location.AlignH = AlignH.Left;
            this.Location.AlignV = AlignV.Bottom;
        }
        
        public void SetValues(double x, string displayText)
        {            
            Location.X = x;
            Text = displayText;
        }


        public override bool PointInBox(PointF pt, PaneBase pane, Graphics g, float scaleFactor)
        {
            bool ret = false;

            // The label's X is clamped to the axis minimum, so a segment scrolled partly off the
            // left can still be hit at its visible start. For example, with a minimum of 10 and a
            // label X of 4, the test runs at 10.
            double minXValue = this.graphicSegment.ParentSignal.XAxis.Scale.Min;

            double x = Math.Max(minXValue, this.Location.X);

            // The test only runs while the clamped X is left of the segment end; otherwise there
            // is no hit.
            if (x < this.graphicSegment.LastXValue)
            {
                this.Location.X = x;
                ret = base.PointInBox(pt, pane, g, scaleFactor);
                // After the test, X is set to the segment's FirstXValue rather than to its value
                // before the test.
                this.Location.X = this.graphicSegment.FirstXValue;
            }
            return ret;
        }

        /// <summary>
        /// Overridden method which suppresses the drawing of the text object.
        /// </summary>        
        public override void Draw(Graphics g, PaneBase pane, float scaleFactor)
        {
        }

        #region[IInteractive]

        public bool IsSelectArea { get { return true; } }

        public bool IsHighlightable { get { return false; } }

        public bool IsSegmentObject { get { return true; } }

        public bool IsDropArea { get { return false; } }

        public bool IsTooltipArea { get { return true; } }

        #endregion

        #region [Methods]

        public GraphicSegment GetGraphicSegment()
        {
            return graphicSegment;
        }

        public RectangleF GetBoundsRectangle(HighlightArea area)
        {
            return Location.TransformRect(this.graphicSegment.ParentSignal);
        }

        public HighlightArea GetHighlightArea(Point mousePt)
        {
            return HighlightArea.All;
        }

        public void OnClick(MouseEventArgs e)
        {
            // A plain click replaces the selection; in multi-selection mode the segment is added
            // to it.
            if (!ViewController.Instance.IsMultiSelection)
            {
                CurrentContext.Instance.Clear();
            }

            CurrentContext.Instance.AddElement(this.graphicSegment);

            RectangleF selectedArea = CurrentContext.Instance.GetSelectionObject().SelectedArea;

            // The rectangle moves up by 12 and grows by 12, so its bottom stays put and the top
            // takes in the label. For example, Y 100 with height 200 becomes Y 88 with height 212.
            selectedArea.Offset(0, -12);
            selectedArea.Height += 12;
            CurrentContext.Instance.GetSelectionObject().SelectedArea = selectedArea;


        }

        public string GetToolTip(Point mousePt, int iPt)
        {
            return graphicSegment.GetGeneralTooltip();
        }

        public bool IsDropable(DragData dragData)
        {
            return false;
        }

        #endregion


    }
}
