/*
 * Replaces the native TreeView checkboxes with four drawn state images and keeps each node's
 * StateImageIndex alongside its Checked flag. A click on the state image or Space on the selected
 * node flips Checked. The resulting AfterCheck picks the node's image and pushes the new state to
 * every descendant. The IgnoreClickAction counter is shared by all programmatic walks, so the
 * AfterCheck events they raise do not cascade again. Changing the style can remap the existing
 * images, and getNodeTextList turns the final states into a list of key strings.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace SyveTro
{
    public class QuadStateInheritTreeView : TreeView
    {
        public enum CheckedState
        {
            /// <summary>
            /// Values 0 to 3 are the image indices added by the constructor in loop order; -1
            /// leaves a node with no state image.
            /// </summary>
            UnInitialised = -1, UnChecked, Checked, MixedUnChecked, MixedChecked
        }
        public enum QuadStateStyles
        {
            QuadstateInherited = 0, BistateInherited, BistateNative
        }
        /// <summary>
        /// A counter rather than a flag, so nested guarded sections each undo only their own
        /// increment.
        /// </summary>
        private int IgnoreClickAction = 0;
        private QuadStateStyles QuadStateStyle = QuadStateStyles.QuadstateInherited;

        [System.ComponentModel.Category("Quad/Bi-State Inherited Tree View")]
        [System.ComponentModel.DisplayName("Style")]
        [System.ComponentModel.Description("Style of the Quad/Bi-State Inherited Tree View")]
        public QuadStateStyles QuadStateStyleProperty
        {
            get
            {
                return this.QuadStateStyle;
            }
            set
            {
                // The old value is kept so the pair (old, new) can choose a remapping; setting the
                // same style again matches no branch and changes nothing.
                QuadStateStyles oldvalue = this.QuadStateStyle;
                this.QuadStateStyle = value;
                // With the flag off, existing image indices are left as they are when the style
                // changes.
                if (useBuiltInTransferMethod)
                {
                    if (oldvalue == QuadStateStyles.QuadstateInherited && QuadStateStyle == QuadStateStyles.BistateNative)
                        useBuiltInTransferMethodQtoBn();
                    else if (oldvalue == QuadStateStyles.BistateNative && QuadStateStyle == QuadStateStyles.QuadstateInherited)
                        useBuiltInTransferMethodBntoQ();
                    else if (oldvalue == QuadStateStyles.QuadstateInherited && QuadStateStyle == QuadStateStyles.BistateInherited)
                        useBuiltInTransferMethodQtoBi();
                    else if (oldvalue == QuadStateStyles.BistateInherited && QuadStateStyle == QuadStateStyles.QuadstateInherited)
                        useBuiltInTransferMethodBitoQ();
                    else if (oldvalue == QuadStateStyles.BistateNative && QuadStateStyle == QuadStateStyles.BistateInherited)
                        useBuiltInTransferMethodBntoBi();
                    else if (oldvalue == QuadStateStyles.BistateInherited && QuadStateStyle == QuadStateStyles.BistateNative)
                        useBuiltInTransferMethodBitoBn();
                }
            }
        }

        bool usebuiltintransfermethod = false;
        public bool useBuiltInTransferMethod
        {
            get
            {
                return usebuiltintransfermethod;
            }
            set
            {
                usebuiltintransfermethod = value;
            }
        }


        public QuadStateInheritTreeView()
        {
            this.StateImageList = new ImageList();
            for (int i = 0; i < 4; i++)
            {
                Bitmap bitmap = new Bitmap(16, 16);
                using Graphics graphic = Graphics.FromImage(bitmap);
                switch (i)
                {
                    case 0:
                        CheckBoxRenderer.DrawCheckBox(graphic, new Point(0, 1), System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                        break;
                    case 1:
                        CheckBoxRenderer.DrawCheckBox(graphic, new Point(0, 1), System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
                        break;
                    case 2:
                        // Index 2 (MixedUnChecked) is a hand-drawn red outline with a filled 8x8
                        // square, not a themed checkbox glyph.
                        graphic.DrawRectangle(Pens.Red, 0, 1, 13, 13);
                        graphic.FillRectangle(Brushes.Red, 3, 4, 8, 8);
                        break;
                    case 3:
                        CheckBoxRenderer.DrawCheckBox(graphic, new Point(0, 1), System.Windows.Forms.VisualStyles.CheckBoxState.MixedHot);
                        break;
                }
                this.StateImageList.Images.Add(bitmap);
            }
        }

        public void setNodeState(TreeNode node, CheckedState checkedState)
        {
            // No range check: any CheckedState is written as is, including UnInitialised (-1),
            // which hides the image.
            node.StateImageIndex = (int)checkedState;
        }
        public CheckedState getNodeState(TreeNode node)
        {
            return (CheckedState)node.StateImageIndex;
        }

        /// <summary>
        /// Only acts in BistateNative style; in the other styles the call does nothing.
        /// </summary>
        public void setBiStateNativeNodeAndChildren(bool checkedstate)
        {
            if (QuadStateStyle == QuadStateStyles.BistateNative)
                UpdateChildState(Nodes, checkedstate ? (int) CheckedState.Checked : (int) CheckedState.UnChecked, checkedstate);
        }
        /// <summary>
        /// Returns a key per node. In quad style Checked "Save" gives "Save", UnChecked gives
        /// "#Save", and mixed or uninitialised states give "". In BistateNative only Checked nodes
        /// give their text, and BistateInherited always gives "".
        /// </summary>
        public string getProcessedKeyNodeText(TreeNode node)
        {
            if (QuadStateStyleProperty == QuadStateStyles.QuadstateInherited)
            {
                CheckedState c = (CheckedState)node.StateImageIndex;
                if (c == CheckedState.Checked)
                    return node.Text;
                else if (c == CheckedState.UnChecked)
                    return "#" + node.Text;
                else
                    return "";
            }
            else
            {
                if (QuadStateStyleProperty == QuadStateStyles.BistateNative)
                {
                    CheckedState c = (CheckedState)node.StateImageIndex;
                    if (c == CheckedState.Checked)
                        return node.Text;
                }
            }
            return "";
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Images
            CheckBoxes = false;

            // Leave the children as checked=false not null on startup
            IgnoreClickAction++;
            UpdateChildState(Nodes, (int)CheckedState.UnChecked, false);
            IgnoreClickAction--;

            // Hack to inform the root its first child is checked after the control has loaded
            if (QuadStateStyle == QuadStateStyles.QuadstateInherited)
                if (Nodes.Count > 0)
                {
                    // Each assignment raises AfterCheck with the counter at zero. Checking sets
                    // the root to Checked (1) and its descendants to MixedChecked (3). Unchecking
                    // then leaves the root at UnChecked (0) and its descendants at MixedUnChecked
                    // (2).
                    Nodes[0].Checked = true;
                    Nodes[0].Checked = false;
                }
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);

            TreeNode node = e.Node;
            // Native style mirrors Checked into the image with no cascade and ignores the guard
            // counter.
            if (QuadStateStyle == QuadStateStyles.BistateNative)
                node.StateImageIndex = node.Checked ? (int) CheckedState.Checked : (int) CheckedState.UnChecked;
            else
            {
                // Ignoreclickaction variable used to prevent multiple clicks being handled, prevents cyclic references when hardcoding checked state to child and parent
                if (IgnoreClickAction > 0)
                    return;

                IgnoreClickAction++;

                // A node that matches its parent shows an inherited state: a checked child under a
                // checked parent gets MixedChecked. Roots always get an explicit state.
                if ((node.Parent != null && node.Parent.Checked == node.Checked) && QuadStateStyleProperty == QuadStateStyles.QuadstateInherited)
                {
                    // The test uses the parent's Checked flag, not its image, so any parent state
                    // with the same flag counts as a match.
                    node.StateImageIndex = node.Checked ? (int) CheckedState.MixedChecked : (int) CheckedState.MixedUnChecked;
                }
                else
                    node.StateImageIndex = node.Checked ? (int) CheckedState.Checked : (int) CheckedState.UnChecked;

                // Descendants get the Mixed form of the new state in quad style and the plain form
                // in BistateInherited. For example, checking a root in quad style shows it as
                // Checked (1) and every descendant as MixedChecked (3).
                int showmixed = QuadStateStyleProperty == QuadStateStyles.QuadstateInherited ? (node.Checked ? (int) CheckedState.MixedChecked : (int) CheckedState.MixedUnChecked) : (node.Checked ? (int) CheckedState.Checked : (int) CheckedState.UnChecked);
                UpdateChildState(e.Node.Nodes, showmixed, e.Node.Checked);
                IgnoreClickAction--;
            }
        }

        //walks all the children of the node
        public void UpdateChildState(TreeNodeCollection Nodes, int StateImageIndex, bool Checked)
        {
            foreach (TreeNode node in Nodes)
            {
                node.Checked = Checked;
                node.StateImageIndex = StateImageIndex;
                if (node.Nodes.Count > 0)
                {
                    UpdateChildState(node.Nodes, StateImageIndex, Checked);
                }
            }
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            TreeViewHitTestInfo hit = HitTest(e.X, e.Y);
            // Only hits on the state image toggle the node; clicks elsewhere just select. The
            // toggle raises AfterCheck, which does the rest.
            if (hit == null || hit.Location != TreeViewHitTestLocations.StateImage) //if you click icon
                return;

            TreeNode node = e.Node;
            node.Checked = !node.Checked;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space && SelectedNode != null)
            {
                // Same path as a mouse toggle: flipping Checked raises AfterCheck.
                SelectedNode.Checked = !SelectedNode.Checked;
            }
        }

        #region useBuiltIn... methods
        private void useBuiltInTransferMethodQtoBn()
        {
            // Both bistate styles use only indices 0 and 1, so the quad-to-BistateInherited
            // mapping is reused.
            useBuiltInTransferMethodQtoBi();
        }
        private void useBuiltInTransferMethodBntoQ()
        {
            useBuiltInTransferMethodBitoQ();
        }
        private void useBuiltInTransferMethodQtoBi()
        {
            // Ignoreclickaction variable used to prevent multiple clicks being handled, prevents cyclic references when hardcoding checked state to child and parent
            IgnoreClickAction++;
            useBuiltInTransferMethodQtoBi_helper(Nodes);
            IgnoreClickAction--;
        }
        private void useBuiltInTransferMethodQtoBi_helper(TreeNodeCollection Nodes)
        {
            foreach (TreeNode node in Nodes)
            {
                // Mixed images collapse to their plain form, and Checked is set to match. For
                // example, MixedChecked (3) becomes Checked = true with index 1; plain indices are
                // untouched.
                if (node.StateImageIndex == (int) CheckedState.MixedUnChecked)
                {
                    node.Checked = false;
                    node.StateImageIndex = (int)CheckedState.UnChecked;
                }
                else if (node.StateImageIndex == (int)CheckedState.MixedChecked)
                {
                    node.Checked = true;
                    node.StateImageIndex = (int)CheckedState.Checked;
                }
                if (node.Nodes.Count > 0)
                {
                    useBuiltInTransferMethodQtoBi_helper(node.Nodes);
                }
            }
        }
        private void useBuiltInTransferMethodBitoQ()
        {
            // Ignoreclickaction variable used to prevent multiple clicks being handled, prevents cyclic references when hardcoding checked state to child and parent
            IgnoreClickAction++;
            useBuiltInTransferMethodBitoQ_helper(Nodes);
            IgnoreClickAction--;
        }
        private void useBuiltInTransferMethodBitoQ_helper(TreeNodeCollection Nodes)
        {
            foreach (TreeNode node in Nodes)
            {
                if (node.Parent != null)
                {
                    // Parents are rewritten before their children, so this compares with the
                    // parent's already converted index. A checked child under a root showing
                    // Checked (1) becomes MixedChecked (3).
                    if (node.StateImageIndex == node.Parent.StateImageIndex)
                    {
                        node.StateImageIndex = node.Checked ? (int) CheckedState.MixedChecked : (int) CheckedState.MixedUnChecked;
                    }
                    else
                    {
                        // Handles deeper levels. After conversion the parent may show MixedChecked
                        // (3) while the child still shows Checked (1), so an equal match no longer
                        // exists but the child still inherits.
                        if (node.StateImageIndex == (int)CheckedState.Checked && node.Parent.StateImageIndex == (int) CheckedState.MixedChecked)
                        {
                            node.StateImageIndex = (int)CheckedState.MixedChecked;
                        }
                        else if (node.StateImageIndex == (int)CheckedState.UnChecked && node.Parent.StateImageIndex == (int)CheckedState.MixedUnChecked)
                        {
                            node.StateImageIndex = (int)CheckedState.MixedUnChecked;
                        }
                        else
                            node.StateImageIndex = node.Checked ? (int)CheckedState.Checked : (int)CheckedState.UnChecked;
                    }
                }
                else
                    node.StateImageIndex = node.Checked ? (int)CheckedState.Checked : (int)CheckedState.UnChecked;
                if (node.Nodes.Count > 0)
                {
                    useBuiltInTransferMethodBitoQ_helper(node.Nodes);
                }
            }
        }
        private void useBuiltInTransferMethodBntoBi()
        {
        }
        private void useBuiltInTransferMethodBitoBn()
        {
        }
        #endregion

        #region getter functions
        /// <summary>
        /// Strings come out in depth-first pre-order, parents before their children.
        /// </summary>
        public List<string> getNodeTextList()
        {
            List<string> ret = new List<string>();
            getNodeTextList_helper(Nodes, ret);
            return ret;
        }
        private void getNodeTextList_helper(TreeNodeCollection Nodes, List<string> list)
        {
            foreach (TreeNode node in Nodes)
            {
                string s = getProcessedKeyNodeText(node);
                // Empty keys are skipped, so mixed nodes in quad style, and every node in
                // BistateInherited, add nothing to the list.
                if (s != "")
                    list.Add(s);
                if (node.Nodes.Count > 0)
                {
                    getNodeTextList_helper(node.Nodes, list);
                }
            }
        }
        #endregion
    }
}
