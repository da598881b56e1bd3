// Stand-in for torneTec.Common.Wizard (the page protocol of the host's wizard dialog) and
// torneTec.Common.HelpAccess.IHelpIDSupporter.
using System;

namespace torneTec.Common.Wizard
{
    /// <summary>The wizard as its pages see it.</summary>
    public interface IWizard
    {
        /// <summary>The page of type paneType (other than caller), or null.</summary>
        object GetSibling(Type paneType, object caller);
    }

    /// <summary>A page that wants its wizard; told once all pages are in.</summary>
    public interface IWizardParentReceiver
    {
        void SetOwner(IWizard wizard);
    }

    /// <summary>A page that controls Next/Finish; a page without it counts as complete.</summary>
    public interface IWizardPaneFlowControl
    {
        event EventHandler PaneConfigurationChanged;
        bool PaneConfigurationComplete { get; }
    }

    /// <summary>A page that is told when it is entered, left, and how the wizard ended.</summary>
    public interface IWizardPane
    {
        void PaneEntered();
        void PaneLeft();
        void WizardCanceled();
        void WizardFinished();
    }
}

namespace torneTec.Common.HelpAccess
{
    /// <summary>Something that names its help page.</summary>
    public interface IHelpIDSupporter
    {
        int HelpID { get; }
    }
}
