namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// This enumeration defines the possible view modes of a Signal Editor desktop.
    /// </summary>
    public enum ViewStates
    {
        /// <summary>
        /// Restore is the default value 0 of this enum.
        /// </summary>
        Restore,
        Minimize,
        Maximize
    }
}
