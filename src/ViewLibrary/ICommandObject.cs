namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// This interface is implemented from all command objects.
    /// </summary>
    internal interface ICommandObject
    {
        /// <summary>
        /// This method is called when the command is issued.
        /// </summary>
        bool Do();

        /// <summary>
        /// These method is called when the command can be undone.
        /// </summary>
        bool Undo();
    }
}
