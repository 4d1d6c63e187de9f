namespace BranoNex
{
    using System.Windows.Forms;

    /// <summary>
    /// Plain text editor for a cell. Every change to the text raises Accept, so the table hears
    /// about each keystroke and not only the final value.
    /// </summary>
    public class TextBoxEmbeddedControl : TextBox, IGallavoCustomControl
    {
        private GallavoListView tronlistview = null;
        public bool incompleteEdit { get => false; set { } }

        public event GallavoListView.JsonEventHandler Accept;

        public event GallavoListView.CancelEventHandler Cancel;

        public event KeyEventHandler GallavoKeyDown;

        public event MouseEventHandler GallavoDoubleClick;

        public event System.EventHandler GallavoSpace;

        public event System.EventHandler GallavoBefore;

        public event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;

        public event GallavoListView.GallavoListViewEventHandler gallavoListView;

        /// <summary>
        /// Public default constructor no parameters
        /// </summary>
        public TextBoxEmbeddedControl()
        {
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;

            this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.GallavoKeyPreview);

            this.MouseDown += new MouseEventHandler(this.ActionGallavoMouseDown);

            // No handler can be attached inside the constructor, so this branch never runs.
            if (gallavoListView != null)
                tronlistview = gallavoListView();
        }

        /// <summary>
        /// extract the text from the supplied sub item into the control
        /// </summary>
        /// <param name="subItem"></param>
        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            this.Text = subItem.Text;
        }

        /// <summary>
        /// insert the data from the text box into the supplied sub item
        /// </summary>
        /// <param name="subItem"></param>
        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            subItem.Text = this.Text;
        }
        #region receive events from base class of Text Box

        /// <summary>
        /// on double click of textbox
        /// eg. embedded control
        /// mouse double click event on the embedded control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoubleClick(System.EventArgs e)
        {
            // This stands in for a mouse event with zero clicks and zero position; only the button
            // state is real, taken from Control.MouseButtons.
            System.Windows.Forms.MouseEventArgs nm = new MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 0, 0, 0, 0);
            GallavoDoubleClick?.Invoke(this, nm);
        }

        /// <summary>
        /// on text change in Text Box,
        /// eg. embedded control,
        /// on change in text box, accept the transaction being done
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            // The base is called first so that TextChanged listeners run before the table is told
            // to accept the edit. Setting Text in getTLVText also lands here, so loading a cell
            // raises Accept as well.
            Accept?.Invoke(this, System.EventArgs.Empty, "");
        }
        #endregion receive events from base class of Text Box

        #region trap events for keys and send to ListView

        /// <summary>
        /// OnKeyPress,
        /// only certain keys cleaned through (not all as the base Textbox does)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
            // Only Tab is forwarded from the preview. Movement keys and Return are handled in
            // OnKeyDown, so each key goes to the table once.
            if (((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
            {
                return;
            }
            else if (e.KeyCode == Keys.Tab)
            {
                KeyEventArgs nk = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, nk);
            }
        }

        /// <summary>
        /// OnKeyUp
        /// do not defer, move into class and query the KeyEventArgs directly
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // these are not available to OnKeyDown
            if (((e.Modifiers & Keys.Control) != Keys.Control) &&
                ((e.Modifiers & Keys.Alt) != Keys.Alt))
            {
                if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                {
                    // we looking for Shift F1 and Shift F2 only in this case
                    if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2)
                    {
                        KeyEventArgs nk = new KeyEventArgs(e.KeyData);
                        GallavoKeyDown?.Invoke(this, nk);
                        e.Handled = true;
                        return;
                    }
                }
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// OnKeyDown
        /// pressing return key, without Cntrl or Alt of Shift
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
            {
                base.OnKeyDown(e);
            }
            else
            {
                // but shift left or shift right is applied to textbox
                if (((e.Modifiers & Keys.Shift) == Keys.Shift) &&
                    (e.KeyCode == Keys.Left))
                {
                }
                else if (((e.Modifiers & Keys.Shift) == Keys.Shift) &&
                    (e.KeyCode == Keys.Right))
                {
                }
                else if (((e.Modifiers & Keys.Shift) == Keys.Shift) &&
                    (e.KeyCode == Keys.Up))
                {
                    // Shift+Up moves the caret one place right and Shift+Down one place left, and
                    // both clear the selection. Shift+Down stops at 0; with Shift+Up the text box
                    // itself limits the value to the text length.
                    SelectionStart++;
                    SelectionLength = 0;
                    e.Handled = true;
                    return;
                }
                else if (((e.Modifiers & Keys.Shift) == Keys.Shift) &&
                    (e.KeyCode == Keys.Down))
                {
                    SelectionStart = (SelectionStart > 0) ? SelectionStart - 1 : 0;
                    SelectionLength = 0;
                    e.Handled = true;
                    return;
                }
                else if (e.KeyCode == Keys.Up ||
                            e.KeyCode == Keys.Down ||
                            e.KeyCode == Keys.Left ||
                            e.KeyCode == Keys.Right ||
                            e.KeyCode == Keys.PageUp ||
                            e.KeyCode == Keys.PageDown ||
                            e.KeyCode == Keys.Home ||
                            e.KeyCode == Keys.End)
                {
                    // Plain movement keys go to the table and are not passed to the text box, so
                    // they move between cells and not inside the text.
                    GallavoKeyDown?.Invoke(this, e);
                    e.Handled = true;
                    return;
                }
                else if (e.KeyCode == Keys.Return)
                {
                    // Return is suppressed so the text box gets no key press for it, then handed
                    // to the table.
                    e.SuppressKeyPress = true;
                    GallavoKeyDown?.Invoke(this, e);
                    e.Handled = true;
                    return;
                }
                base.OnKeyDown(e);
            }
        }
        #endregion trap events for keys and send to ListView

        #region responses to mouse events
        private void ActionGallavoMouseDown(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }
        #endregion responses to mouse events
    }

    /// <summary>
    /// Four-state check box for a cell. It stores "True", "False", "NullTrue" and "NullFalse"; any
    /// other text loads as UnChecked.
    /// </summary>
    public class QuadStateCheckBoxEmbeddedControl : QuadStateCheckBox, IGallavoCustomControl
    {
        private GallavoListView tronlistview = null;
        /// <summary>
        /// Holds the colour to put back when focus is lost. checkbox_GotFocus must run before
        /// checkbox_LostFocus, or the default colour is put back.
        /// </summary>
        private System.Drawing.Color origcol;

        public QuadStateCheckBoxEmbeddedControl()
        {
            CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;

            this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.GallavoKeyPreview);

            this.MouseDown += new MouseEventHandler(this.ActionGallavoMouseDown);

            if (gallavoListView != null)
                tronlistview = gallavoListView();
        }

        private void checkbox_LostFocus(object sender, System.EventArgs e)
        {
            BackColor = origcol;
        }

        private void checkbox_GotFocus(object sender, System.EventArgs e)
        {
            origcol = BackColor;
            BackColor = System.Drawing.Color.Green;
        }

        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            // Text other than these four values, empty text included, loads as UnChecked, and
            // UnChecked is saved back as "False".
            if (subItem.Text == "True")
                QChecked = QuadStateCheckBox.CheckedState.Checked;
            else if (subItem.Text == "False")
                QChecked = QuadStateCheckBox.CheckedState.UnChecked;
            else if (subItem.Text == "NullTrue")
                QChecked = QuadStateCheckBox.CheckedState.MixedChecked;
            else if (subItem.Text == "NullFalse")
                QChecked = QuadStateCheckBox.CheckedState.MixedUnChecked;
            else
                QChecked = QuadStateCheckBox.CheckedState.UnChecked;
        }

        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            if (QChecked == QuadStateCheckBox.CheckedState.Checked)
                subItem.Text = "True";
            else if (QChecked == QuadStateCheckBox.CheckedState.UnChecked)
                subItem.Text = "False";
            else if (QChecked == QuadStateCheckBox.CheckedState.MixedChecked)
                subItem.Text = "NullTrue";
            else if (QChecked == QuadStateCheckBox.CheckedState.MixedUnChecked)
                subItem.Text = "NullFalse";
            else
                subItem.Text = "False";
        }

        public event GallavoListView.JsonEventHandler Accept;

        public event GallavoListView.CancelEventHandler Cancel;

        public event KeyEventHandler GallavoKeyDown;

        public event MouseEventHandler GallavoDoubleClick;

        public event System.EventHandler GallavoSpace;

        public event System.EventHandler GallavoBefore;

        public event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;

        public event GallavoListView.GallavoListViewEventHandler gallavoListView;

        public bool incompleteEdit { get => false; set { } }

        #region receive events from base class of Text Box
        /// <summary>
        /// on double click of textbox,
        /// eg. embedded control,
        /// mouse double click event on the embedded control,
        /// this will never be sent as setting up checkbox should not generate any key presses
        /// or mouse events
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoubleClick(System.EventArgs e)
        {
            System.Windows.Forms.MouseEventArgs nm = new MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 0, 0, 0, 0);
            GallavoDoubleClick?.Invoke(this, nm);
        }
        #endregion receive events from base class of Text Box

        #region trap events for keys and send to ListView

        /// <summary>
        /// OnKeyPress,
        /// only certain keys cleaned through (not all as the base Textbox does)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
            // what must not be allowed to exit the cell with no action
            if (((e.Modifiers & Keys.Shift) == Keys.Shift) ||
                ((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
            {
                // Keys held with a modifier are left to OnKeyDown and OnCheckedChanged; plain
                // movement keys and Tab go to the table.
                return;
            }
            else if (e.KeyCode == Keys.Up ||
                e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.PageUp ||
                e.KeyCode == Keys.PageDown ||
                e.KeyCode == Keys.Home ||
                e.KeyCode == Keys.End)
            {
                KeyEventArgs nk = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, nk);
            }
            else if (e.KeyCode == Keys.Tab)
            {
                KeyEventArgs nk = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, nk);
            }
        }

        /// <summary>
        /// OnKeyDown,
        /// pressing return key, without Cntrl or Alt of Shift,
        /// this doesn't cause save code from firing
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (((e.Modifiers & Keys.Shift) == Keys.Shift) ||
                ((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
            {
                base.OnKeyDown(e);
            }
            else if (e.KeyCode == Keys.Return)
            {
                // Plain Return goes to the table and is marked handled, so the base check box does
                // not see it.
                GallavoKeyDown?.Invoke(this, e);
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }

        /// <summary>
        /// cause dump code to fire
        /// receive only the modified key presses
        /// for checkbox, the unmodified key presses are sent by the prekeydown logic
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCheckedChanged(System.EventArgs e)
        {
            // Exactly one modifier held on its own (Alt, Shift or Control) raises Cancel, and the
            // base change event does not run. No modifier, or two or more together, lets the
            // change through and raises Accept.
            if (((ModifierKeys & Keys.Shift) != Keys.Shift) &&
                ((ModifierKeys & Keys.Control) != Keys.Control) &&
                ((ModifierKeys & Keys.Alt) == Keys.Alt) ||
                ((ModifierKeys & Keys.Shift) == Keys.Shift) &&
                ((ModifierKeys & Keys.Control) != Keys.Control) &&
                ((ModifierKeys & Keys.Alt) != Keys.Alt) ||
                ((ModifierKeys & Keys.Shift) != Keys.Shift) &&
                ((ModifierKeys & Keys.Control) == Keys.Control) &&
                ((ModifierKeys & Keys.Alt) != Keys.Alt))
            {
                // The check state has already changed by this point. Only the notification and
                // Accept are skipped.
                Cancel?.Invoke(this, System.EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
            }
            else
            {
                base.OnCheckedChanged(e);
                Accept?.Invoke(this, System.EventArgs.Empty, "");
            }

        }

        #endregion trap events for keys and send to ListView

        #region responses to mouse events

        private void ActionGallavoMouseDown(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }

        #endregion responses to mouse events
    }

    /// <summary>
    /// Three-state check box for a cell. It stores "True", "False" and "Null"; any other text,
    /// empty text included, loads as Indeterminate and is saved back as "Null".
    /// </summary>
    public class TriStateCheckBoxEmbeddedControl : TriStateCheckBox, IGallavoCustomControl
    {
        private GallavoListView tronlistview = null;

        public TriStateCheckBoxEmbeddedControl()
        {
            CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;

            this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.GallavoKeyPreview);

            this.MouseDown += new MouseEventHandler(this.ActionGallavoMouseDown);

            if (gallavoListView != null)
                tronlistview = gallavoListView();
        }

        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            if (subItem.Text == "True")
                CheckState = CheckState.Checked;
            else if (subItem.Text == "False")
                CheckState = CheckState.Unchecked;
            else if (subItem.Text == "Null")
                CheckState = CheckState.Indeterminate;
            else
                CheckState = CheckState.Indeterminate;
        }

        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            if (CheckState == CheckState.Checked)
                subItem.Text = "True";
            else if (CheckState == CheckState.Unchecked)
                subItem.Text = "False";
            else if (CheckState == CheckState.Indeterminate)
                subItem.Text = "Null";
            else
                subItem.Text = "Null";
        }

        public event GallavoListView.JsonEventHandler Accept;

        public event GallavoListView.CancelEventHandler Cancel;

        public event KeyEventHandler GallavoKeyDown;

        public event MouseEventHandler GallavoDoubleClick;

        public event System.EventHandler GallavoSpace;

        public event System.EventHandler GallavoBefore;

        public event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;

        public event GallavoListView.GallavoListViewEventHandler gallavoListView;

        public bool incompleteEdit { get => false; set { } }

        #region receive events from base class of Text Box

        /// <summary>
        /// on double click of textbox
        /// eg. embedded control
        /// mouse double click event on the embedded control
        /// this will never be sent as setting up checkbox should not generate any key presses
        /// or mouse events
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoubleClick(System.EventArgs e)
        {
            System.Windows.Forms.MouseEventArgs nm = new MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 0, 0, 0, 0);
            GallavoDoubleClick?.Invoke(this, nm);
        }
        #endregion receive events from base class of Text Box

        #region trap events for keys and send to ListView

        /// <summary>
        /// OnKeyPress,
        /// only certain keys cleaned through (not all as the base Textbox does)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
            // what must not be allowed to exit the cell with no action
            if (((e.Modifiers & Keys.Shift) == Keys.Shift) ||
                ((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
            {
                return;
            }
            else if (e.KeyCode == Keys.Up ||
                e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.PageUp ||
                e.KeyCode == Keys.PageDown ||
                e.KeyCode == Keys.Home ||
                e.KeyCode == Keys.End)
            {
                KeyEventArgs nk = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, nk);
            }
            else if (e.KeyCode == Keys.Tab)
            {
                KeyEventArgs nk = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, nk);
            }
        }

        /// <summary>
        /// OnKeyDown,
        /// pressing return key, without Cntrl or Alt of Shift,
        /// this doesn't cause save code from firing
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (((e.Modifiers & Keys.Shift) == Keys.Shift) ||
                ((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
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
        /// cause dump code to fire
        /// receive only the modified key presses
        /// for checkbox, the unmodified key presses are sent by the prekeydown logic
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCheckedChanged(System.EventArgs e)
        {
            // This is the same rule as the four-state box: exactly one modifier held on its own
            // cancels, and any other combination accepts.
            if (((ModifierKeys & Keys.Shift) != Keys.Shift) &&
                ((ModifierKeys & Keys.Control) != Keys.Control) &&
                ((ModifierKeys & Keys.Alt) == Keys.Alt) ||
                ((ModifierKeys & Keys.Shift) == Keys.Shift) &&
                ((ModifierKeys & Keys.Control) != Keys.Control) &&
                ((ModifierKeys & Keys.Alt) != Keys.Alt) ||
                ((ModifierKeys & Keys.Shift) != Keys.Shift) &&
                ((ModifierKeys & Keys.Control) == Keys.Control) &&
                ((ModifierKeys & Keys.Alt) != Keys.Alt))
            {
                Cancel?.Invoke(this, System.EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
            }
            else
            {
                base.OnCheckedChanged(e);
                Accept?.Invoke(this, System.EventArgs.Empty, "");
            }

        }
        #endregion trap events for keys and send to ListView

        #region responses to mouse events
        private void ActionGallavoMouseDown(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }
        #endregion responses to mouse events
    }
}
