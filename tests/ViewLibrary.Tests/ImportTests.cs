/*
 * Checks importing a measurement from a MAT-file into the signal-value segment of Signal_2 through
 * the editor's wizard. WriteMat builds small Level-5 MAT-files in the temp folder. TemporaryFile
 * records each path so that Dispose removes them after the test. Import opens the SignalValue
 * editor, queues an answer for the open-file dialog, then clicks the page's Import button. The
 * test's callback then moves through the wizard with Choose and finishes or cancels, and the
 * assertions compare the segment's SignalValue and drawing before and after, including undo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using SignalEditorExample;
using torneTec.Common.Types.Wizard;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

namespace ViewLibrary.Tests
{
    /// <summary>The temporary files that a test writes are deleted when it ends.</summary>
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and calls Dispose after it, so this list holds
        /// only the current test's files.
        /// </summary>
        private readonly List<string> temporaryFiles = new List<string>();

        public void Dispose()
        {
            foreach (string file in temporaryFiles)
                File.Delete(file);
        }

        private string TemporaryFile()
        {
            // A GUID in the name keeps the files of different tests apart.
            string file = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid() + ".mat");
            temporaryFiles.Add(file);
            return file;
        }

        /// <summary>A Level-5 MAT-file of 1xN double vectors.</summary>
        private string WriteMat(params object[] nameThenValues)
        {
            string file = TemporaryFile();
            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
            {
                // These writes make the 128-byte header: 116 bytes of text, an 8-byte subsystem
                // offset of zero, version 0x0100 and the endian indicator, whose IM byte order
                // marks little-endian data as BinaryWriter writes it.
                w.Write(Encoding.ASCII.GetBytes("MATLAB 5.0 MAT-file".PadRight(116)));
                w.Write(0L);
                w.Write((short)0x0100);
                w.Write(Encoding.ASCII.GetBytes("IM"));
                for (int i = 0; i < nameThenValues.Length; i += 2)
                {
                    string name = (string)nameThenValues[i];
                    double[] values = (double[])nameThenValues[i + 1];
                    // The name is padded to a multiple of 8 bytes, as each data element in the
                    // format is. A name of 1 to 8 characters takes 8 bytes, and one of 9 takes 16.
                    int padded = (name.Length + 7) / 8 * 8;
                    // The matrix size counts the four sub-elements that follow, tags included. For
                    // t with 4 values it is 16 + 16 + 8 + 8 + 8 + 32 = 88 bytes.
                    w.Write(14); w.Write(16 + 16 + 8 + padded + 8 + 8 * values.Length);        // miMATRIX
                    w.Write(6); w.Write(8); w.Write(6); w.Write(0);                             // array flags: mxDOUBLE
                    w.Write(5); w.Write(8); w.Write(1); w.Write(values.Length);                 // dimensions 1xN
                    w.Write(1); w.Write(name.Length); w.Write(Encoding.ASCII.GetBytes(name.PadRight(padded, '\0')));
                    w.Write(9); w.Write(8 * values.Length);                                     // miDOUBLE real part
                    foreach (double value in values)
                        w.Write(value);
                }
            }
            return file;
        }

        private string WriteVectors()
        {
            // t is ascending and as long as y. short has only two values and back is not
            // ascending; these serve the cases the wizard must refuse.
            return WriteMat("t", new double[] { 0, 1, 2, 3 }, "y", new double[] { 4, 5, 6, 7 },
                "short", new double[] { 1, 2 }, "back", new double[] { 0, 2, 1, 3 });
        }

        /// <summary>
        /// Opens the wizard of the signal-value segment's SignalValue and imports the file through
        /// the page's Import button, answering the open-file dialog as the user does. UIMatImporter
        /// reports exceptions as internal errors, so the user only records what it sees.
        /// </summary>
        private static void Import(HostForm form, string file, Action<WizardDialog, Control> user)
        {
            ViewController.Instance.ScrollSegmentToView(form.Signal("Signal_2")[4]);
            form.Edit("SignalValue", dialog =>
            {
                WizardDialog wizard = (WizardDialog)dialog;
                // Clicking Import blocks in the modal open-file dialog, so the answer is posted
                // first and runs from that dialog's message loop. The form opened last is taken to
                // be the dialog.
                dialog.BeginInvoke((Action)(() =>
                {
                    Form open = Application.OpenForms.Cast<Form>().Last();
                    try
                    {
                        // The path goes into the editable combo box. Then the button whose text
                        // reads Open, once its access-key ampersand is removed, is clicked.
                        Controls(open).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                        Controls(open).OfType<Button>().First(button => button.Text.Replace("&", "") == "Open").PerformClick();
                    }
                    finally
                    {
                        // Never leave a modal dialog open.
                        if (open.Visible)
                            open.Close();
                    }
                }));
                wizard.CurrentPage.Find<Button>("importButton").PerformClick();
                // By the time PerformClick returns, the file has been read, and the user callback
                // works the wizard from the page that shows the result.
                user(wizard, wizard.CurrentPage);
            });
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            // Lists every descendant depth-first, each control before its children, because the
            // dialog nests its fields inside containers.
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child)));
        }

        private static void Choose(WizardDialog wizard, string time, string data)
        {
            // Next leads from the import page to the page with the two vector choices, which are
            // then set by item text.
            wizard.Find<Button>("nextButton").PerformClick();
            wizard.CurrentPage.Find<ComboBox>("timeVectorComboBox").SelectedItem = time;
            wizard.CurrentPage.Find<ComboBox>("dataVectorComboBox").SelectedItem = data;
        }

        [Fact]
        public void TheVectorsChosenInTheMatImportBecomeTheSegmentsSignalValue()
        {
            Host.Run(form =>
            {
                ISignalValueSegment segment = (ISignalValueSegment)form.Signal("Signal_2")[4];
                ISignalValue before = segment.SignalValue;
                Import(form, WriteVectors(), (wizard, page) =>
                {
                    Choose(wizard, "t", "y");
                    wizard.Find<Button>("finishButton").PerformClick();
                });
                // XVector and FcnValues take the t and y values. The drawing is compared by its
                // distinct y values, 4 through 7 in order.
                Assert.Equal(new double[] { 0, 1, 2, 3 }, segment.SignalValue.XVector.Value);
                Assert.Equal(new double[] { 4, 5, 6, 7 }, segment.SignalValue.FcnValues.Value);
                Assert.Equal(new double[] { 4, 5, 6, 7 }, form.Row("Signal_2").SignalPane.GetAssociatedSegment(segment).YValues.Distinct());
                // One undo puts the very same SignalValue object back.
                CommandManager.Instance.Undo();
                Assert.Same(before, segment.SignalValue);
            });
        }

        [Theory]
        [InlineData("t", "short")]
        [InlineData("back", "y")]
        public void TheWizardFinishesOnlyWithAnAscendingTimeVectorAndDataOfItsLength(string time, string data)
        {
            Host.Run(form =>
            {
                ISignalValue before = ((ISignalValueSegment)form.Signal("Signal_2")[4]).SignalValue;
                bool finishable = true;
                Import(form, WriteVectors(), (wizard, page) =>
                {
                    Choose(wizard, time, data);
                    // For t with short the lengths differ, and for back with y the times are not
                    // ascending. Either way Finish stays disabled, and cancelling leaves the old
                    // SignalValue in place.
                    finishable = wizard.Find<Button>("finishButton").Enabled;
                    wizard.Find<Button>("cancelButton").PerformClick();
                });
                Assert.False(finishable);
                Assert.Same(before, ((ISignalValueSegment)form.Signal("Signal_2")[4]).SignalValue);
            });
        }

        [Fact]
        public void AFileThatIsNotAMatFileIsRefused()
        {
            string file = TemporaryFile();
            // The file has a .mat name but holds plain text, so the header check fails.
            File.WriteAllText(file, "time;data\n0;1\n");
            Host.Run(form =>
            {
                bool next = true;
                string info = null;
                Import(form, file, (wizard, page) =>
                {
                    // The wizard stays on the import page: Next is disabled and the info box holds
                    // the header error.
                    next = wizard.Find<Button>("nextButton").Enabled;
                    info = page.Find<RichTextBox>("infoTextBox").Text;
                    wizard.Find<Button>("cancelButton").PerformClick();
                });
                Assert.False(next);
                Assert.Equal("no or invalid matfile header", info);
            });
        }
    }
}
