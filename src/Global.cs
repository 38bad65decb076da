/*
 * Searches the node's subtree depth first and returns the first node whose trimmed text matches
 * ignoring case, or null if none does.
 */
using System.Windows.Forms;

namespace TallyConsoleApplication
{
	#region Global

	public abstract class Global
	{
		public static TreeNode TreeNodeFindText(TreeNode TopNode, string Text)
		{
			foreach (TreeNode node in TopNode.Nodes)
			{
				if (node.Text.Trim().ToUpper() == Text.Trim().ToUpper()) return node;
				TreeNode t = TreeNodeFindText(node, Text);
				if (t != null) return t;
			}
			return null;
		}
	}

	#endregion
}
