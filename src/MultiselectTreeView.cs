using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// A node of a MultiselectTreeView drawn as a header bar (DrawNodesForTrees) with its own
    /// expand/collapse glyph.
    /// </summary>
    public class HeaderNode
    {
        /// <summary>Indent per tree level, in pixels.</summary>
        public const int LevelIndent = 20;
        /// <summary>Size of the TreeGlyphOpened/TreeGlyphClosed images.</summary>
        public const int GlyphSize = 9;
        private const int GlyphLeft = 4;
        private const int GlyphTop = 5;

        public HeaderNode(TreeNode node)
        {
            Node = node;
        }

        public TreeNode Node { get; private set; }

        /// <summary>
        /// Where the glyph is drawn: X and Width in tree coordinates (indented by the node's
        /// level), Y relative to the top of the node's row.
        /// </summary>
        public Rectangle GlyphPosition
        {
            get { return new Rectangle(GlyphLeft + Node.Level * LevelIndent, GlyphTop, GlyphSize, GlyphSize); }
        }
    }

    /// <summary>
    /// The left-hand trees: several nodes can be selected (click, Ctrl+click toggles,
    /// Shift+click selects the visible nodes between) and dragged together (GetSelectedNodes is
    /// the drag payload). Header nodes expand and collapse on their glyph; hidden nodes (custom
    /// interface) cannot be selected or expanded. The tree's own single selection is not used,
    /// so the selected nodes are shown through their colours.
    /// </summary>
    public class MultiselectTreeView : TreeView
    {
        private readonly List<TreeNode> _selectedNodes = new List<TreeNode>();
        private readonly Dictionary<TreeNode, HeaderNode> _headerNodes = new Dictionary<TreeNode, HeaderNode>();
        private readonly HashSet<TreeNode> _hiddenNodes = new HashSet<TreeNode>();
        private TreeNode _anchorNode;
        private TreeNode _pressedNode;

        /// <summary>The selected nodes in the order they were selected (a new list).</summary>
        public List<TreeNode> GetSelectedNodes()
        {
            return _selectedNodes.FindAll(n => n.TreeView == this);
        }

        /// <summary>Adds the node to the selection.</summary>
        public void SelectNode(TreeNode node)
        {
            if (node == null || NodeIsHidden(node) || _selectedNodes.Contains(node))
                return;
            _selectedNodes.Add(node);
            _anchorNode = node;
            ShowSelected(node, true);
        }

        public void UnselectAll()
        {
            foreach (TreeNode node in _selectedNodes)
                ShowSelected(node, false);
            _selectedNodes.Clear();
            _anchorNode = null;
        }

        public bool NodeIsSelected(TreeNode node)
        {
            return _selectedNodes.Contains(node);
        }

        public void AddHeaderNode(TreeNode node)
        {
            if (node != null && !_headerNodes.ContainsKey(node))
                _headerNodes[node] = new HeaderNode(node);
        }

        public void RemoveHeaderNode(TreeNode node)
        {
            if (node != null)
                _headerNodes.Remove(node);
        }

        public bool IsHeaderNode(TreeNode node)
        {
            return node != null && _headerNodes.ContainsKey(node);
        }

        /// <summary>The header record of the node, or null when it is not a header node.</summary>
        public HeaderNode GetHeaderNode(TreeNode node)
        {
            HeaderNode header;
            if (node != null && _headerNodes.TryGetValue(node, out header))
                return header;
            return null;
        }

        /// <summary>True when the point (tree client coordinates) is on the header's glyph.</summary>
        public bool ClickedOnPlusMinus(HeaderNode headerNode, Point location)
        {
            if (headerNode == null || headerNode.Node.Nodes.Count == 0 || headerNode.Node.TreeView != this)
                return false;
            Rectangle glyph = headerNode.GlyphPosition;
            glyph.Y += headerNode.Node.Bounds.Y;
            glyph.Inflate(2, 2);
            return glyph.Contains(location);
        }

        /// <summary>Hides the node (custom interface): it is collapsed, unselected and drawn blank.</summary>
        public void HideNode(TreeNode node)
        {
            if (node == null) return;
            _hiddenNodes.Add(node);
            node.Collapse();
            if (_selectedNodes.Remove(node))
                ShowSelected(node, false);
        }

        public bool NodeIsHidden(TreeNode node)
        {
            return node != null && _hiddenNodes.Contains(node);
        }

        private void ShowSelected(TreeNode node, bool selected)
        {
            node.BackColor = selected ? SystemColors.Highlight : Color.Empty;
            node.ForeColor = selected ? SystemColors.HighlightText : Color.Empty;
            if (node.TreeView == this)
                Invalidate(new Rectangle(0, node.Bounds.Y, ClientSize.Width, node.Bounds.Height));
        }

        /// <summary>Selects the visible, not hidden nodes from the anchor to the node.</summary>
        private void SelectRange(TreeNode node)
        {
            TreeNode anchor = (_anchorNode != null && _anchorNode.TreeView == this) ? _anchorNode : node;
            bool forward = anchor.Bounds.Y <= node.Bounds.Y;
            UnselectAll();
            for (TreeNode n = anchor; n != null; n = forward ? n.NextVisibleNode : n.PrevVisibleNode)
            {
                SelectNode(n);
                if (n == node) break;
            }
            _anchorNode = anchor;
        }

        /// <summary>The tree's own selection is replaced by the multi-selection.</summary>
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
            base.OnBeforeSelect(e);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            if (NodeIsHidden(e.Node))
                e.Cancel = true;
            base.OnBeforeExpand(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _pressedNode = null;
            TreeNode node = GetNodeAt(e.Location);
            if (node != null && e.Button == MouseButtons.Left)
            {
                HeaderNode header = GetHeaderNode(node);
                if (header != null && ClickedOnPlusMinus(header, e.Location))
                {
                    // Where the glyph lies over the tree's own plus/minus, the tree toggles itself.
                    if (!NodeIsHidden(node) && HitTest(e.Location).Location != TreeViewHitTestLocations.PlusMinus)
                        node.Toggle();
                }
                else if (!NodeIsHidden(node))
                {
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (NodeIsSelected(node))
                        {
                            _selectedNodes.Remove(node);
                            ShowSelected(node, false);
                        }
                        else
                            SelectNode(node);
                    }
                    else if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                        SelectRange(node);
                    else if (NodeIsSelected(node))
                        _pressedNode = node;    // may be the start of a drag of the whole selection
                    else
                    {
                        UnselectAll();
                        SelectNode(node);
                    }
                }
            }
            else if (node != null && e.Button == MouseButtons.Right && !NodeIsHidden(node) && !NodeIsSelected(node))
            {
                UnselectAll();
                SelectNode(node);
            }
            base.OnMouseDown(e);
        }

        /// <summary>A click on a selected node without a drag leaves only that node selected.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_pressedNode != null && _pressedNode == GetNodeAt(e.Location))
            {
                UnselectAll();
                SelectNode(_pressedNode);
            }
            _pressedNode = null;
            base.OnMouseUp(e);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            _pressedNode = null;
            base.OnItemDrag(e);
        }

        // Mono keeps the row of each shown node (TreeNode.visible_order). Taking a node out of a
        // closed branch counts the rows again from that hidden node's old row, so the nodes below
        // are drawn rows away from where they are clicked. The rows are counted again from the
        // top before each paint, as EndUpdate does. Both are null outside Mono.
        private static readonly MethodInfo MonoRecalculateVisibleOrder = typeof(TreeView).GetMethod("RecalculateVisibleOrder", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly FieldInfo MonoRootNode = typeof(TreeView).GetField("root_node", BindingFlags.Instance | BindingFlags.NonPublic);

        protected override void WndProc(ref Message m)
        {
            const int WM_PAINT = 0x000F;
            if (m.Msg == WM_PAINT && MonoRecalculateVisibleOrder != null && MonoRootNode != null)
                MonoRecalculateVisibleOrder.Invoke(this, new object[] { MonoRootNode.GetValue(this) });
            base.WndProc(ref m);
        }

        /// <summary>Up and Down move the selection to the previous or next visible node.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && _anchorNode != null && _anchorNode.TreeView == this)
            {
                TreeNode next = (e.KeyCode == Keys.Up) ? _anchorNode.PrevVisibleNode : _anchorNode.NextVisibleNode;
                while (next != null && NodeIsHidden(next))
                    next = (e.KeyCode == Keys.Up) ? next.PrevVisibleNode : next.NextVisibleNode;
                if (next != null)
                {
                    UnselectAll();
                    SelectNode(next);
                    next.EnsureVisible();
                }
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }
    }
}
