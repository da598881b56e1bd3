// Stand-in for torneTec.Visualization.Layouter.ToolBox and ToolBoxNode: a tree of captioned items
// with icons (shown by a TreeView inside the control). Dragging a leaf calls StartDrag with the
// leaf as HotTrackElement; the base class starts no drag of its own.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace torneTec.Visualization.Layouter
{
    public class ToolBox : Control
    {
        private readonly TreeView tree = new TreeView();
        private readonly ImageList icons = new ImageList();
        private readonly ToolBoxNode rootNode;
        private ToolBoxNode hotTrackElement;

        public ToolBox()
        {
            icons.ColorDepth = ColorDepth.Depth32Bit;
            icons.ImageSize = new Size(16, 16);
            icons.Images.Add(new Bitmap(16, 16)); // image 0 stays blank: nodes without an icon
            tree.ImageList = icons;
            tree.Dock = DockStyle.Fill;
            tree.HotTracking = true;
            tree.ItemDrag += Tree_ItemDrag;
            tree.MouseMove += Tree_MouseMove;
            tree.MouseLeave += delegate { hotTrackElement = null; };
            tree.HelpRequested += delegate (object sender, HelpEventArgs e) { OnHelpRequested(e); };
            Controls.Add(tree);
            rootNode = new ToolBoxNode(this, tree.Nodes);
        }

        /// <summary>The invisible root; its children are the top-level items.</summary>
        public ToolBoxNode RootNode
        {
            get { return rootNode; }
        }

        /// <summary>The item under the mouse (during StartDrag: the dragged item), or null.</summary>
        public ToolBoxNode HotTrackElement
        {
            get { return hotTrackElement; }
        }

        /// <summary>Called when the user drags a leaf item; subclasses start the drag here.</summary>
        protected virtual void StartDrag()
        {
        }

        /// <summary>
        /// F1 in the box raises its own HelpRequested. .NET passes an unhandled request on to the
        /// parent inside base.OnHelpRequested; Mono does not, so here it goes to the ancestors
        /// below the form (the host's SegmentSelector listens on itself).
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (Type.GetType("Mono.Runtime") != null)
            {
                MethodInfo raise = typeof(Control).GetMethod("OnHelpRequested", BindingFlags.Instance | BindingFlags.NonPublic);
                for (Control c = Parent; c != null && !(c is Form) && !hevent.Handled; c = c.Parent)
                {
                    raise.Invoke(c, new object[] { hevent });
                }
            }
        }

        internal int AddIcon(Icon icon)
        {
            icons.Images.Add(icon);
            return icons.Images.Count - 1;
        }

        private void Tree_MouseMove(object sender, MouseEventArgs e)
        {
            TreeNode node = tree.GetNodeAt(e.Location);
            hotTrackElement = node == null ? null : node.Tag as ToolBoxNode;
        }

        private void Tree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            ToolBoxNode item = node == null ? null : node.Tag as ToolBoxNode;
            if (item != null && item.IsLeaf)
            {
                hotTrackElement = item;
                StartDrag();
            }
        }
    }

    /// <summary>An item of a ToolBox; children keep the order they were created in.</summary>
    public class ToolBoxNode
    {
        private readonly ToolBox box;
        private readonly TreeNode treeNode;
        private readonly TreeNodeCollection childNodes;

        /// <summary>The root of a ToolBox.</summary>
        internal ToolBoxNode(ToolBox box, TreeNodeCollection nodes)
        {
            this.box = box;
            childNodes = nodes;
            Text = "";
        }

        /// <summary>Creates the item and appends it to the children of parent.</summary>
        public ToolBoxNode(string text, ToolBoxNode parent)
        {
            Text = text;
            box = parent.box;
            treeNode = new TreeNode(text);
            treeNode.Tag = this;
            childNodes = treeNode.Nodes;
            parent.childNodes.Add(treeNode);
        }

        public string Text { get; private set; }

        internal bool IsLeaf
        {
            get { return childNodes.Count == 0; }
        }

        public void SetIcon(Icon icon)
        {
            if (treeNode != null && icon != null)
            {
                treeNode.ImageIndex = box.AddIcon(icon);
                treeNode.SelectedImageIndex = treeNode.ImageIndex;
            }
        }

        public void Expand()
        {
            if (treeNode != null)
            {
                treeNode.Expand();
            }
        }
    }
}
