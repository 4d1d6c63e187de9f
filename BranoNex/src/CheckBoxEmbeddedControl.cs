/*
 * Lets a check box act as the in-place editor of a list view cell whose text holds a boolean.
 * getTLVText and setTLVText convert between the subitem text and Checked, using the text pair
 * picked by modetf. A plain toggle is committed at once through Accept. A toggle made while Shift,
 * Control or Alt is held raises Cancel instead. Tab, Return, Shift+F1/F2 and the navigation keys
 * are passed to the owner through GallavoKeyDown, and mouse presses are passed through
 * GallavoMouseDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BranoNex
{
    public class CheckBoxEmbeddedControl : CheckBox, IGallavoCustomControl
    {
        private GallavoListView tronlistview;
        /// <summary>
        /// Must match the text already in the column, because reading compares exactly. For
        /// example, in LowerCaseTF mode the text "True" reads as unchecked.
        /// </summary>
        public modeTF modetf = modeTF.LeadingUppercaseTF;
        public CheckBoxEmbeddedControl()
        {
            CheckAlign = ContentAlignment.MiddleCenter;
            PreviewKeyDown += new PreviewKeyDownEventHandler(GallavoKeyPreview);
            MouseDown += new MouseEventHandler(ActionGallavoMouseDown);
            if (gallavoListView != null)
                tronlistview = gallavoListView();
        }

        /// <summary>
        /// Any text other than the checked string of the current mode, including empty text, leaves
        /// the box unchecked.
        /// </summary>
        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            if (modetf == modeTF.LeadingUppercaseTF)
                Checked = subItem.Text == "True" ? true : false;
            else
            if (modetf == modeTF.LowerCaseTF)
                Checked = subItem.Text == "true" ? true : false;
            else
            if (modetf == modeTF.TF01)
                Checked = subItem.Text == "1" ? true : false;
            else Checked = false;
        }
        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            // The last branch, which writes an empty string, is reached only by a modeTF value
            // outside the three named members.
            if (modetf == modeTF.LeadingUppercaseTF)
                subItem.Text = Checked ? "True" : "False";
            else
            if (modetf == modeTF.LowerCaseTF)
                subItem.Text = Checked ? "true" : "false";
            else
            if (modetf == modeTF.TF01)
                subItem.Text = Checked ? "1" : "0";
            else subItem.Text = "";
        }
        public event GallavoListView.JsonEventHandler Accept;
        public event GallavoListView.CancelEventHandler Cancel;
        public event KeyEventHandler GallavoKeyDown;
        public event MouseEventHandler GallavoDoubleClick;
        public event EventHandler GallavoSpace;
        public event EventHandler GallavoBefore;
        public event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;
        public event GallavoListView.GallavoListViewEventHandler gallavoListView;
        /// <summary>
        /// Always false, and the setter ignores what it is given: every toggle is accepted or
        /// reverted at once in OnCheckedChanged, so an edit is never left pending.
        /// </summary>
        public bool incompleteEdit
        {
            get => false;
            set { }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
                // The base method is not called, so the ordinary DoubleClick event is not raised.
                // The owner gets a synthetic argument carrying the current buttons, zero clicks
                // and a zero position.
                MouseEventArgs mouseE = new MouseEventArgs(MouseButtons, 0, 0, 0, 0);
                GallavoDoubleClick?.Invoke(this, mouseE);
        }
        protected override void OnCheckedChanged(EventArgs e)
        {
            // True when Shift, Control or Alt is held. In that case the owner is asked to revert,
            // and the base method is skipped, so CheckedChanged subscribers never see the change.
            if (!((ModifierKeys & Keys.Shift) != Keys.Shift && (ModifierKeys & Keys.Control) != Keys.Control) ||
                    (ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                Cancel?.Invoke(this, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);       // Revert
                return;
            }
            base.OnCheckedChanged(e);
            // Accept follows the base call, so CheckedChanged handlers run before the owner
            // commits the value.
            Accept?.Invoke(this, EventArgs.Empty, "");
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if ((e.Modifiers & Keys.Control) != Keys.Control && (e.Modifiers & Keys.Alt) != Keys.Alt)
            {
                // Only Shift+F1 and Shift+F2 with no Control or Alt are forwarded here. A copy of
                // the key data is sent, and the original is marked handled.
                if ((e.Modifiers & Keys.Shift) == Keys.Shift && (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2))
                {
                    KeyEventArgs f = new KeyEventArgs(e.KeyData);
                    GallavoKeyDown?.Invoke(this, f);
                    e.Handled = true;
                    return;
                }
            }
            base.OnKeyUp(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // With any modifier held, the key is left entirely to the check box.
            if (!((e.Modifiers & Keys.Shift) != Keys.Shift && (e.Modifiers & Keys.Control) != Keys.Control) ||
                    (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                base.OnKeyDown(e);
                return;
            }
            if (e.KeyCode == Keys.Return)
            {
                GallavoKeyDown?.Invoke(this, e);
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
            return;
        }
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
            // Tab is forwarded here, so Shift+Tab reaches the owner as well. Other keys are
            // forwarded only when no modifier is held.
            if ((e.Modifiers & Keys.Control) == Keys.Control || (e.Modifiers & Keys.Alt) == Keys.Alt)
            { return; }
            if (e.KeyCode == Keys.Tab)
            {
                KeyEventArgs f = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, f);
                return;
            }

            if (!((e.Modifiers & Keys.Shift) != Keys.Shift && (e.Modifiers & Keys.Control) != Keys.Control) || (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                return;
            }
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                    e.KeyCode == Keys.Prior || e.KeyCode == Keys.Next || e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                KeyEventArgs f = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, f);
                return;
            }
        }
        private void ActionGallavoMouseDown(object sender, MouseEventArgs e)
        {
            // Passes false as the extra flag. The numeric editor passes true when the press comes
            // from its spin buttons.
            GallavoMouseDown?.Invoke(this, e, false);
        }
        /// <summary>
        /// Both getTLVText and setTLVText use this mode, so a value written and read back stays the
        /// same. For example, in TF01 mode, checked writes "1", and reading "1" gives checked.
        /// </summary>
        public enum modeTF
        {
            LeadingUppercaseTF,             // "True"/"False"
            LowerCaseTF,                    // "true"/"false"
            TF01,                           // "1"/"0"
        }
    }
}
