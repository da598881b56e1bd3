namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// This interface contains the properties of the symbol duration
    /// </summary>
    public interface ISegmentDuration
    {
        /// <summary>
        /// Duration is an editable symbol rather than a number. AllowedSymbolTypes.Duration allows
        /// const and watcher symbols.
        /// </summary>
        EditSymbol Duration { get; set; }
    }
}
