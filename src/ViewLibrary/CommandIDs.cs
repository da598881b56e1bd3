namespace torneTec.SignalEditor.ViewLibrary
{
    #region Enums
    // placeholders for commands that can be used in the context menu
    public enum CommandIDs
    {
        /// <summary>
        /// Context menu command IDs. The values are implicit from 0, so inserting an entry shifts
        /// every later value.
        /// </summary>
        None,
        Copy,
        Cut,
        Paste,
        Delete,
        ShowProperties,
        RefreshView,
        ZoomMode,
        SelectMode,
        PanMode,
        ZoomFixX,
        ZoomFixY,
        ZoomDefault,
        ZoomFitScreen,
        DisplayParameters,
        DisplaySyncXAxis,
        DisplayBlockRepr,
        DisplayGrid,
        SelectInVarBrowser
    }
    #endregion
}
