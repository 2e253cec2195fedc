// Stand-in for DevExpress (not available here): the tree list of 001/UI over the WinForms TreeView. Each
// node's state image is asked for through GetStateImage, and a click left of a node's image is a click on
// its state image.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public class GetStateImageEventArgs : EventArgs
    {
        public GetStateImageEventArgs(TreeListNode node, int nodeImageIndex)
        {
            Node = node;
            NodeImageIndex = nodeImageIndex;
        }

        public TreeListNode Node { get; }
        public int NodeImageIndex { get; set; }
    }

    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);

    /// <summary>
    /// DevExpress's HitInfoType has many more members, such as the expand button, the node image,
    /// column headers and the row indicator, but this stub has only these three, so CalcHitInfo
    /// reports every point on a node outside the state-image strip as Cell.
    /// </summary>
    public enum HitInfoType
    {
        None,
        StateImage,
        Cell
    }

    public class TreeListHitInfo
    {
        public TreeListHitInfo(HitInfoType hitInfoType, TreeListNode node)
        {
            HitInfoType = hitInfoType;
            Node = node;
        }

        public HitInfoType HitInfoType { get; }
        public TreeListNode Node { get; }
    }

    public class TreeList : TreeView, ISupportInitialize, IPrintable
    {
        private int updates;

        public event GetStateImageEventHandler GetStateImage;

        public TreeListNode FocusedNode
        {
            get => (TreeListNode)SelectedNode;
            set => SelectedNode = value;
        }

        public new void BeginUpdate()
        {
            updates++;
            base.BeginUpdate();
        }

        public new void EndUpdate()
        {
            base.EndUpdate();
            if (--updates == 0)
            {
                UpdateStateImages(Nodes);
            }
        }

        public TreeListHitInfo CalcHitInfo(Point point)
        {
            var node = GetNodeAt(point) as TreeListNode;
            if (node == null)
            {
                return new TreeListHitInfo(HitInfoType.None, null);
            }
            int stateRight = node.Bounds.Left - (ImageList?.ImageSize.Width ?? 0);
            bool onState = StateImageList != null && point.X < stateRight && point.X >= stateRight - StateImageList.ImageSize.Width - 3;
            return new TreeListHitInfo(onState ? HitInfoType.StateImage : HitInfoType.Cell, node);
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            if (updates == 0)
            {
                UpdateStateImages(Nodes);
            }
        }

        private void UpdateStateImages(TreeNodeCollection nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                var args = new GetStateImageEventArgs(node, node.StateImageIndex);
                GetStateImage?.Invoke(this, args);
                if (node.StateImageIndex != args.NodeImageIndex)
                {
                    node.StateImageIndex = args.NodeImageIndex;
                }
                UpdateStateImages(node.Nodes);
            }
        }

        /// <summary>The nodes' texts, a row each, indented by level.</summary>
        IEnumerable<object[]> IPrintable.Rows(out string[] header)
        {
            header = new[] { Text };
            var rows = new List<object[]>();
            void Add(TreeNodeCollection nodes)
            {
                foreach (TreeNode node in nodes)
                {
                    rows.Add(new object[] { new string(' ', 2 * node.Level) + node.Text });
                    Add(node.Nodes);
                }
            }
            Add(Nodes);
            return rows;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode : TreeNode
    {
        public TreeListNode(string text) : base(text)
        {
        }

        public TreeList TreeList => (TreeList)TreeView;

        public TreeListNode ParentNode => (TreeListNode)Parent;
    }
}
