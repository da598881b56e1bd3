using System.Runtime.CompilerServices;
using ASAM.HILAPI.Interfaces.Common.Signal;
using HILAPI.torneTec.Extensions;

namespace torneTec.SignalEditor.ViewLibrary
{
    #region Interfaces
    /// <summary>
    /// This interface contains all members that should be implemented by all
    /// objects that allow operations of ISelectable
    /// </summary>
    public interface ISelectable
    {
        /// <summary>
        /// Implementers separate the selection state from the position marker set by OnSetPosition.
        /// </summary>
        void OnSetSelected(bool selected);
        bool IsSelected { get; }
        void OnSetPosition(bool isPosition);
        /// <summary>
        /// holdReferences selects whether references are kept when the data object is removed.
        /// </summary>
        void RemoveDataObject(bool holdReferences);
        SignalDescriptionControl GetControl();
        System.Drawing.RectangleF GetBoundsRectangle(HighlightArea area);
        /// <summary>
        /// Typed long, while IHelpAccess.DisplayHelp takes int, so the value must fit in int.
        /// </summary>
        long HelpID { get; }
        /// <summary>
        /// AllowCommand is expected to be checked before DoCommand for the same command.
        /// </summary>
        bool AllowCommand(CommandIDs commandID);
        void DoCommand(CommandIDs commandID);
    }

    /// <summary>
    /// This interface contains all members that should be implemented by all
    /// objects that allow operations of ISignalSelectable
    /// </summary>
    public interface ISignalSelectable : ISelectable
    {
        ISignalDescription GetDataObject();
        EditSignal CreateEditSignal();
    }

    /// <summary>
    /// This interface contains all members that should be implemented by all
    /// objects that allow operations of ISegmentSelectable
    /// </summary>
    public interface ISegmentSelectable : ISelectable
    {
        /// <summary>
        /// Hides nothing from ISignalSelectable; both interfaces declare their own GetDataObject
        /// with a different return type.
        /// </summary>
        IDSSignalSegment GetDataObject();
        EditSegment CreateEditSegment();
    }
    #endregion
}
