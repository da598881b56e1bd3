/*
 * A TableLayoutPanel whose ScrollToControl override simply returns the base class result.
 */
namespace torneTec.SignalEditor.ViewLibrary
{
  using System.Drawing;
  using System.Windows.Forms;

  public class SetTableLayoutPanel : TableLayoutPanel
  {
    protected override Point ScrollToControl(Control activeControl)
    {
      return base.ScrollToControl(activeControl);
    }
  }
}
