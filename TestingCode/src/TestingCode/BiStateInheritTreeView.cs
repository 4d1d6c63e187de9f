/*
 * Extends the tree view so that checking or unchecking a node applies the same state to all its
 * descendants, and the space key toggles the selected node. A counter guards the cascade so that
 * the check events it raises itself are ignored.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TestingCode
{
    public class BiStateInheritTreeView : TreeView
    {
        /// <summary>
        /// A nesting counter rather than a flag: while it is above zero, AfterCheck events come
        /// from UpdateChildState setting Checked on children and must not start another cascade.
        /// </summary>
        int IgnoreClickAction = 0;
        //Declare the BiStateStyle variable
        private BiStateStyles BiStateStyle = BiStateStyles.Standard;

        //Declare the properties
        [Category("Bi-State Inherited Tree View")]
        [DisplayName("Style")]
        [Description("Style of the Bi-State Inherited Tree View")]
        public BiStateStyles BiStateStyleProperty
        {
            get { return BiStateStyle; }
            set { BiStateStyle = value; }
        }

        //Enumeration of the styles
        public enum BiStateStyles
        {
            Standard,
            Installer
        }

        public BiStateInheritTreeView() { }


        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            IgnoreClickAction++;
            // Clears every check box in the tree once the control is created, with the guard
            // raised so no per-node cascade runs.
            UpdateChildState(Nodes, false);
            IgnoreClickAction--;
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);

            if (IgnoreClickAction > 0)
            {
                return;
            }
            IgnoreClickAction++;
            UpdateChildState(e.Node.Nodes, e.Node.Checked);
            IgnoreClickAction--;


        }
        protected void UpdateChildState(TreeNodeCollection Nodes, bool Checked)
        {
            foreach (TreeNode tn in Nodes)
            {
                tn.Checked = Checked;
                if (tn.Nodes.Count > 0)
                {
                    UpdateChildState(tn.Nodes, Checked);
                }
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            //if the key pressed is space 
            if (e.KeyCode == Keys.Space && SelectedNode != null)
            {
                //then toggle the node's checked property
                SelectedNode.Checked = !SelectedNode.Checked;
            }
        }


    }

}
