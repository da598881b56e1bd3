/*
 * Checks that the toolbox tree lists two signal types and twelve segment kinds, and that each
 * segment node's text survives a parse by ViewHelper and a conversion back to text. The test body
 * runs inside Host.Run on the form it is handed.
 */
using System.Linq;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using HILAPI.torneTec.Extensions;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

namespace ViewLibrary.Tests
{
    public class ToolboxTests
    {
        [Fact]
        public void TheToolboxOffersTheSignalTypesAndTheSegmentKindsThatTheViewKnows()
        {
            Host.Run(form =>
            {
                // The tree is taken as the first child of the toolbox's first child control, so a
                // change in the toolbox's nesting breaks this cast.
                TreeView tree = (TreeView)form.Toolbox.Controls[0].Controls[0];
                Assert.Equal(new[] { "Signal Types", "Segment Types" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "Segment Signal", "Operation Signal" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                foreach (TreeNode node in tree.Nodes[1].Nodes)
                {
                    ExtendedSegmentTypes kind;
                    OperationTypes operation;
                    // The operation type from the parse is ignored; only the segment kind is
                    // turned back into text and must match the node's text exactly.
                    ViewHelper.GetSegmentTypeFromString(node.Text, out kind, out operation);
                    Assert.Equal(node.Text, ViewHelper.GetSegmentString(kind));
                }
                Assert.Equal(12, tree.Nodes[1].Nodes.Count);
                Assert.Equal("Ramp Slope", ViewHelper.GetSegmentString(ExtendedSegmentTypes.RampSlope));
            });
        }
    }
}
