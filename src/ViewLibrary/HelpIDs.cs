/*
 * Assigns explicit numeric help IDs to dialogs, signal operations and segment kinds. Each value
 * fits in int, so casting a member yields an int helpID that IHelpAccess.DisplayHelp accepts.
 * Explicit values keep the IDs fixed if members are reordered.
 */
namespace torneTec.SignalEditor.ViewLibrary
{
    #region Enums
    public enum HelpIDs
    {
        DiagImportMatFile = 28850,
        SigOperation = 578817001,
        SigSegment = 578817002,
        SegConst = 578817003,
        SegExp = 578817004,
        SegIdle = 578817005,
        SegNoise = 578817007,
        SegOperation = 578817008,
        SegPulse = 578817009,
        SegRamp = 578817010,
        SegRampeSlope = 578817011,
        SegSaw = 578817012,
        SegMeasurement = 578817013,
        SegSine = 578817014,
        SegLoop = 578817015

    }
    #endregion
}
