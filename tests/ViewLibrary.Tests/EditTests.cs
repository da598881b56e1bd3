using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

namespace ViewLibrary.Tests
{
    public class EditTests
    {
        [Fact]
        public void AConstantTypedIntoTheSymbolEditorChangesAndRedrawsTheSegment()
        {
            Host.Run(form =>
            {
                ISignalSegment constant = form.Signal("Signal_1")[0];
                ViewController.Instance.ScrollSegmentToView(constant);
                form.Edit("Value", control =>
                {
                    control.Find<NumericUpDown>("constUpDown").Value = 2.5M;
                    control.Find<Button>("bOK").PerformClick();
                });
                GraphicSegment graphic = form.Row("Signal_1").SignalPane.GetAssociatedSegment(constant);
                Assert.Equal(2.5, graphic.YValues[0]);
                CommandManager.Instance.Undo();
                Assert.Equal(1.0, form.Row("Signal_1").SignalPane.GetAssociatedSegment(constant).YValues[0]);
            });
        }
    }
}
