namespace torneTec.SignalEditor.ViewLibrary
{
    #region Enums
    /// <summary>
    /// This enumeration defines the structure of a segment.
    /// For segments with duration 0 (timing) including timing curve
    /// (e.g. interpolation segments) the number of vertices can differ.
    /// The shape of the highlighed area then needs to be adapted.
    /// </summary>
    public enum HighlightArea
    {
        /// <summary>
        /// Regions of a segment used for bounds and hit tests. The values are implicit, so keep the
        /// order when adding entries.
        /// </summary>
        None,
        Left,
        Rigth,
        Top,
        Bottom,
        MiddleLeft,
        MiddleRigth,
        Above,
        Below,
        All
    }
    #endregion
}
