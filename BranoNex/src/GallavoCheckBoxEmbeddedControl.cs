/*
 * Provides a check box that acts directly as a GallavoListView cell editor, with no host text box,
 * reading and writing the subitem text in one of three spellings chosen by modetf. Each Checked
 * change raises Accept, or Cancel when Shift, Control or Alt is held at that moment. Return, Tab
 * and navigation keys go out as GallavoKeyDown, a double-click as GallavoDoubleClick and a mouse
 * press as GallavoMouseDown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BranoNex
{
    public class GallavoCheckBoxEmbeddedControl : GallavoCheckBox, IGallavoCustomControl
    {

        /// <summary>
        /// Spellings: LeadingUppercaseTF uses "True"/"False", LowerCaseTF "true"/"false", TF01
        /// "1"/"0".
        /// </summary>
        public enum modeTF
        {
            LeadingUppercaseTF,
            LowerCaseTF,
            TF01
        }
        GallavoListView tronlistview;
        public modeTF modetf = modeTF.LeadingUppercaseTF;
        public GallavoCheckBoxEmbeddedControl()
        {
            CheckAlign = ContentAlignment.MiddleCenter;
            PreviewKeyDown += new PreviewKeyDownEventHandler(GallavoKeyPreview);

            MouseDown += new MouseEventHandler(ActionGallavoMouseDown);
            if (gallavoListView is not null)
                tronlistview = gallavoListView();
        }

        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            // Exact, case-sensitive match for the current mode; in TF01 mode the text "True"
            // leaves the box unchecked, and a mode outside the enum unchecks it.
            if (modetf == modeTF.LeadingUppercaseTF)
                Checked = (subItem.Text == "True") ? true : false;
            else if (modetf == modeTF.LowerCaseTF)
                Checked = (subItem.Text == "true") ? true : false;
            else if (modetf == modeTF.TF01)
                Checked = (subItem.Text == "1") ? true : false;
            else
                Checked = false;

        }

        /// <summary>
        /// Writes the current mode's spelling; a mode outside the enum writes an empty string.
        /// </summary>
        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            if (modetf == modeTF.LeadingUppercaseTF)
                subItem.Text = Checked ? "True" : "False";
            else if (modetf == modeTF.LowerCaseTF)
                subItem.Text = Checked ? "true" : "false";
            else if (modetf == modeTF.TF01)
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
        /// Always reads false and ignores writes, so this editor never reports a pending edit.
        /// </summary>
        public bool incompleteEdit { get => false; set { } }

        /// <summary>
        /// Replaces GallavoCheckBox's double-click handling without calling the base, so the only
        /// effect is GallavoDoubleClick.
        /// </summary>
        protected override void OnDoubleClick(object sender, MouseEventArgs e)
        {
            GallavoDoubleClick?.Invoke(this, e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            // Reads the live keyboard state at the moment of the change, so a Ctrl+click that
            // toggles the box raises Cancel instead of Accept.
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift ||
                (Control.ModifierKeys & Keys.Control) == Keys.Control ||
                (Control.ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                Cancel?.Invoke(this, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
            }
            else
            {
                Accept?.Invoke(this, EventArgs.Empty, "");
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if ((e.Modifiers & Keys.Control) == Keys.Control ||
                (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
            }
            else if ((((e.Modifiers & Keys.Shift) == Keys.Shift) && (e.KeyCode == Keys.F1)) || (((e.Modifiers & Keys.Shift) == Keys.Shift) && (e.KeyCode == Keys.F2)))
            {
                KeyEventArgs kEvent = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, kEvent);
                e.Handled = true;
                return;
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Return is forwarded as GallavoKeyDown and marked handled; it raises no Accept here, and
        /// all other keys, chords included, go to the base.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((e.Modifiers & Keys.Shift) == Keys.Shift ||
                (e.Modifiers & Keys.Control) == Keys.Control ||
                (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                base.OnKeyDown(e);
            }

            else if (e.KeyCode == Keys.Return)
            {
                GallavoKeyDown?.Invoke(this, e);
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);

        }

        /// <summary>
        /// Modifier chords are ignored; navigation keys and Tab go out as GallavoKeyDown, while
        /// Return arrives through OnKeyDown instead.
        /// </summary>
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
            if ((e.Modifiers & Keys.Shift) == Keys.Shift ||
                (e.Modifiers & Keys.Control) == Keys.Control ||
                (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                return;
            }

            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Prior || e.KeyCode == Keys.Next || e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                KeyEventArgs kEvent = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, kEvent);
            }
            else if (e.KeyCode == Keys.Tab)
            {
                KeyEventArgs kEvent = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, kEvent);
            }
        }

        private void ActionGallavoMouseDown(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }

    }
}
