using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Class extensions for the QuadState tree
    /// </summary>
    public static class TncExtensions
    {
        /// <summary>
        /// Adds a new children to the node under the QuadState.
        /// </summary>
        /// <param name="nodes">The nodes we want to add after</param>
        /// <param name="nodetext">The node key name helper</param>
        /// <param name="path">The path which for gallavo, is a combination of menu and form name concatendated with child path</param>
        /// <param name="myTreeView">owner: quad state tree</param>
        public static void QAdd(this TreeNodeCollection nodes, string nodetext, string path, QuadStateInheritTreeView myTreeView)
        {
            TreeNode tn = new TreeNode();
            // Name keeps the key, while Text holds the path, which is what getProcessedKeyNodeText
            // returns.
            tn.Name = nodetext;
            tn.Text = path;
            nodes.Add(tn);
            // Set after adding, so a new node starts explicitly unchecked rather than with no
            // state image.
            myTreeView.setNodeState(tn, QuadStateInheritTreeView.CheckedState.UnChecked);
        }

    }
}
