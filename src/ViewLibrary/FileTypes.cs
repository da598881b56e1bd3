namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Supported FileTypes
    /// </summary>
    public enum FileTypes
    {
        /// <summary>
        /// Mat is the only supported file type.
        /// </summary>
        Mat = 0
    }
}
