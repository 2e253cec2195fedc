/*
 * Immutable event data: the tree node whose check box changed and its new state, both set at
 * construction.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace Brarovo.Framework.UI.Common.Tree
{
	/// <summary>
	/// Состояние флажка узла изменилось.
	/// </summary>
	public class NodeCheckStateChangedEventArgs : EventArgs
	{
		public NodeCheckStateChangedEventArgs(TreeListNode node, CheckState state)
		{
			Node = node;
			State = state;
		}

		public TreeListNode Node { get; }

		public CheckState State { get; }
	}
}
