/*
 * Wizard page where the user picks a file with a dialog and reads it as a MAT file. The double
 * arrays in the file are collected as candidate vectors for the sibling SelectVectorsPage.
 * SetOwner should run before the import button is used, because it stores the parent wizard, sets
 * the dialog filter for the MAT type and finds the sibling page. Each button click reruns the
 * import, stores its outcome as the page status exposed by PaneConfigurationComplete, and raises
 * PaneConfigurationChanged so the wizard can read that status again. The read-only text box serves
 * as a running log of the import.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using torneTec.CSMatIO.Io;
using torneTec.CSMatIO.Types;
using torneTec.Common.HelpAccess;
using torneTec.Common.Wizard;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class SelectFilePage : UserControl, IWizardParentReceiver, IWizardPaneFlowControl, IHelpIDSupporter
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.importButton = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.infoTextBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // importButton
            // 
            this.importButton.Location = new System.Drawing.Point(0, 25);
            this.importButton.Name = "importButton";
            this.importButton.Size = new System.Drawing.Size(126, 24);
            this.importButton.TabIndex = 0;
            this.importButton.Text = "Import...";
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // infoTextBox
            // 
            this.infoTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.infoTextBox.Location = new System.Drawing.Point(0, 69);
            this.infoTextBox.Name = "infoTextBox";
            this.infoTextBox.ReadOnly = true;
            this.infoTextBox.Size = new System.Drawing.Size(232, 150);
            this.infoTextBox.TabIndex = 2;
            this.infoTextBox.Text = "";
            // 
            // SelectFilePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.infoTextBox);
            this.Controls.Add(this.importButton);
            this.Name = "SelectFilePage";
            this.Size = new System.Drawing.Size(232, 219);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button importButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.RichTextBox infoTextBox;
        /// <summary>
        /// Set by SetOwner, and null when the owner is not a FileImportWizard.
        /// </summary>
        private FileImportWizard parentWizard;
        /// <summary>
        /// Sibling page that receives the vectors, or null when the wizard has no such page.
        /// </summary>
        private SelectVectorsPage vectorsPage;
        /// <summary>
        /// False until an import succeeds, and overwritten by every click.
        /// </summary>
        private bool pageStatus = false;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SelectFilePage()
        {
            InitializeComponent();
            // Appended to the empty designer text as the first prompt.
            infoTextBox.Text += Resources.IDS_ImportFileDialog_PressImport;
        }
        #endregion

        #region IWizardPane Members
        /// <summary>
        /// Overwrite default <c>ToString</c> to get pane caption in wizard tree view.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The wizard tree shows this string as the page caption.
            return Resources.IDS_ImportFileDialog_PageSelectFileName;
        }
        #endregion

        #region Button Click Handler
        private void importButton_Click(object sender, EventArgs e)
        {
            bool validImport = false;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (vectorsPage != null)
                {
                    // The sibling is reset as soon as a file is chosen, before the read, so it
                    // stays reset even if the new file fails.
                    vectorsPage.SetStatus(false);
                }
                FileTypes fileType = parentWizard.ImportFileType;
                // Only the MAT type is read, so any other type leaves the page incomplete.
                if (fileType == FileTypes.Mat)
                    validImport = ProcessMatFileImport(openFileDialog1.FileName); 
            }
            // Written even when the dialog is cancelled, so a successful import followed by a
            // cancelled dialog makes the page incomplete again.
            pageStatus = validImport;
            // Raised on every click, whatever the result, so listeners must read
            // PaneConfigurationComplete to learn the outcome.
            if (PaneConfigurationChanged != null)
                PaneConfigurationChanged(this, new EventArgs());
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns true only when the file reads without an IOException and holds at least one
        /// MLDouble array.
        /// </summary>
        private bool ProcessMatFileImport(string fileName)
        {
            List<Object> validVectorsList = new List<Object>();
            infoTextBox.Text = "";
            infoTextBox.Text += String.Format(Resources.IDS_Import_Try_Read_File, fileName);
            try
            {
                MatFileReader matFileReader = new MatFileReader(fileName);
                infoTextBox.Text += Resources.IDS_Import_File_Read_Done;
                infoTextBox.Text += Resources.IDS_Import_Header;
                infoTextBox.Text += matFileReader.MatFileHeader.ToString() + "\n";
                infoTextBox.Text += Resources.IDS_Import_Valid_Vectors;
                // Every array is listed with its size, but only MLDouble arrays are kept. For
                // example, a 100x1 double array and a char array both appear in the log, but the
                // list gets one entry.
                foreach (MLArray matArray in matFileReader.Data)
                {
                    if (matArray is MLDouble)
                        validVectorsList.Add(matArray);
                    infoTextBox.Text += matArray.Name + "= [" + matArray.M + "x" + matArray.N + "]\n";
                }
            }
            catch (IOException)
            {
                // The log built so far is replaced by a single message.
                infoTextBox.Text = Resources.IDS_Import_Invalid_Matfile;
                return false;
            }
            
            // A readable file without any double array is rejected with the same message.
            if (validVectorsList.Count == 0)
            {
                infoTextBox.Text = Resources.IDS_Import_Invalid_Matfile;
                return false;
            }
            if (parentWizard != null)
            {
                // The file name is recorded only after a successful read.
                parentWizard.AddResultInfo("FileName", fileName);
            }

            if (vectorsPage != null && validVectorsList != null && validVectorsList.Count > 0)
            {
                vectorsPage.Vectors = validVectorsList;
            }

            return true;
        }
        #endregion
        #region IWizardParentReceiver
        /// <summary>
        /// Pane must remember its parent wizard.
        /// </summary>
        /// <param name="wizard"></param>
        public void SetOwner(IWizard wizard)
        {
            parentWizard = wizard as FileImportWizard;
            if (parentWizard != null)
            {
                FileTypes fileType = parentWizard.ImportFileType;
                // Other file types keep the dialog's default filter.
                if (fileType == FileTypes.Mat)
                    openFileDialog1.Filter = "Mat files (*.mat)|*.mat";
            }
            // The sibling is looked up even when the owner is not a FileImportWizard.
            vectorsPage = wizard.GetSibling(typeof(SelectVectorsPage), this) as SelectVectorsPage;
        }
        #endregion

        #region IWizardPaneFlowControl Members
        /// <summary>
        /// Page configuration.
        /// </summary>
        public event EventHandler PaneConfigurationChanged;
        #endregion

        #region properties
        /// <summary>
        /// Indicates the pane configuration has been completed.
        /// </summary>
        public bool PaneConfigurationComplete { get { return (pageStatus); } }

        #endregion
        #region IHelpIDSupporter Members
        /// <summary>
        /// Get a help id
        /// </summary>
        public int HelpID
        {
            get
            {
                return (int)HelpIDs.DiagImportMatFile;
            }
        }
        #endregion
    }
}
