using System.Drawing;
using HILAPI.torneTec.Extensions;

namespace torneTec.SignalEditor.ViewLibrary
{
    #region Interfaces
    /// <summary>
    /// This interface is the base for all GraphicSegments. 
    /// The other interface in this toolbox file is derived from this interface.
    /// </summary>
    public interface IInteractive
    {
        /// <summary>
        /// Returns the screen bounds of the given region, for hit testing and drawing highlights.
        /// </summary>
        RectangleF GetBoundsRectangle(HighlightArea area);
        /// <summary>
        /// Maps a mouse point to the region under it; HighlightArea.None is the no-hit result.
        /// </summary>
        HighlightArea GetHighlightArea(Point mousePt);
    }

    /// <summary>
    /// This interface contains all properties that are needed in the
    /// GraphicSegment base class.
    /// </summary>
    public interface IInteractiveSegment : IInteractive
    {
        bool IsSelectArea { get; }
        bool IsHighlightable { get; }
        bool IsDropArea { get; }
        bool IsTooltipArea { get; }
        /// <summary>
        /// iPt is passed with the mouse point to pick the point the tooltip describes.
        /// </summary>
        string GetToolTip(Point mousePt, int iPt);

        /// <summary>
        /// Gives access to the segment behind this interactive object.
        /// </summary>
        GraphicSegment GetGraphicSegment();
        void OnClick(System.Windows.Forms.MouseEventArgs e);
    }
    #endregion
}
