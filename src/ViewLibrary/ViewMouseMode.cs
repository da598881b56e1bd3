namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// This enumeration defines what happens when mouse events occur.
    /// </summary>
    public enum ViewMouseMode
    {
        /// <summary>
        /// Select is the default value 0 of this enum.
        /// </summary>
        Select,
        Zoom,
        Panning
    }
}
