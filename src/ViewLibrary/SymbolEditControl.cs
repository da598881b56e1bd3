/*
 * An editor panel for one parameter symbol, offering a constant, an alias string, a signal
 * reference or a watcher condition, each in its own panel swapped into a shared spot. Built with
 * an EditSymbol, it shows only the type buttons that the symbol's AllowedSymbols flags permit.
 * Init then selects the type of the current DisplayObject and loads its value. The close button or
 * Enter runs GetValues, which builds newSymbol from the active type, sets Result and raises
 * ButtonClicked only on success. Watcher conditions are checked through ViewController's
 * StimulusAccess, and watcherEditState drives the check button's image and tooltip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using torneTec.SignalEditor.Messages;
using HILAPI.torneTec.Extensions;
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
	internal class SymbolEditControl : UserControl
	{
		/// <summary>
		/// base.Dispose reaches only children still in Controls, which after a type switch hold
		/// just one value panel, so the four panels are disposed explicitly as well.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The value panels that are not shown are no longer among the controls.
			if (disposing)
			{
				panelConst.Dispose();
				panelSignal.Dispose();
				panelWatcher.Dispose();
				panelString.Dispose();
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
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbWatcher = new System.Windows.Forms.RadioButton();
            this.rbSignal = new System.Windows.Forms.RadioButton();
            this.rbString = new System.Windows.Forms.RadioButton();
            this.rbConst = new System.Windows.Forms.RadioButton();
            this.constUpDown = new System.Windows.Forms.NumericUpDown();
            this.tbString = new System.Windows.Forms.TextBox();
            this.bOK = new System.Windows.Forms.Button();
            this.cbSignals = new System.Windows.Forms.ComboBox();
            this.cbAliases = new System.Windows.Forms.ComboBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.tbWatcher = new System.Windows.Forms.TextBox();
            this.timeoutUpDown = new System.Windows.Forms.NumericUpDown();
            this.cBTimeout = new System.Windows.Forms.CheckBox();
            this.panelWatcher = new System.Windows.Forms.Panel();
            this.bSyntaxCheck = new System.Windows.Forms.Button();
            this.panelConst = new System.Windows.Forms.Panel();
            this.panelSignal = new System.Windows.Forms.Panel();
            this.panelString = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.constUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutUpDown)).BeginInit();
            this.panelWatcher.SuspendLayout();
            this.panelConst.SuspendLayout();
            this.panelSignal.SuspendLayout();
            this.panelString.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbWatcher);
            this.groupBox1.Controls.Add(this.rbSignal);
            this.groupBox1.Controls.Add(this.rbString);
            this.groupBox1.Controls.Add(this.rbConst);
            this.groupBox1.Location = new System.Drawing.Point(3, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(147, 89);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Parameter type";
            // 
            // rbWatcher
            // 
            this.rbWatcher.AutoSize = true;
            this.rbWatcher.Location = new System.Drawing.Point(6, 42);
            this.rbWatcher.Name = "rbWatcher";
            this.rbWatcher.Size = new System.Drawing.Size(98, 17);
            this.rbWatcher.TabIndex = 3;
            this.rbWatcher.TabStop = true;
            this.rbWatcher.Text = "Watcher object";
            this.rbWatcher.UseVisualStyleBackColor = true;
            this.rbWatcher.CheckedChanged += new System.EventHandler(this.rbWatcher_CheckedChanged);
            // 
            // rbSignal
            // 
            this.rbSignal.AutoSize = true;
            this.rbSignal.Location = new System.Drawing.Point(6, 42);
            this.rbSignal.Name = "rbSignal";
            this.rbSignal.Size = new System.Drawing.Size(102, 17);
            this.rbSignal.TabIndex = 2;
            this.rbSignal.TabStop = true;
            this.rbSignal.Text = "Signal reference";
            this.rbSignal.UseVisualStyleBackColor = true;
            this.rbSignal.CheckedChanged += new System.EventHandler(this.rbSignal_CheckedChanged);
            // 
            // rbString
            // 
            this.rbString.AutoSize = true;
            this.rbString.Location = new System.Drawing.Point(6, 65);
            this.rbString.Name = "rbString";
            this.rbString.Size = new System.Drawing.Size(87, 17);
            this.rbString.TabIndex = 1;
            this.rbString.TabStop = true;
            this.rbString.Text = "Variable alias";
            this.rbString.UseVisualStyleBackColor = true;
            this.rbString.CheckedChanged += new System.EventHandler(this.rbString_CheckedChanged);
            // 
            // rbConst
            // 
            this.rbConst.AutoSize = true;
            this.rbConst.Location = new System.Drawing.Point(6, 19);
            this.rbConst.Name = "rbConst";
            this.rbConst.Size = new System.Drawing.Size(96, 17);
            this.rbConst.TabIndex = 0;
            this.rbConst.TabStop = true;
            this.rbConst.Text = "Constant value";
            this.rbConst.UseVisualStyleBackColor = true;
            this.rbConst.CheckedChanged += new System.EventHandler(this.rbConst_CheckedChanged);
            // 
            // constUpDown
            // 
            this.constUpDown.DecimalPlaces = 3;
            this.constUpDown.Location = new System.Drawing.Point(3, 3);
            this.constUpDown.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.constUpDown.Minimum = new decimal(new int[] {
            -1,
            -1,
            -1,
            -2147483648});
            this.constUpDown.Name = "constUpDown";
            this.constUpDown.Size = new System.Drawing.Size(92, 20);
            this.constUpDown.TabIndex = 1;
            // 
            // tbString
            // 
            this.tbString.Location = new System.Drawing.Point(3, 3);
            this.tbString.Name = "tbString";
            this.tbString.Size = new System.Drawing.Size(148, 20);
            this.tbString.TabIndex = 2;
            // 
            // bOK
            // 
            this.bOK.Location = new System.Drawing.Point(90, 165);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(69, 23);
            this.bOK.TabIndex = 3;
            this.bOK.Text = "&Close";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // cbSignals
            // 
            this.cbSignals.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSignals.FormattingEnabled = true;
            this.cbSignals.Location = new System.Drawing.Point(3, 3);
            this.cbSignals.Name = "cbSignals";
            this.cbSignals.Size = new System.Drawing.Size(148, 21);
            this.cbSignals.TabIndex = 5;
            this.cbSignals.SelectedIndexChanged += new System.EventHandler(this.cbSignals_SelectedIndexChanged);
            // 
            // cbAliases
            // 
            this.cbAliases.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cbAliases.FormattingEnabled = true;
            this.cbAliases.Location = new System.Drawing.Point(3, 3);
            this.cbAliases.Name = "cbSignals";
            this.cbAliases.Size = new System.Drawing.Size(148, 21);
            this.cbAliases.TabIndex = 5;
            this.cbAliases.SelectedIndexChanged += new System.EventHandler(this.comboBoxAliases_SelectedIndexChanged);
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(6, 92);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(34, 13);
            this.labelDescription.TabIndex = 6;
            this.labelDescription.Text = "Value";
            // 
            // tbWatcher
            // 
            this.tbWatcher.Location = new System.Drawing.Point(3, 3);
            this.tbWatcher.Name = "tbWatcher";
            this.tbWatcher.Size = new System.Drawing.Size(131, 20);
            this.tbWatcher.TabIndex = 7;
            this.tbWatcher.TextChanged += new System.EventHandler(this.tbWatcher_TextChanged);
            // 
            // timeoutUpDown
            // 
            this.timeoutUpDown.DecimalPlaces = 3;
            this.timeoutUpDown.Enabled = false;
            this.timeoutUpDown.Location = new System.Drawing.Point(70, 29);
            this.timeoutUpDown.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.timeoutUpDown.Name = "timeoutUpDown";
            this.timeoutUpDown.Size = new System.Drawing.Size(80, 20);
            this.timeoutUpDown.TabIndex = 8;
            // 
            // cBTimeout
            // 
            this.cBTimeout.AutoSize = true;
            this.cBTimeout.Location = new System.Drawing.Point(3, 29);
            this.cBTimeout.Name = "cBTimeout";
            this.cBTimeout.Size = new System.Drawing.Size(64, 17);
            this.cBTimeout.TabIndex = 10;
            this.cBTimeout.Text = "Timeout";
            this.cBTimeout.UseVisualStyleBackColor = true;
            this.cBTimeout.CheckedChanged += new System.EventHandler(this.cBTimeout_CheckedChanged);
            // 
            // panelWatcher
            // 
            this.panelWatcher.Controls.Add(this.bSyntaxCheck);
            this.panelWatcher.Controls.Add(this.tbWatcher);
            this.panelWatcher.Controls.Add(this.cBTimeout);
            this.panelWatcher.Controls.Add(this.timeoutUpDown);
            this.panelWatcher.Location = new System.Drawing.Point(3, 108);
            this.panelWatcher.Name = "panelWatcher";
            this.panelWatcher.Size = new System.Drawing.Size(162, 51);
            this.panelWatcher.TabIndex = 12;
            // 
            // bSyntaxCheck
            // 
            this.bSyntaxCheck.FlatAppearance.BorderSize = 0;
            this.bSyntaxCheck.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bSyntaxCheck.Location = new System.Drawing.Point(136, 2);
            this.bSyntaxCheck.Margin = new System.Windows.Forms.Padding(0);
            this.bSyntaxCheck.Name = "bSyntaxCheck";
            this.bSyntaxCheck.Size = new System.Drawing.Size(20, 20);
            this.bSyntaxCheck.TabIndex = 11;
            this.bSyntaxCheck.UseVisualStyleBackColor = true;
            this.bSyntaxCheck.Click += new System.EventHandler(this.bSyntaxCheck_Click);
            // 
            // panelConst
            // 
            this.panelConst.Controls.Add(this.constUpDown);
            this.panelConst.Location = new System.Drawing.Point(3, 108);
            this.panelConst.Name = "panelConst";
            this.panelConst.Size = new System.Drawing.Size(156, 51);
            this.panelConst.TabIndex = 13;
            // 
            // panelSignal
            // 
            this.panelSignal.Controls.Add(this.cbSignals);
            this.panelSignal.Location = new System.Drawing.Point(3, 108);
            this.panelSignal.Name = "panelSignal";
            this.panelSignal.Size = new System.Drawing.Size(156, 51);
            this.panelSignal.TabIndex = 14;
            // 
            // panelString
            // 
            this.panelString.Controls.Add(this.cbAliases);
            this.panelString.Location = new System.Drawing.Point(3, 108);
            this.panelString.Name = "panelString";
            this.panelString.Size = new System.Drawing.Size(156, 51);
            this.panelString.TabIndex = 15;
            // 
            // SymbolEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panelWatcher);
            this.Name = "SymbolEditControl";
            this.Size = new System.Drawing.Size(168, 196);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.constUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutUpDown)).EndInit();
            this.panelWatcher.ResumeLayout(false);
            this.panelWatcher.PerformLayout();
            this.panelConst.ResumeLayout(false);
            this.panelSignal.ResumeLayout(false);
            this.panelString.ResumeLayout(false);
            this.panelString.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion Component Designer generated code

		private IContainer components;
		private GroupBox groupBox1;
		private RadioButton rbString;
		private RadioButton rbConst;
		private NumericUpDown constUpDown;
		private TextBox tbString;
        private Button bOK;
        private RadioButton rbWatcher;
        private RadioButton rbSignal;
        private ComboBox cbSignals;
        private ComboBox cbAliases;
		private Label labelDescription;
        private TextBox tbWatcher;
        private NumericUpDown timeoutUpDown;
        private CheckBox cBTimeout;
        private Panel panelWatcher;
        private Panel panelConst;
        private Panel panelSignal;
        private Panel panelString;
        private Button bSyntaxCheck;
        private ToolTip toolTip1;
        /// <summary>
        /// Text edits set Empty or Filled, DoCheck sets CheckSuccess or CheckFail, and UpdateButton
        /// maps the state to the check button's enabled flag and image.
        /// </summary>
        private enum WatcherEditStates
        {
            Empty,
            Filled,
            Checked,
            CheckSuccess,
            CheckFail
        }

        private WatcherEditStates watcherEditState = WatcherEditStates.Empty;
		private EditSymbol editSymbol;
		/// <summary>
		/// Handed out by GetResultObject: a double, an alias string, an ISignalDescription or an
		/// IConditionWatcher, depending on the active type; null until one is produced.
		/// </summary>
		private object newSymbol;
		public event EventHandler ButtonClicked;
        /// <summary>
        /// Set by the four Set...Controls methods; GetValues reads it to decide which panel's input
        /// becomes the result.
        /// </summary>
        private AllowedSymbolTypes actSymbolType;
        /// <summary>
        /// While true, UpdateButton does nothing, so the handlers fired while Init loads a watcher
        /// don't repaint the button before DoCheck has run.
        /// </summary>
        private bool initializing;

        private DialogResult result;
        public DialogResult Result
        {
            get { return result; }
            set { result = value; }
        }

		public SymbolEditControl()
		{
			InitializeComponent();

            rbWatcher.Text = Resources.IDS_SymbolEdit_Rb_Watcher;
			rbSignal.Text = Resources.IDS_SymbolEdit_Rb_Signal;
			rbString.Text = Resources.IDS_SymbolEdit_Rb_String;
			rbConst.Text = Resources.IDS_SymbolEdit_Rb_Const;
			groupBox1.Text = Resources.IDS_SymbolEdit_Gr_Type;
			bOK.Text = Resources.IDS_SymbolEdit_Button_Close;
			labelDescription.Text = Resources.IDS_SymbolEdit_Lbl_Value;
			cBTimeout.Text = Resources.IDS_SymbolEdit_Cb_Timeout;
		}

		/// <summary>
		/// Enter acts like the close button: the result becomes OK even when GetValues fails, but
		/// ButtonClicked fires only on success, so the control stays open for correction. Escape
		/// sets Cancel and always fires the event. Both keys still reach base processing.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Return)
			{
				bool success = GetValues();
				result = DialogResult.OK;
				if (success && ButtonClicked != null)
					ButtonClicked(this, new EventArgs());
			}
			else if (keyData == Keys.Escape)
			{
				result = DialogResult.Cancel;
                if (ButtonClicked != null)
					ButtonClicked(this, new EventArgs());
			}
			return base.ProcessDialogKey(keyData);
		}

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			return base.ProcessKeyPreview(ref m);
		}

		/// <summary>
		/// Each Set...Controls method adds its own panel and removes the other three, so only one
		/// occupies the shared location 3,108, then records actSymbolType.
		/// </summary>
		private void SetConstControls()
		{
			this.Controls.Add(panelConst);
            this.Controls.Remove(panelSignal);
            this.Controls.Remove(panelWatcher);
			this.Controls.Remove(panelString);
			labelDescription.Text = Resources.IDS_SymbolEdit_Lbl_Value;
			actSymbolType = AllowedSymbolTypes.ConstSymbol;
		}

        private void SetSignalControls()
        {
            this.Controls.Add(panelSignal);
            this.Controls.Remove(panelConst);
            this.Controls.Remove(panelWatcher);
            this.Controls.Remove(panelString);
            labelDescription.Text = Resources.IDS_SymbolEdit_Lbl_Signal;
            actSymbolType = AllowedSymbolTypes.SignalSymbol;
        }

        private void SetWatcherControls()
        {
            this.Controls.Add(panelWatcher);
            this.Controls.Remove(panelSignal);
            this.Controls.Remove(panelConst);
            this.Controls.Remove(panelString);
            labelDescription.Text = Resources.IDS_SymbolEdit_Lbl_Cond;
            bSyntaxCheck.Image = Resources.IMG_Check;
            actSymbolType = AllowedSymbolTypes.WatcherSymbol;
        }

		private void SetStringControls()
		{
			this.Controls.Add(panelString);
            this.Controls.Remove(panelSignal);
            this.Controls.Remove(panelWatcher);
            this.Controls.Remove(panelConst);
			labelDescription.Text = Resources.IDS_SymbolEdit_Lbl_Label; 
			actSymbolType = AllowedSymbolTypes.StringSymbol;
		}

		/// <summary>
		/// All type buttons start hidden, and Init shows those whose flag is set. Example:
		/// ConstSymbol | SignalSymbol leaves just the constant and signal buttons visible.
		/// </summary>
		public SymbolEditControl(EditSymbol editSymbol) : this()
		{
			this.editSymbol = editSymbol;

            rbConst.Visible = false;
            rbString.Visible = false;
            rbSignal.Visible = false;
            rbWatcher.Visible = false;

            Init();
		}

		private void Init()
		{
			// die des beschreibenden Signals enthaltenen EditTypes aktivieren
			if ((editSymbol.AllowedSymbols & AllowedSymbolTypes.ConstSymbol) == AllowedSymbolTypes.ConstSymbol)
				rbConst.Visible = true;

			if ((editSymbol.AllowedSymbols & AllowedSymbolTypes.StringSymbol) == AllowedSymbolTypes.StringSymbol)
				rbString.Visible = true;

			if ((editSymbol.AllowedSymbols & AllowedSymbolTypes.SignalSymbol) == AllowedSymbolTypes.SignalSymbol)
				rbSignal.Visible = true;

            if ((editSymbol.AllowedSymbols & AllowedSymbolTypes.WatcherSymbol) == AllowedSymbolTypes.WatcherSymbol)
                rbWatcher.Visible = true;

			// jetzt wird das vorhandene Symbol analysiert und das richtige Control geöffnet

			if (editSymbol.DisplayObject is ASAM.HILAPI.Interfaces.Common.Symbol.IConstSymbol)
			{
				// Checking a radio button runs its CheckedChanged handler, which swaps in the
				// panel and sets actSymbolType before the value is loaded.
				rbConst.Checked = true;

                AllowedRange range = editSymbol.AllowedRange;
				// Limits that don't fit in decimal, such as a double maximum of 1e30, throw
				// OverflowException and fall back to the decimal extremes.
				if(range.IsDefined)
					{
                        try
                        {
                            constUpDown.Minimum = Convert.ToDecimal(editSymbol.AllowedRange.Min);
                        }
                        catch (OverflowException)
                        {
                            constUpDown.Minimum = System.Decimal.MinValue;
                        }

                        try
                        {
                            constUpDown.Maximum = Convert.ToDecimal(editSymbol.AllowedRange.Max);
                        }
                        catch (OverflowException)
                        {
                            constUpDown.Maximum = System.Decimal.MaxValue;
                        }
                    }

                    constUpDown.Increment = editSymbol.Increment;

				// The value must lie within the Minimum and Maximum just set; NumericUpDown
				// rejects an out-of-range Value with an exception.
				constUpDown.Value = new decimal(((ASAM.HILAPI.Interfaces.Common.Symbol.IConstSymbol)editSymbol.DisplayObject).Value);

				return;
			}

			if (editSymbol.DisplayObject is ASAM.HILAPI.Interfaces.Common.Symbol.IStringSymbol)
			{
				rbString.Checked = true;

				tbString.Text = ((ASAM.HILAPI.Interfaces.Common.Symbol.IStringSymbol)editSymbol.DisplayObject).Value;
                // The radio handler has already run FillAliases once; the list is filled again
                // after the text is set.
                cbAliases.Text = ((ASAM.HILAPI.Interfaces.Common.Symbol.IStringSymbol)editSymbol.DisplayObject).Value;

                FillAliases();

				return;
			}

			if (editSymbol.DisplayObject is ASAM.HILAPI.Interfaces.Common.Signal.ISignalSymbol)
			{
				rbSignal.Checked = true;
                                
				// The radio handler filled the list with no selection; refilling with the symbol's
				// signal selects it, and cbSignals_SelectedIndexChanged stores that signal in
				// newSymbol.
				FillSignals(((ASAM.HILAPI.Interfaces.Common.Signal.ISignalSymbol)editSymbol.DisplayObject).Signal);
			
				return;
			}

            if (editSymbol.DisplayObject is IWatcherSymbol)
			{
                initializing = true;
                rbWatcher.Checked = true;
                tbWatcher.Text = ((IWatcherSymbol)editSymbol.DisplayObject).Watcher.Condition;
                double timeout = ((IWatcherSymbol)editSymbol.DisplayObject).Watcher.Timeout;
                // A negative timeout means none, matching the -1 that GetValues writes when the
                // box is unchecked. Example: 2.5 checks Timeout and shows 2.500, while -1 leaves
                // it unchecked and the field disabled.
                if (timeout >= 0)
                {
                    cBTimeout.Checked = true;
                    timeoutUpDown.Enabled = true;
                    timeoutUpDown.Value = (decimal)((IWatcherSymbol)editSymbol.DisplayObject).Watcher.Timeout;
                }

                initializing = false;
                DoCheck();
                UpdateButton();
                return;
			}
		}

		/// <summary>
		/// Lists the linkable symbol names of the set containing the segment's signal; the combo is
		/// a DropDown, so names outside the list can still be typed.
		/// </summary>
		private void FillAliases()
		{
			ASAM.HILAPI.Interfaces.Common.Signal.ISignalDescriptionSet parentSet =
				ViewController.Instance.StimulusAccess.GetParentSet(this.editSymbol.ParentSegment.ParentSignal.DataSignal);

			List<string> aliasNames = ViewController.Instance.StimulusAccess.GetAllLinkableSymbols(parentSet);

			cbAliases.Items.Clear();

			if (aliasNames.Count > 0)
				cbAliases.Items.AddRange(aliasNames.ToArray());
		}

		private void FillSignals(ASAM.HILAPI.Interfaces.Common.Signal.ISignalDescription actSignal)
		{
            // Offers the signal descriptions valid for the segment's signal and selects actSignal
            // when one is given; null leaves the refilled list with no selection.
            ISignalDescription[] validSignals = ViewHelper.GetValidSignalDescriptions(this.editSymbol.ParentSegment.ParentSignal.DataSignal);

            cbSignals.Items.Clear();
            cbSignals.Items.AddRange(validSignals);

			if (actSignal != null)
				cbSignals.SelectedItem = actSignal;
		}

		public object GetResultObject()
		{
			return newSymbol;
		}

		private void rbConst_CheckedChanged(object sender, EventArgs e)
		{
			SetConstControls();
		}

		private void rbSignal_CheckedChanged(object sender, EventArgs e)
		{
			SetSignalControls();
			FillSignals(null);
		}

		private void rbString_CheckedChanged(object sender, EventArgs e)
		{
			SetStringControls();
			FillAliases();
		}

		private void rbWatcher_CheckedChanged(object sender, EventArgs e)
		{
			SetWatcherControls();
            UpdateButton();
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			bool success = GetValues();

			this.result  = DialogResult.OK;

			if (success && ButtonClicked != null)
				ButtonClicked(this, new EventArgs());
		}


		/// <summary>
		/// Constant, alias and signal always succeed, and the signal case yields null when nothing
		/// is selected. A watcher fails silently on empty text, or after a warning dialog when
		/// StimulusAccess rejects the condition, leaving newSymbol unchanged. Otherwise a new
		/// watcher is created with the checked timeout, or -1.
		/// </summary>
		private bool GetValues()
		{
			bool success = true;

			if (actSymbolType == AllowedSymbolTypes.ConstSymbol)
				newSymbol = Convert.ToDouble(constUpDown.Value);
			else if (actSymbolType == AllowedSymbolTypes.StringSymbol)
				newSymbol = cbAliases.Text;
			else if (actSymbolType == AllowedSymbolTypes.SignalSymbol)
				newSymbol = cbSignals.SelectedItem as ASAM.HILAPI.Interfaces.Common.Signal.ISignalDescription;
            else if (actSymbolType == AllowedSymbolTypes.WatcherSymbol)
            {
                string condition = tbWatcher.Text;
                string message = null;
                if (condition == null || condition.Equals(""))
                    success = false;
                else if (!ViewController.Instance.StimulusAccess.CheckCondition(condition, ref message))
                {
                    MessageAdapter.Instance.SendMessageDialog(new W_MAPPINGCONFIGWRONG());
                    success = false;
                }
                else
                {
                    ASAM.HILAPI.Interfaces.Common.WatcherHandling.IConditionWatcher newWatcher
                        = ViewController.Instance.StimulusAccess.CreateWatcher(tbWatcher.Text);
                    
                    newWatcher.Timeout = this.cBTimeout.Checked ? Convert.ToDouble(timeoutUpDown.Value) : -1;

                    newSymbol = newWatcher;
                    success = true;
                }
            }

			return success;
		}

		/// <summary>
		/// Selection replaces newSymbol at once, before the close button is pressed.
		/// </summary>
		private void cbSignals_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbSignals.SelectedItem is ASAM.HILAPI.Interfaces.Common.Signal.ISignalDescription)
				newSymbol = cbSignals.SelectedItem;
		}

		private void comboBoxAliases_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void cBTimeout_CheckedChanged(object sender, EventArgs e)
		{
            timeoutUpDown.Enabled = cBTimeout.Checked;
		}

		/// <summary>
		/// Unlike the OK path, Cancel raises ButtonClicked without checking any value.
		/// </summary>
		private void bCancel_Click(object sender, EventArgs e)
		{
			result = DialogResult.Cancel;
			if (ButtonClicked != null)
				ButtonClicked(this, new EventArgs());
		}

        /// <summary>
        /// Any edit discards an earlier check result, returning the button to the plain check
        /// image.
        /// </summary>
        private void tbWatcher_TextChanged(object sender, EventArgs e)
        {
            if (tbWatcher.Text != "")
            {
                watcherEditState = WatcherEditStates.Filled;
            }
            else
            {
                watcherEditState = WatcherEditStates.Empty;
            }
            UpdateButton();
        }

        /// <summary>
        /// Empty disables the button. Filled enables it with the check image and a Check tooltip.
        /// CheckFail and CheckSuccess enable it with the matching result image.
        /// </summary>
        private void UpdateButton()
        {
            if (!initializing)
            {
                switch (watcherEditState)
                {
                    case WatcherEditStates.Empty:
                        bSyntaxCheck.Enabled = false;
                        bSyntaxCheck.Image = Resources.IMG_Check;
                        break;
                    case WatcherEditStates.Filled:
                        bSyntaxCheck.Enabled = true;
                        bSyntaxCheck.Image = Resources.IMG_Check;
                        this.toolTip1.SetToolTip(this.bSyntaxCheck, "Check");
                        break;
                    case WatcherEditStates.Checked:
                        break;
                    case WatcherEditStates.CheckFail:
                        bSyntaxCheck.Enabled = true;
                        bSyntaxCheck.Image = Resources.IMG_CheckFail;
                        break;
                    case WatcherEditStates.CheckSuccess:
                        bSyntaxCheck.Enabled = true;
                        bSyntaxCheck.Image = Resources.IMG_CheckSuccess;
                        break;
                    default:
                        break;
                }
            }
        }

        private void bSyntaxCheck_Click(object sender, EventArgs e)
        {
            DoCheck();
            UpdateButton();
        }

        /// <summary>
        /// Empty text fails without calling CheckCondition; otherwise its returned message becomes
        /// the tooltip. Callers must run UpdateButton afterwards to show the new state.
        /// </summary>
        private void DoCheck()
        {
            string condition = tbWatcher.Text;

            if (condition == null || condition.Equals(""))
            {
                watcherEditState = WatcherEditStates.CheckFail;
                this.toolTip1.SetToolTip(this.bSyntaxCheck, "No Condition text");
                return;
            }

            string message = null;
            if (!ViewController.Instance.StimulusAccess.CheckCondition(condition, ref message))
            {
                watcherEditState = WatcherEditStates.CheckFail;
                this.toolTip1.SetToolTip(this.bSyntaxCheck, message);
            }
            else
            {
                watcherEditState = WatcherEditStates.CheckSuccess;
                this.toolTip1.SetToolTip(this.bSyntaxCheck, message);
            }
        }

	}
}
