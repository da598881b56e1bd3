/*
 * A wizard page for a MAT file import where the user picks a time (X) vector and a data (Y) vector
 * from the arrays passed in through Vectors. Setting Vectors or entering the page refills both
 * combo boxes and a name-to-array dictionary. Each selection shows the array's info, rechecks the
 * time vector by reading the file named in the wizard's result info, and recomputes the page
 * status. The status reaches the wizard through PaneConfigurationChanged and
 * PaneConfigurationComplete, and the chosen names are written back when the page is left or the
 * wizard finishes. SetOwner must come first, since these paths read the parent wizard's import
 * file type.
 */
namespace torneTec.SignalEditor.ViewLibrary
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.IO;
  using torneTec.Common.HelpAccess;
  using torneTec.Common.Wizard;
  using torneTec.CSMatIO.Io;
  using torneTec.CSMatIO.Types;

  public class SelectVectorsPage : UserControl, IWizardPaneFlowControl, IWizardParentReceiver, IWizardPane, IHelpIDSupporter
  {
    // buttons and textfields
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ComboBox timeVectorComboBox;
    private System.Windows.Forms.Label xVectorLabel;
    private System.Windows.Forms.Label yVectorLabel;
    private System.Windows.Forms.ComboBox dataVectorComboBox;
    private System.Windows.Forms.Label stateLabel;
    private System.Windows.Forms.Label timeVectorInfoLabel;
    private System.Windows.Forms.Label dataVectorInfoLabel;

    // import file wizard
    private FileImportWizard parentWizard = null;

    // variables to store state
    private bool pageStatus = false;
    /// <summary>
    /// Maps each array name to its array object. It is cleared and refilled on every list rebuild,
    /// and used to look up a selection's info and to compare dimensions.
    /// </summary>
    private Dictionary<string, object> vectorNameDict = null;
    private List<object> vectors = null;
    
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.timeVectorComboBox = new System.Windows.Forms.ComboBox();
      this.xVectorLabel = new System.Windows.Forms.Label();
      this.yVectorLabel = new System.Windows.Forms.Label();
      this.dataVectorComboBox = new System.Windows.Forms.ComboBox();
      this.stateLabel = new System.Windows.Forms.Label();
      this.timeVectorInfoLabel = new System.Windows.Forms.Label();
      this.dataVectorInfoLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // timeVectorComboBox
      // 
      this.timeVectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.timeVectorComboBox.FormattingEnabled = true;
      this.timeVectorComboBox.Items.AddRange(new object[] {
            "Test_1",
            "Test_2",
            "Test_3"});
      this.timeVectorComboBox.Location = new System.Drawing.Point(21, 34);
      this.timeVectorComboBox.Name = "timeVectorComboBox";
      this.timeVectorComboBox.Size = new System.Drawing.Size(112, 21);
      this.timeVectorComboBox.TabIndex = 0;
      this.timeVectorComboBox.SelectedIndexChanged += new System.EventHandler(this.timeVectorComboBox_SelectedIndexChanged);
      // 
      // xVectorLabel
      // 
      this.xVectorLabel.AutoSize = true;
      this.xVectorLabel.Location = new System.Drawing.Point(18, 16);
      this.xVectorLabel.Name = "xVectorLabel";
      this.xVectorLabel.Size = new System.Drawing.Size(14, 13);
      this.xVectorLabel.TabIndex = 1;
      this.xVectorLabel.Text = "X";
      // 
      // yVectorLabel
      // 
      this.yVectorLabel.AutoSize = true;
      this.yVectorLabel.Location = new System.Drawing.Point(18, 75);
      this.yVectorLabel.Name = "yVectorLabel";
      this.yVectorLabel.Size = new System.Drawing.Size(14, 13);
      this.yVectorLabel.TabIndex = 3;
      this.yVectorLabel.Text = "Y";
      // 
      // dataVectorComboBox
      // 
      this.dataVectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.dataVectorComboBox.FormattingEnabled = true;
      this.dataVectorComboBox.Items.AddRange(new object[] {
            "Test_1",
            "Test_2",
            "Test_3"});
      this.dataVectorComboBox.Location = new System.Drawing.Point(21, 93);
      this.dataVectorComboBox.Name = "dataVectorComboBox";
      this.dataVectorComboBox.Size = new System.Drawing.Size(112, 21);
      this.dataVectorComboBox.TabIndex = 2;
      this.dataVectorComboBox.SelectedIndexChanged += new System.EventHandler(this.dataVectorComboBox_SelectedIndexChanged);
      // 
      // stateLabel
      // 
      this.stateLabel.AutoSize = true;
      this.stateLabel.Location = new System.Drawing.Point(21, 128);
      this.stateLabel.Name = "stateLabel";
      this.stateLabel.Size = new System.Drawing.Size(14, 13);
      this.stateLabel.TabIndex = 4;
      this.stateLabel.Text = "S";
      // 
      // timeVectorInfoLabel
      // 
      this.timeVectorInfoLabel.AutoSize = true;
      this.timeVectorInfoLabel.Location = new System.Drawing.Point(139, 35);
      this.timeVectorInfoLabel.Name = "timeVectorInfoLabel";
      this.timeVectorInfoLabel.Size = new System.Drawing.Size(0, 13);
      this.timeVectorInfoLabel.TabIndex = 5;
      // 
      // dataVectorInfoLabel
      // 
      this.dataVectorInfoLabel.AutoSize = true;
      this.dataVectorInfoLabel.Location = new System.Drawing.Point(139, 94);
      this.dataVectorInfoLabel.Name = "dataVectorInfoLabel";
      this.dataVectorInfoLabel.Size = new System.Drawing.Size(0, 13);
      this.dataVectorInfoLabel.TabIndex = 6;
      // 
      // SelectVectorsPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.dataVectorInfoLabel);
      this.Controls.Add(this.timeVectorInfoLabel);
      this.Controls.Add(this.stateLabel);
      this.Controls.Add(this.yVectorLabel);
      this.Controls.Add(this.dataVectorComboBox);
      this.Controls.Add(this.xVectorLabel);
      this.Controls.Add(this.timeVectorComboBox);
      this.Name = "SelectVectorsPage";
      this.Size = new System.Drawing.Size(254, 150);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    public List<object> Vectors
    {
      get { return this.vectors; }
      // Setting the list rebuilds the combo boxes at once, so the owner wizard must already be
      // set.
      set
      {
        this.vectors = value;
        UpdateComboBoxes();
      }
    }

    // store name of selected defaults
    private string timeVectorName = "";
    private string dataVectorName = "";
    /// <summary>
    /// Running maximum that GreaterThan compares against while Array.TrueForAll walks the time
    /// vector. It is static, so every instance shares it, and it is reset to double.MinValue after
    /// each check.
    /// </summary>
    private static double last = double.MinValue;
    
    /// <summary>
    /// The placeholder texts are replaced with resource strings here, and the designer's Test_
    /// items are removed on the first list rebuild.
    /// </summary>
    public SelectVectorsPage()
      : base()
    {
      InitializeComponent();
      // initialize labels
      this.xVectorLabel.Text = Resources.IDS_ImportFileDialog_XVectorLabel;
      this.yVectorLabel.Text = Resources.IDS_ImportFileDialog_YVectorLabel;
      this.stateLabel.Text = Resources.IDS_ImportFileDialog_StateLabel;

      // initialize vector list
      vectorNameDict = new Dictionary<string, object>();
    }

    public override string ToString()
    {
      // set page name for display in wizard pane
      return Resources.IDS_ImportFileDialog_PageSelectVectorsName;
    }

    #region private methods

    #region update GUI

    /// <summary>
    /// Both boxes and the dictionary are cleared before refilling; for any file type other than Mat
    /// nothing is inserted, so the lists stay empty.
    /// </summary>
    private void UpdateComboBoxes()
    {
      this.vectorNameDict.Clear();
      this.timeVectorComboBox.Items.Clear();
      this.dataVectorComboBox.Items.Clear();

      // insert all available values into combo boxes
      FileTypes fileType = this.parentWizard.ImportFileType;

      switch (fileType)
      {
        case FileTypes.Mat:
          InsertMatFileVectors();
          break;
      }
    }

    /// <summary>
    /// Items must be MLArray instances, and a repeated name makes Dictionary.Add throw. With no
    /// arrays the page is marked incomplete. Listeners are notified in both cases so labels and
    /// buttons refresh.
    /// </summary>
    private void InsertMatFileVectors()
    {
      if (this.vectors.Count > 0)
      {
        foreach (MLArray matElement in this.vectors)
        {
          this.timeVectorComboBox.Items.Add(matElement.Name);
          this.dataVectorComboBox.Items.Add(matElement.Name);
          this.vectorNameDict.Add(matElement.Name, matElement);
        }
      }
      else
      {
        this.pageStatus = false;
      }

      // update labels
      if (this.PaneConfigurationChanged != null)
      {
        this.PaneConfigurationChanged(this, new EventArgs());
      }
    }

    #endregion

    #region update wizard

    public event EventHandler PaneConfigurationChanged;

    public bool PaneConfigurationComplete
    {
      get { return pageStatus; }
    }

    /// <summary>
    /// Forces the completion flag; it holds until the next UpdateStatus or an empty vector list.
    /// </summary>
    public void SetStatus(bool state)
    {
      this.pageStatus = state;
      if (PaneConfigurationChanged != null)
      {
        PaneConfigurationChanged(this, new EventArgs());
      }
    }

    public void SetOwner(IWizard wizard)
    {
      // Any wizard that is not a FileImportWizard is stored as null.
      this.parentWizard = wizard as FileImportWizard;
    }
    #endregion

    #region vector selection

    /// <summary>
    /// The time vector is rechecked before the status is updated, because UpdateStatus reads
    /// timeVectorValid.
    /// </summary>
    private void timeVectorComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.timeVectorName = this.timeVectorComboBox.SelectedItem.ToString();
      
      this.timeVectorInfoLabel.Text = GetItemInfo(this.vectorNameDict[this.timeVectorName]);

      CheckTimeVector();
      UpdateStatus();
    }

    /// <summary>
    /// Only the status is recomputed here, since the data vector needs no file read; its dimensions
    /// are compared in CheckMatlabState.
    /// </summary>
    private void dataVectorComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.dataVectorName = this.dataVectorComboBox.SelectedItem.ToString();
      
      this.dataVectorInfoLabel.Text = GetItemInfo(this.vectorNameDict[this.dataVectorName]);
      
      UpdateStatus();
    }

    /// <summary>
    /// Whether the selected time vector is valid
    /// </summary>
    private bool timeVectorValid = true;

    private void CheckTimeVector()
    {
      if (this.timeVectorName != "") // if nothing is selected, stop here 
      {
        #region Create the temporary, but editable,  time vector
        Double[] xVector = null;

        try
        {
          // cast selected Matlab file as matlab vector or matrix, depending on dimensions
          MatFileReader reader = new MatFileReader(parentWizard.ResultInfo["FileName"]);
          #region Usually vector is of rank 2 only
          // An array of any class other than MLDouble gives null here and leaves xVector null.
          MLDouble mlDoubleArray = reader.GetMLArray(this.timeVectorName) as MLDouble;
          if (mlDoubleArray != null)
          {
            // A single row is taken whole; otherwise the first column of each row is used, so a
            // 5x3 array yields its 5 first-column values.
            if (1 == mlDoubleArray.M)
            {
              xVector = mlDoubleArray.GetArray()[0];
            }
            else
            {
              xVector = new double[mlDoubleArray.M];
              Double[][] doubleArray = mlDoubleArray.GetArray();
              for (int i = 0; i < mlDoubleArray.M; i++)
              {
                xVector[i] = doubleArray[i][0];
              }
            }
          }
          #endregion
        }
        catch (IOException)
        {
          // The switch below overwrites this flag; for MAT files the null vector then fails the
          // monotonic check anyway.
          this.timeVectorValid = false;
        }

        #endregion

        // proceed according to the import type
        FileTypes fileType = this.parentWizard.ImportFileType;
        switch (fileType)
        {
          case FileTypes.Mat:
            this.timeVectorValid = CheckForMonotonXVector(xVector);
            break;
          default:
            this.timeVectorValid = true;
            break;
        }
      }
      else
      {
        this.timeVectorValid = false;
      } 
    }

    /// <summary>
    /// The page is complete only for MAT imports whose selections pass CheckMatlabState and the
    /// time vector check, with both names non-empty. Listeners are notified whether or not the
    /// status changed.
    /// </summary>
    private void UpdateStatus()
    {

      bool validVectors = false;
      
      FileTypes fileType = this.parentWizard.ImportFileType;
      
      switch (fileType)
      {
        case FileTypes.Mat:
          {
            // for Mat file, the state depends on the vector properties
            bool ret = CheckMatlabState();
            validVectors = ret && timeVectorValid;
            break;
          }
        default:
          break;
      }
      
      
      // update buttons according to state
      if (validVectors && this.timeVectorName != "" && this.dataVectorName != "")
      {
        this.pageStatus = true;
        if (this.PaneConfigurationChanged != null)
        {
          this.PaneConfigurationChanged(this, new EventArgs());
        }
      }
      else
      {
        this.pageStatus = false;
        if (this.PaneConfigurationChanged != null)
        {
          this.PaneConfigurationChanged(this, new EventArgs());
        }
      }
    }

    /// <summary>
    /// Returns the array's ToString text for MAT imports, and an empty string for any other file
    /// type or for an item that is not an MLArray.
    /// </summary>
    private string GetItemInfo(object item)
    {
      // detailed info to display in the info label can be obtained from different file types
      FileTypes fileType = this.parentWizard.ImportFileType;
      switch (fileType)
      {
        case FileTypes.Mat:
          MLArray matArrayElement = item as MLArray;
          if (matArrayElement != null)
          {
            return matArrayElement.ToString();
          }
          break;
        default:
          break;
      }

      return "";
    }

    /// <summary>
    /// Checks the state of a vector
    /// </summary>
    /// <returns>Returns true, if valid vectors have been selected, false if not or invalid vectors have been selected</returns>
    private bool CheckMatlabState()
    {
      // if time vector is not monotonic, mark as invalid.
      if (!timeVectorValid)
      {
        this.stateLabel.Text = Resources.IDS_ImportFileDialog_NotMonotonic;
        return false;
      }
      // if only default values are present, set status as nothing is selected
      if (!vectorNameDict.ContainsKey(this.timeVectorName))
      {
        stateLabel.Text = Resources.IDS_ImportFileDialog_SelectBoth;
        return false;
      }
      if (!vectorNameDict.ContainsKey(this.dataVectorName))
      {
        stateLabel.Text = Resources.IDS_ImportFileDialog_SelectBoth;
        return false;
      }
      // check real vectors
      MLArray xData = vectorNameDict[this.timeVectorName] as MLArray;
      MLArray yData = vectorNameDict[this.dataVectorName] as MLArray;

      if (xData != null && yData != null)
      {
        this.stateLabel.Text = "Valid";
        // check format: the same vector selected as X and Y
        if (xData == yData)
        {
          // The same array chosen for both axes always matches itself, so no dimension check is
          // needed.
          return true;
        }
        else
        {
          // check vector dimension
          MLDouble castedX = xData as MLDouble;
          MLDouble castedY = yData as MLDouble;

          if (castedX != null && castedY != null)
          {
            // check dimensions
            if (castedX.N == 1)
            {
              // X is a column vector, so Y must be a column with the same row count: 100x1 with
              // 100x1 passes, while 100x1 with 1x100 fails.
              if (castedY.N == 1 && castedX.M == castedY.M)
              {
                return true;
              }
            }
            else if (castedX.M == 1 && castedY.M == 1 && castedX.N == castedY.N)
            {
              // Row vectors: both must have one row and equal column counts, so 1x50 with 1x50
              // passes.
              return true;
            }

            // Two MLDouble arrays that fit neither shape end here.
            this.stateLabel.Text = Resources.IDS_ImportFileDialog_DifferentDimensions;
            return false;
          }
        }
      }

      // Reached when either array is not an MLArray or not an MLDouble; the earlier "Valid" text
      // is overwritten.
      this.stateLabel.Text = Resources.IDS_ImportFileDialog_WrongVectorFormat;
      return false;
    }

    /// <summary>
    /// To check whether the selected X vector is monotonically increasing or not
    /// </summary>
    /// <param name="xVector"></param>
    /// <returns></returns>
    private bool CheckForMonotonXVector(double[] xVector)
    {
      // A null vector comes from a non-MLDouble selection or a failed read, and it counts as
      // invalid.
      if (xVector == null)
      {
        return false;
      }
      // TrueForAll stops at the first element below its predecessor. Equal neighbours pass, so the
      // test is for non-decreasing values: 0,1,1,2 passes and 0,2,1 fails. last is reset so the
      // next check starts fresh.
      bool ret = Array.TrueForAll(xVector, new Predicate<double>(GreaterThan));
      last = double.MinValue;
      return ret;
    }

    /// <summary>
    /// Compares each element with the previous one held in last and advances last on success; on
    /// failure it resets last.
    /// </summary>
    private static bool GreaterThan(double current)
    {
      if (current >= last)
      {
        last = current;
        return true;
      }
      last = double.MinValue;
      return false;
    }
    #endregion

    /// <summary>
    /// Writes the selected names, which may be empty, into the wizard's result info under
    /// DataVector and TimeVector.
    /// </summary>
    private void StoreResultInfo()
    {
      this.parentWizard.AddResultInfo("DataVector", this.dataVectorName);
      this.parentWizard.AddResultInfo("TimeVector", this.timeVectorName);
    }
    #endregion

    #region IWizardPaneFlowControl Members

    /// <summary>
    /// Rebuilds the lists, then restores earlier selections that still exist; names no longer
    /// listed are cleared along with their info labels. Setting SelectedItem raises the change
    /// handlers, and the final check and status update also cover the case where nothing was
    /// reselected.
    /// </summary>
    public void PaneEntered()
    {
      // refresh lists
      UpdateComboBoxes();

      if (this.timeVectorName != "")
      {
        if (this.timeVectorComboBox.Items.Contains(this.timeVectorName))
        {
          this.timeVectorComboBox.SelectedItem = this.timeVectorName;
        }
        else
        {
          this.timeVectorName = "";
          this.timeVectorInfoLabel.Text = "";
        }
      }

      if (this.dataVectorName != "")
      {
        if (this.dataVectorComboBox.Items.Contains(this.dataVectorName))
        {
          this.dataVectorComboBox.SelectedItem = this.dataVectorName;
        }
        else
        {
          this.dataVectorName = "";
          this.dataVectorInfoLabel.Text = "";
        }
      }
      CheckTimeVector();
      UpdateStatus();
    }

    /// <summary>
    /// Selections are stored on leaving the page and on finish, but not on cancel.
    /// </summary>
    public void PaneLeft()
    {
      StoreResultInfo();
    }

    public void WizardCanceled()
    {
      // do nothing
    }

    public void WizardFinished()
    {
      StoreResultInfo();
    }

    #endregion

    #region IHelpIDSupporter Members

    public int HelpID
    {
      get { return (int)HelpIDs.DiagImportMatFile; } // Associated help id for this page.
    }

    #endregion
  }
}
