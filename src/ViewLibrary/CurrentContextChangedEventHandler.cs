namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Event handler to inform the view about a new current context
    /// </summary>
    public delegate void CurrentContextChangedEventHandler();
    /// <summary>
    /// Selection changed..
    /// </summary>
    public delegate void SelectionChangedEventHandler();
}
