namespace BranoNex
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Specialisation of the TextBox to be a click control for a GallavoListView
    /// entails adding the popped up edit control
    /// </summary>
    public class ComboBoxClickEmbeddedControl : TextBox, IGallavoCustomControl, IGallavoClickControl
    {
        /// <summary>
        /// property supplied by interface
        /// however this control does not do incomplete edits
        /// </summary>
        public bool incompleteEdit { get => false; set { } }

        public event GallavoListView.JsonEventHandler Accept;

        public event GallavoListView.CancelEventHandler Cancel;

        public event KeyEventHandler GallavoKeyDown;

        public event MouseEventHandler GallavoDoubleClick;

        public event EventHandler GallavoSpace;

        public event EventHandler GallavoBefore;

        public event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;

        public event GallavoListView.GallavoListViewEventHandler gallavoListView;

        private readonly Control cc;
        private GallavoListView tronlistview = null;
        private bool getdoneonce = false;


        /// <summary>
        /// Public default constructor no parameters
        /// </summary>
        public ComboBoxClickEmbeddedControl()
        {
            // Read only, because the cell shows the value as text and the edit is made in the
            // drop-down held in cc.
            this.ReadOnly = true;

            this.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // The drop-down is built once and kept for the life of this control; clickcontrol
            // always hands back this same instance.
            cc = new DescendantComboBox();

            this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.GallavoKeyPreview);

            this.MouseDown += new MouseEventHandler(this.ActionGallavoMouseDown);
            //connect popup control's events
            cc.KeyDown += CcKeyDown;

            // In a constructor no handler can be attached yet, so gallavoListView is always null here
            // and tronlistview stays null.
            if (gallavoListView != null)
                tronlistview = gallavoListView();

            SetStyle(ControlStyles.StandardClick, true);
        }

        /// <summary>
        /// the control embedded in the ListView item when it popups up for editing
        /// </summary>
        public Control clickcontrol
        {
            get { return cc; }
        }

        /// <summary>
        /// extract state from the sub item and place it in this instance of the control
        /// </summary>
        /// <param name="subItem"></param>
        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            // The handlers are copied from Accept and GallavoMouseDown as they stand on the first
            // call, and getdoneonce stops them being copied again; a handler attached to this
            // control after that first call never reaches the drop-down.
            if (!getdoneonce && cc is DescendantComboBox cc1)
            {
                cc1.Accept += Accept;
                cc1.GallavoMouseDown += GallavoMouseDown;
                getdoneonce = true;
            }

            Text = subItem.Text;

            // The cast holds because cc is only ever set to a DescendantComboBox in the
            // constructor.
            ComboBox ccc = (ComboBox)this.cc;

            // The box text and the drop-down text are both set from the sub item, so each one
            // starts on the cell value.
            ccc.Text = subItem.Text;
        }

        /// <summary>
        /// extract state from this instance of the control and place it in the sub item
        /// </summary>
        /// <param name="subItem"></param>
        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            ComboBox ccc = (ComboBox)cc;

            // The drop-down text is the value kept; it is copied into this box and into the sub
            // item in the same statement.
            subItem.Text = Text = ccc.Text;
        }

        private void CcKeyDown(object sender, KeyEventArgs e)
        {
            // A modifier key pressed alone does nothing, and any key held with Shift, Control or
            // Alt is ignored below, so only plain Return and Escape reach the table.
            if (e.KeyCode == Keys.Alt)
                return;

            if (e.KeyCode == Keys.ControlKey)
                return;

            if (e.KeyCode == Keys.ShiftKey)
                return;

            if (((e.Modifiers & Keys.Shift) == Keys.Shift) ||
                ((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
                return;

            if (e.KeyCode == Keys.Return)
            {
                string json = "";
                if (cc is ComboBox ccc)
                {
                    // The chosen row goes out as JSON, for example "{ \"ComboIndex\": 2 }". With
                    // nothing chosen SelectedIndex is -1, which gives "{ \"ComboIndex\": -1 }".
                    json = "{ \"ComboIndex\": " + ccc.SelectedIndex.ToString() + " }";
                }
                // The key press is suppressed before Accept is raised, so Return is not also
                // handled by the drop-down.
                e.SuppressKeyPress = true;
                Accept?.Invoke(cc, EventArgs.Empty, json );
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Cancel?.Invoke(cc, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
                e.Handled = true;
            }
        }

        #region trap events for keys and send to ListView

        /// <summary>
        /// OnKeyPress,
        /// only certain keys cleaned through (not all as the base Textbox does)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
            // Any key held with a modifier is not passed on here; Shift+F1 and Shift+F2 go through
            // OnKeyUp instead.
            if (((e.Modifiers & Keys.Shift) == Keys.Shift) ||
                ((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
                return;

            // Tab and the movement keys are passed to the table as a new KeyEventArgs built from
            // the same key data; Space is sent as its own signal.
            if (e.KeyCode == Keys.Tab)
            {
                KeyEventArgs nk = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, nk);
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
            else if (e.KeyCode == Keys.Space)
            {
                GallavoSpace?.Invoke(this, EventArgs.Empty);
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
                // Shift+F1 and Shift+F2 are sent on key up and marked handled; every other key up
                // goes on to the base text box.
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
        /// all key presses are passed on to the base textbox
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Both branches call the base, so every key down reaches the text box whatever the
            // modifiers.
            if (((e.Modifiers & Keys.Shift) == Keys.Shift) ||
                ((e.Modifiers & Keys.Control) == Keys.Control) ||
                ((e.Modifiers & Keys.Alt) == Keys.Alt))
            {
                base.OnKeyDown(e);
            }
            else
            {
                base.OnKeyDown(e);
            }
        }
        #endregion trap events for keys and send to ListView

        #region responses to mouse events

        private void ActionGallavoMouseDown(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }

        /// <summary>
        /// receive the embedded control's click event
        /// which is a ComboBox Click resulting from a drop down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ClickControlMouseClick(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }

        /// <summary>
        /// receive the embedded control's double click event
        /// receiving a double click is at the front end of a typing event
        /// or a drop down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ClickControlDoubleClick(object sender, MouseEventArgs e)
        {
            // The mouse-down signal is raised before the double click, so the table sees a press
            // first, just as it does for a single click.
            GallavoMouseDown?.Invoke(this, e, false);
            GallavoDoubleClick?.Invoke(this, e);
        }

        /// <summary>
        /// not applicable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void clickControlMouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// the click procedure is always cancelled
        /// so that the click event does not happen again too soon
        /// </summary>
        /// <returns></returns>
        public clickControlCancelClickMode clickControlCancelClick()
        {
            // The mode is always cancelNoClick, whatever the state of the control.
            return clickControlCancelClickMode.cancelNoClick;
        }

        #endregion responses to mouse events
    }
}
