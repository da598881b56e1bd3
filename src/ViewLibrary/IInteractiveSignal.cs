using System.Windows.Forms;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// This interface contains the properties that are needed in the
    /// SignalDescription class.
    /// </summary>
    public interface IInteractiveSignal
    {
        /// <summary>
        /// Returns the control that hosts the signal, so that click handling can reach it.
        /// </summary>
        SignalDescriptionControl GetGraphicSignal();
        void OnClick(MouseEventArgs e);
    }
}
