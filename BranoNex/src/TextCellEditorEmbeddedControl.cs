/*
 * Shows a list view cell's text in a borderless read-only text box, and edits it in a FormTextEdit
 * dialog. The dialog opens on a single click or on Space. Mouse presses go to the click helper
 * object. That object reports single clicks, double-clicks and presses back through the handlers
 * wired in the constructor. A single click opens the dialog, and a double-click and a press are
 * forwarded to the owner. Keys are routed to the owner through GallavoKeyDown. Escape raises
 * Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BranoNex
{
    public class TextCellEditorEmbeddedControl : TextBox, IGallavoCustomControl
    {
        private GallavoListView tronlistview;
        /// <summary>
        /// The constructor subscribes to this object's DoubleClick, MouseClick and MouseDown
        /// events. OnMouseDown passes each unmodified press to its MousePress method.
        /// </summary>
        Click click = new Click();
        public TextCellEditorEmbeddedControl()
        {
            click.DoubleClick += new MouseEventHandler(ClickDoubleClick);
            click.MouseClick += new MouseEventHandler(ClickMouseClick);
            click.MouseDown += new MouseEventHandler(ActionGallavoMouseDown);
            // The text cannot be typed in place. It changes only through getTLVText or a confirmed
            // dialog.
            ReadOnly = true;
            BorderStyle = BorderStyle.None;
            PreviewKeyDown += new PreviewKeyDownEventHandler(GallavoKeyPreview);
            if (gallavoListView != null)
                tronlistview = gallavoListView();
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
        /// Always false: the dialog either commits or cancels before it closes, so no edit is left
        /// pending.
        /// </summary>
        public bool incompleteEdit
        {
            get => false;
            set { }
        }
        /// <summary>
        /// The text is copied as-is in both directions, with no conversion.
        /// </summary>
        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            Text = subItem.Text;
        }
        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            subItem.Text = Text;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if ((e.Modifiers & Keys.Control) != Keys.Control && (e.Modifiers & Keys.Alt) != Keys.Alt)
            {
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

            // Escape is consumed only when Cancel has subscribers. Otherwise it goes on to the
            // text box.
            if (e.KeyCode == Keys.Escape && Cancel != null)
            {
                Cancel(this, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Space)
            {
                ActivateForm();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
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
        #region Click

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // With any modifier held, the press is dropped. The base method is not called, so
            // neither the click helper nor the MouseDown event sees it.
            if (!((ModifierKeys & Keys.Shift) != Keys.Shift && (ModifierKeys & Keys.Control) != Keys.Control) || (ModifierKeys & Keys.Alt) == Keys.Alt)
                return;
            click.MousePress(this, e);
        }
        private void ActivateForm()
        {
            // GallavoBefore is raised before the dialog opens. Any result other than OK, including a
            // dialog closed without a choice, raises Cancel.
            GallavoBefore?.Invoke(this, EventArgs.Empty);
            FormTextEdit f = new FormTextEdit(Text);
            // If the new form is already disposed, no dialog is shown, nothing is raised after
            // GallavoBefore, and the selection is left unchanged.
            if (!f.IsDisposed)
            {
                f.StartPosition = FormStartPosition.CenterParent;
                f.ShowDialog(this);
                if (!f.IsDisposed &&  f.DialogResult == DialogResult.OK)
                {
                    // Text is replaced before Accept, so handlers that read the control, for
                    // example through setTLVText, get the edited text.
                    Text = f.EditText;
                    Accept?.Invoke(this, EventArgs.Empty, "");
                }
                else
                {
                    Cancel?.Invoke(this, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
                }
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here.
                f.Dispose();
            }
            else
                return;
            // Leaves the caret at the start with nothing selected.
            Select(0, 0);
        }

        private void ClickMouseClick(object sender, MouseEventArgs e)
        {
            ActivateForm();
        }

        private void ClickDoubleClick(object sender, MouseEventArgs e)
        {
            GallavoDoubleClick?.Invoke(this, e);
        }

        #endregion Click

        private void ActionGallavoMouseDown(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }
    }
}
