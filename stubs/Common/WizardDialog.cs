// Stand-in for torneTec.Common.Types.Wizard.WizardDialog: the host's wizard dialog. It shows its
// pages one after another with Back, Next, Finish, Cancel and Help, and drives the page protocol
// of torneTec.Common.Wizard.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using torneTec.Common.HelpAccess;
using torneTec.Common.Wizard;

namespace torneTec.Common.Types.Wizard
{
    /// <summary>
    /// Shows the pages given to AddPage one at a time. On the first load, each
    /// IWizardParentReceiver page gets SetOwner and page 0 is shown. Back and Next go through
    /// ShowPage, which calls PaneLeft on the old page and PaneEntered on the new one. Next and
    /// Finish are enabled only while the current page counts as complete. Finish calls
    /// WizardFinished on every IWizardPane once; any other way of closing calls WizardCanceled
    /// instead. F1 or Help raises HelpRequestedID with the current page's HelpID.
    /// </summary>
    public class WizardDialog : Form, IWizard
    {
        private readonly List<Control> pages = new List<Control>();
        private int current = -1;
        private bool started;
        private bool ended;

        private readonly Label captionLabel = new Label();
        private readonly Panel pagePanel = new Panel();
        private readonly Button backButton = new Button();
        private readonly Button nextButton = new Button();
        private readonly Button finishButton = new Button();
        private readonly Button cancelButton = new Button();
        private readonly Button helpButton = new Button();

        /// <summary>F1 or the Help button: the HelpID of the current page.</summary>
        public event Action<int> HelpRequestedID;

        public WizardDialog()
        {
            ClientSize = new Size(520, 360);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            KeyPreview = true;

            captionLabel.Dock = DockStyle.Top;
            captionLabel.Height = 32;
            captionLabel.Padding = new Padding(8, 0, 0, 0);
            captionLabel.TextAlign = ContentAlignment.MiddleLeft;
            captionLabel.Font = new Font(Font, FontStyle.Bold);

            pagePanel.Dock = DockStyle.Fill;
            pagePanel.Padding = new Padding(8);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 40;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Padding = new Padding(4);
            AddButton(buttons, cancelButton, "cancelButton", "Cancel", delegate { EndWizard(DialogResult.Cancel); });
            AddButton(buttons, finishButton, "finishButton", "Finish", delegate { EndWizard(DialogResult.OK); });
            AddButton(buttons, nextButton, "nextButton", "Next >", delegate { ShowPage(current + 1); });
            AddButton(buttons, backButton, "backButton", "< Back", delegate { ShowPage(current - 1); });
            AddButton(buttons, helpButton, "helpButton", "Help", delegate { RaiseHelp(); });

            // Docking goes from the last added control to the first, so the filling panel comes first.
            Controls.Add(pagePanel);
            Controls.Add(captionLabel);
            Controls.Add(buttons);
            UpdateButtons();
        }

        /// <summary>Adds a page after the ones already added.</summary>
        public void AddPage(Control page)
        {
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            pages.Add(page);
            pagePanel.Controls.Add(page);
            IWizardPaneFlowControl flow = page as IWizardPaneFlowControl;
            if (flow != null)
            {
                flow.PaneConfigurationChanged += delegate { UpdateButtons(); };
            }
        }

        /// <summary>The page shown, or null before the dialog is loaded.</summary>
        public Control CurrentPage
        {
            get { return current >= 0 ? pages[current] : null; }
        }

        public object GetSibling(Type paneType, object caller)
        {
            foreach (Control page in pages)
            {
                if (page != caller && paneType.IsInstanceOfType(page))
                {
                    return page;
                }
            }
            return null;
        }

        /// <summary>All pages are in once the dialog loads: each gets its owner, the first is shown.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!started)
            {
                started = true;
                foreach (Control page in pages)
                {
                    IWizardParentReceiver receiver = page as IWizardParentReceiver;
                    if (receiver != null)
                    {
                        receiver.SetOwner(this);
                    }
                }
                if (pages.Count > 0)
                {
                    ShowPage(0);
                }
            }
        }

        /// <summary>
        /// F1 anywhere in the dialog asks for the current page's help; Escape cancels. (Done here
        /// rather than with Form.CancelButton, which Mono's WinForms did not press on Escape.)
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && (e.KeyCode == Keys.F1 || e.KeyCode == Keys.Escape))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if (e.KeyCode == Keys.F1)
                {
                    RaiseHelp();
                }
                else
                {
                    EndWizard(DialogResult.Cancel);
                }
            }
        }

        /// <summary>Closing by the title bar or Escape counts as Cancel.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && !ended)
            {
                ended = true;
                foreach (Control page in pages)
                {
                    IWizardPane pane = page as IWizardPane;
                    if (pane != null)
                    {
                        pane.WizardCanceled();
                    }
                }
            }
        }

        private void ShowPage(int index)
        {
            if (index < 0 || index >= pages.Count)
            {
                return;
            }
            if (current >= 0)
            {
                Control left = pages[current];
                IWizardPane leftPane = left as IWizardPane;
                if (leftPane != null)
                {
                    leftPane.PaneLeft();
                }
                left.Visible = false;
            }
            current = index;
            Control page = pages[index];
            captionLabel.Text = page.ToString();
            page.Visible = true;
            IWizardPane pane = page as IWizardPane;
            if (pane != null)
            {
                pane.PaneEntered();
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            IWizardPaneFlowControl flow = CurrentPage as IWizardPaneFlowControl;
            bool complete = CurrentPage != null && (flow == null || flow.PaneConfigurationComplete);
            bool last = current == pages.Count - 1;
            backButton.Enabled = current > 0;
            nextButton.Enabled = complete && !last;
            finishButton.Enabled = complete && last;
            helpButton.Enabled = CurrentPage is IHelpIDSupporter;
        }

        private void EndWizard(DialogResult result)
        {
            if (result == DialogResult.OK && !ended)
            {
                ended = true;
                foreach (Control page in pages)
                {
                    IWizardPane pane = page as IWizardPane;
                    if (pane != null)
                    {
                        pane.WizardFinished();
                    }
                }
            }
            DialogResult = result;
            if (!Modal)
            {
                Close();
            }
        }

        private void RaiseHelp()
        {
            IHelpIDSupporter help = CurrentPage as IHelpIDSupporter;
            Action<int> handler = HelpRequestedID;
            if (help != null && handler != null)
            {
                handler(help.HelpID);
            }
        }

        private static void AddButton(FlowLayoutPanel panel, Button button, string name, string text, EventHandler click)
        {
            button.Name = name;
            button.Text = text;
            button.Click += click;
            panel.Controls.Add(button);
        }
    }
}
