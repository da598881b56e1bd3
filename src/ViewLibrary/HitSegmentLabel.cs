namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// An enum that indicates the HitTestResult for SegmentLabel Area.
    /// </summary>
    public enum HitSegmentLabel
    {
        /// <summary>
        /// None means the click missed the segment label area.
        /// </summary>
        None,
        LeftSegment,
        RightSegment,
        Collapse,
        ExpandRight,
        ExpandLeft
    }
}
