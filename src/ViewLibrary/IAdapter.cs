namespace torneTec.SignalEditor.ViewLibrary
{
    #region Interfaces

    /// <summary>
    /// This interface should be implemented for each adapter. It holds all 
    /// adapters presented for use from any part of this framework.
    /// </summary>
    public interface IAdapter
    {
        /// <summary>
        /// Get Properties
        /// </summary>
        IProperties Properties { get; }

        /// <summary>
        /// Get Data
        /// </summary>
        IData Data { get; }

        /// <summary>
        /// Get CheckFeature
        /// </summary>
        ICheckFeature CheckFeature { get; }

        /// <summary>
        /// Get HelpAccess
        /// </summary>
        IHelpAccess HelpAccess { get; }

    }

    /// <summary>
    /// This interface should be implemented for general adapter capability.
    /// </summary>
    public interface ICheckFeature
    {
        /// <summary>
        /// Checks the feature for read-only handling.
        /// </summary>
        bool CheckFeatureReadOnlyHandling();

        /// <summary>
        /// Checks the feature for full handling.
        /// </summary>
        bool CheckFeatureFullHandling();

        /// <summary>
        /// Checks the signal editor license. 
        /// </summary>
        bool CheckSignalEditorLicense();


    }

    /// <summary>
    /// This interface should be implemented for displaying the help provided
    /// by the framework.
    /// </summary>
    public interface IHelpAccess
    {
        /// <summary>
        /// Show help when requested.
        /// </summary>
        /// <param name="helpID">The help ID.</param>
        /// <param name="hwnd">The Help Window Handle.</param>
        void DisplayHelp(int helpID, int hwnd);
    }

    /// <summary>
    /// This interface should be implemented for accessing the properties viewer
    /// provided by the framework.
    /// </summary>
    public interface IProperties
    {
        /// <summary>
        /// Select Objects
        /// </summary>
        void SelectObjects(object[] selection);

        /// <summary>
        /// Bring Window To Front
        /// </summary>
        void BringToFront();

        /// <summary>
        /// Display refreshed Data.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Shuts down the Properties-PageViewer.
        /// </summary>
        void ShutDown();
    }

    #endregion
}
