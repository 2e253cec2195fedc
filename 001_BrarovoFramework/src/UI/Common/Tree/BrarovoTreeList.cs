/*
 * Turns a DevExpress TreeList into a tri-state checkbox tree, keeping each node's state in a
 * dictionary and showing it through the state-image slot. Space on the focused node, or a left
 * click on a state image, toggles that node. SetCheckState then stores the value, raises
 * NodeCheckStateChanged, pushes the value down through descendants and recomputes ancestors as
 * checked, unchecked or indeterminate. Nodes with no dictionary entry read as unchecked. The three
 * check images are built once in the constructor, and the image index picked while drawing depends
 * on their insertion order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Brarovo.Framework.Common;

namespace Brarovo.Framework.UI.Common.Tree
{
    /// <summary>
    /// Tree visualization element, with check box support.
    /// </summary>
	public class BrarovoTreeList : TreeList
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BrarovoTreeList()
        {
            // InitializeComponent creates imageList, so it has to run before AddCheckImages fills
            // it.
            InitializeComponent();
            AddCheckImages();
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Activate checkbox support for this tree.
        /// </summary>
        [DefaultValue(false),
        Category("Behavior"),
        Description("Enable checking.")]
        public virtual bool EnableChecking
        {
            get { return enableChecking; }
            set
            {
                enableChecking = value;
                // Detaching the image list hides the boxes, and GetStateImage also returns no
                // index while disabled; Invalidate repaints so the change shows at once.
                StateImageList = enableChecking ? imageList : null;
                Invalidate();
            }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Get current state of node.
        /// </summary>
        public virtual CheckState GetCheckState(TreeListNode node)
        {
            ThrowIfUnknownNode(node);
            // A missing entry means Unchecked, so nodes never need registering when they are
            // added.
            return checkedNodes.ContainsKey(node) ? checkedNodes[node] : CheckState.Unchecked;
        }

        /// <summary>
        /// Update state of node (and propogate change to nearest parents and childs)
        /// </summary>
        public virtual void SetCheckState(TreeListNode node, CheckState state)
        {
            ThrowIfUnknownNode(node);
            // Returning early when nothing changes means no event is raised and no repaint is
            // triggered.
            if (GetCheckState(node) == state) return;
            // BeginUpdate and EndUpdate batch the repaint for the whole cascade of child and
            // parent updates into one.
            BeginUpdate();
            checkedNodes[node] = state;
            OnNodeCheckStateChanged(new NodeCheckStateChangedEventArgs(node, state));
            SetCheckStateForChildNodes(node, state);
            SetCheckStateForParentNodes(node, state);
            EndUpdate();
        }

        /// <summary>
        /// Invert state of node
        /// </summary>
        /// <param name="node"></param>
        public virtual void ChangeCheckState(TreeListNode node)
        {
            ThrowIfUnknownNode(node);
            // Both Checked and Indeterminate become Unchecked, and only Unchecked becomes Checked;
            // for example, clicking an indeterminate parent clears it and all its children.
            SetCheckState(node, GetCheckState(node) != CheckState.Unchecked ? CheckState.Unchecked : CheckState.Checked);
        }

        #endregion Public methods

        #region Events

        /// <summary>
        /// This is the backing delegate; the custom add and remove below update it with
        /// compare-and-swap instead of the compiler's default accessors.
        /// </summary>
        private EventHandler<NodeCheckStateChangedEventArgs> NodeCheckStateChangedEvent;

        /// <summary>
        /// Fires when user changes state of node.
        /// </summary>
        public event EventHandler<NodeCheckStateChangedEventArgs> NodeCheckStateChanged
        {
            // Combines the handler into a snapshot and swaps it in only if the field still holds
            // that snapshot, retrying when another thread changed it in between.
            add
            {
                var current = NodeCheckStateChangedEvent;
                EventHandler<NodeCheckStateChangedEventArgs> original;
                do
                {
                    original = current;
                    var updated = (EventHandler<NodeCheckStateChangedEventArgs>)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref NodeCheckStateChangedEvent, updated, original);
                } while (current != original);
            }
            remove
            {
                var current = NodeCheckStateChangedEvent;
                EventHandler<NodeCheckStateChangedEventArgs> original;
                do
                {
                    original = current;
                    var updated = (EventHandler<NodeCheckStateChangedEventArgs>)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref NodeCheckStateChangedEvent, updated, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// <see cref="NodeCheckStateChanged"/>
        /// </summary>
        protected virtual void OnNodeCheckStateChanged(NodeCheckStateChangedEventArgs args)
        {
            // Copying to a local means a concurrent remove after the null check cannot make the
            // invoke fail.
            var handler = NodeCheckStateChangedEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        #endregion Events

        #region Private methods

        /// <summary>
        /// Create check box images.
        /// </summary>
        private void AddCheckImages()
        {
            // 16 by 16 matches the ImageSize given to imageList in InitializeComponent.
            Size size = new Size(16, 16);
            // The order of insertion sets the indexes 0, 1 and 2 that BrarovoTreeList_GetStateImage
            // uses for Checked, Unchecked and Indeterminate; reordering these lines changes what
            // is drawn.
            imageList.Images.Add("checked", DrawUtil.DrawCheckBox(size, true));
            imageList.Images.Add("unchecked",
                DrawUtil.DrawCheckBox(size, false));
            imageList.Images.Add("indeterminate",
                DrawUtil.DrawCheckBox(size, null));
        }

        /// <summary>
        /// Check, that node exists in current tree List.
        /// </summary>
        private void ThrowIfUnknownNode(TreeListNode node)
        {
            // Also rejects nodes that belong to a different TreeList, since their check state is
            // not kept in this dictionary.
            if (node == null || node.TreeList != this)
                throw new ArgumentException("Unknown node.");
        }

        /// <summary>
        /// Recursively set check state for all child nodes.
        /// </summary>
        protected virtual void SetCheckStateForChildNodes(TreeListNode node, CheckState state)
        {
            // A child already in the target state is skipped along with its subtree, so those
            // descendants are not visited.
            if (node.Nodes == null) return;
            foreach (TreeListNode childNode in node.Nodes)
            {
                //Do tail-recursion for child nodes - set new state and then set recursively for their childs.
                if (GetCheckState(childNode) == state) continue;
                checkedNodes[childNode] = state;
                OnNodeCheckStateChanged(new NodeCheckStateChangedEventArgs(childNode, state));
                SetCheckStateForChildNodes(childNode, state);
            }
        }

        /// <summary>
        /// Recursively set check state for all parent nodes.
        /// </summary>
        protected virtual void SetCheckStateForParentNodes(TreeListNode node, CheckState state)
        {
            if (node.ParentNode == null) return;
            // The parent is compared against the requested state, not its own state; with children
            // A and B, checking A while B is unchecked makes B differ, so the parent becomes
            // Indeterminate.
            var containsDiffNodes =
                node.ParentNode.Nodes.Cast<TreeListNode>().Any(child => state != GetCheckState(child));
            var newState = containsDiffNodes ? CheckState.Indeterminate : state;
            if (GetCheckState(node.ParentNode) != newState)
            {
                checkedNodes[node.ParentNode] = newState;
                OnNodeCheckStateChanged(new NodeCheckStateChangedEventArgs(node.ParentNode, newState));
                // The original state, not newState, is passed upward, so a grandparent whose child
                // just turned Indeterminate sees a difference and also becomes Indeterminate;
                // recursion stops at the first ancestor whose state does not change.
                SetCheckStateForParentNodes(node.ParentNode, state);
            }
        }

        private void BrarovoTreeList_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            if (!enableChecking)
            {
                // An index of -1 leaves the state-image slot empty for this node.
                e.NodeImageIndex = -1;
                return;
            }
            switch (GetCheckState(e.Node))
            {
                case CheckState.Checked:
                    // Indexes 0, 1 and 2 follow the insertion order in AddCheckImages.
                    e.NodeImageIndex = 0;
                    break;
                case CheckState.Unchecked:
                    e.NodeImageIndex = 1;
                    break;
                case CheckState.Indeterminate:
                    e.NodeImageIndex = 2;
                    break;
				// Only reachable if a CheckState value outside the three named ones is stored.
				default: throw new BrarovoException();
            }
        }

        #endregion Private methods

        #region Event handlers

        /// <summary>
        /// Change check state by clicking space button.
        /// </summary>
        private void BrarovoTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes modifiers, so Shift+Space or Ctrl+Space do not toggle.
            if (e.KeyData != Keys.Space || FocusedNode == null) return;
            ChangeCheckState(FocusedNode);
        }

        /// <summary>
        /// Change check state by clicking left mouse buttons over checkbox image.
        /// </summary>
        private void BrarovoTreeList_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            var hitInfo = CalcHitInfo(new Point(e.X, e.Y));
            // Only clicks on the checkbox image toggle; clicks on the node text just select it as
            // usual.
            if (hitInfo.HitInfoType != HitInfoType.StateImage) return;
            ChangeCheckState(hitInfo.Node);
        }

        #endregion Event handlers

        #region Instance fields
        /// <summary>
        /// Maps each node to its stored state, and holds only nodes that have been set explicitly
        /// or reached by propagation.
        /// </summary>
        private readonly Dictionary<TreeListNode, CheckState> checkedNodes = new Dictionary<TreeListNode, CheckState>();
        private ImageList imageList;
        private bool enableChecking;

        #endregion Instance fields

        #region Other fields

        private IContainer components;

        #endregion Other fields

        #region IDisposable member

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns imageList, so disposing it also releases the check images.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion IDisposable member

        #region Component Designer generated code

        /// <summary>
        /// Besides configuring imageList, this wires up the mouse, key and state-image handlers
        /// that drive all checking behaviour.
        /// </summary>
        private void InitializeComponent()
        {
        	this.components = new System.ComponentModel.Container();
        	this.imageList = new System.Windows.Forms.ImageList(this.components);
        	((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
        	this.SuspendLayout();
        	// 
        	// imageList
        	// 
        	this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
        	this.imageList.ImageSize = new System.Drawing.Size(16, 16);
        	this.imageList.TransparentColor = System.Drawing.Color.Transparent;
        	// 
        	// BrarovoTreeList
        	// 
        	this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BrarovoTreeList_MouseDown);
        	this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BrarovoTreeList_KeyDown);
        	this.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.BrarovoTreeList_GetStateImage);
        	((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        	this.ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }
}
