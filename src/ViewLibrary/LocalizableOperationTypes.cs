using torneTec.Common.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Indicates the type of the selected operation.
    /// </summary>
    public enum LocalizableOperationTypes
    {
        /// <summary>
        /// Add: default operator
        /// </summary>
        [LocalizableEnumDescriptionAttribute("IDS_Display_Name_EnumOperationTypes_Add", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        eADD = 0,
        /// <summary>
        /// Multiply
        /// </summary>
        [LocalizableEnumDescriptionAttribute("IDS_Display_Name_EnumOperationTypes_Mult", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        eMULT = 1
    }
}
