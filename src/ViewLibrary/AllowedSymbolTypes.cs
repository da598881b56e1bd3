using System;

namespace torneTec.SignalEditor.ViewLibrary
{
    #region Enums
    /// <summary>
    /// This enumeration defines the collection of the symbol types
    /// that are possible for the symbols in the highlight area.
    /// </summary>
    [Flags]
    public enum AllowedSymbolTypes
    {
        /// <summary>
        /// Flag values are distinct bits so that they can be combined with bitwise OR.
        /// </summary>
        None = 0,
        StringSymbol = 1,
        ConstSymbol = 2,
        SignalSymbol = 4,
        WatcherSymbol = 8,
        /// <summary>
        /// Composite masks: Duration is 10, Parameter is 7 and All is 15. Test a single kind with
        /// (value &amp; flag) != 0.
        /// </summary>
        Duration = ConstSymbol | WatcherSymbol,
        Parameter = StringSymbol | ConstSymbol | SignalSymbol,
        All = StringSymbol | ConstSymbol | SignalSymbol | WatcherSymbol
    }
    #endregion
}
