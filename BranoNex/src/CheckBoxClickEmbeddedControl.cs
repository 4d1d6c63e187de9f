/*
 * Provides a check-box cell editor for GallavoListView: a read-only, borderless TextBox that owns
 * a GallavoCheckBox, hands it out as clickcontrol, and turns its changes, keys and clicks into the
 * list view's events. A check change sets incompleteEdit and asks the list view, looked up through
 * the gallavoListView event, to redraw; the box becoming shown or hidden clears the flag.
 * getTLVText and setTLVText convert between the subitem text "True"/"False" and Checked. Return or
 * a double-click on the box raises Accept and Escape raises Cancel, while the text box forwards
 * Tab, navigation keys and Shift+F1/F2 as GallavoKeyDown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BranoNex
{
    public class CheckBoxClickEmbeddedControl : TextBox, IGallavoCustomControl, IGallavoClickControl
    {
        /// <summary>
        /// Cached list view, looked up in InvalidateThis the first time a handler for
        /// gallavoListView returns one.
        /// </summary>
        GallavoListView tronlistview;
        readonly Control cb;
        public CheckBoxClickEmbeddedControl()
        {
            ReadOnly = true;
            BorderStyle = BorderStyle.None;
            cb = new GallavoCheckBox
            {
                CheckAlign = ContentAlignment.MiddleCenter,
                EmbeddedControl = true //so that width maximized
            };
            cb.KeyDown += new KeyEventHandler(CcKeyDown);
            if (cb is GallavoCheckBox tt)  //cannot use AutoCheck with embedded control! must handle Accept (which is CheckedChanged and VisibleChanged in this case=insures remembered value on F4/Esc)
            {
                tt.CheckedChanged += new EventHandler(CcCheckedChanged);
                tt.VisibleChanged += new EventHandler(CcVisibleChanged);
                tt.DoubleClick += new MouseEventHandler(CcDoubleClick);
            }
            PreviewKeyDown += new PreviewKeyDownEventHandler(GallavoKeyPreview);
            MouseDown += new MouseEventHandler(ActionGallavoMouseDown);
            if (gallavoListView is not null)
                tronlistview = gallavoListView();
            SetStyle(ControlStyles.StandardClick, true);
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
        /// True from a check change until the next VisibleChanged of the box; outside code can also
        /// set it through incompleteEdit.
        /// </summary>
        private bool incompleteedit = false;
        public bool incompleteEdit { get => incompleteedit; set => incompleteedit = value; }
        public Control clickcontrol { get { return cb; } }

        //And the reason all these events needed to be here is just to track incompleteEdit status.
        private void CcVisibleChanged(object sender, EventArgs e)
        {
            incompleteedit = false;
        }

        private void CcCheckedChanged(object sender, EventArgs e)
        {
            incompleteedit = true;
            InvalidateThis();
        }
        private void InvalidateThis()
        {
            // Looked up on demand because a handler for gallavoListView can be attached after
            // construction; once a view is cached the lookup is skipped.
            if (gallavoListView is not null && tronlistview is null)
                tronlistview = gallavoListView();

            if (tronlistview is not null)
                tronlistview.RedrawItem();
        }
        private void CcDoubleClick(object sender, EventArgs e)
        {
            // Sender is the check box itself, with an empty JSON string.
            Accept?.Invoke(cb, EventArgs.Empty, "");
        }

        private void CcKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Alt)
            {
                return;
            }
            if (e.KeyCode == Keys.ControlKey)
            {
                return;
            }
            if (e.KeyCode == Keys.ShiftKey)
            {
                return;
            }
            if ((e.Modifiers & Keys.Shift) == Keys.Shift ||
                (e.Modifiers & Keys.Control) == Keys.Control ||
                (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                return;
            }
            // Same rules as the text box's own keys: bare modifiers and modifier chords pass
            // through; Return raises Accept and Escape raises Cancel with the box as sender.
            if (e.KeyCode == Keys.Return)
            {
                Accept?.Invoke(cb, EventArgs.Empty, "");
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Space)
            {
                // Space is only marked handled here; no event is raised from the box for it.
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Cancel?.Invoke(cb, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
                e.Handled = true;
            }
        }


        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            Text = subItem.Text;
            CheckBox cbb = (CheckBox)cb;
            // Only the exact text "True" checks the box; "true", "1" or "" leave it unchecked.
            cbb.Checked = (subItem.Text == "True") ? true : false;
        }

        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            CheckBox cbb = (CheckBox)cb;
            // Writes the same spellings getTLVText reads, so a round trip keeps the value; a cell
            // read as "yes" comes back as "False".
            subItem.Text = Text = cbb.Checked ? "True" : "False";
        }

        /// <summary>
        /// Preview on the text box: modifier chords are ignored; Tab goes out as GallavoKeyDown and
        /// Space as GallavoSpace.
        /// </summary>
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
            if ((e.Modifiers & Keys.Shift) == Keys.Shift ||
                (e.Modifiers & Keys.Control) == Keys.Control ||
                (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                return;
            }
            if (e.KeyCode == Keys.Tab)
            {
                KeyEventArgs kEvent = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, kEvent);
            }
            else if (e.KeyCode == Keys.Space)
            {
                GallavoSpace?.Invoke(this, EventArgs.Empty);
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
        /// Modifier chords go to the base. Return and Escape are taken only while Accept or Cancel
        /// has a handler, otherwise they fall to the base; navigation keys are forwarded as
        /// GallavoKeyDown and marked handled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((e.Modifiers & Keys.Shift) == Keys.Shift ||
                (e.Modifiers & Keys.Control) == Keys.Control ||
                (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                base.OnKeyDown(e);
            }

            else if (e.KeyCode == Keys.Return && Accept is not null)
            {
                // Accept is raised with the text box as sender, then the same key args go out as
                // GallavoKeyDown.
                Accept(this, EventArgs.Empty, "");
                GallavoKeyDown?.Invoke(this, e);
                e.Handled = true;
            }

            else if (e.KeyCode == Keys.Escape && Cancel is not null)
            {
                Cancel(this, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
                e.Handled = true;
            }

            else if (e.KeyCode == Keys.Up ||
                    e.KeyCode == Keys.Down ||
                    e.KeyCode == Keys.Left ||
                    e.KeyCode == Keys.Right ||
                    e.KeyCode == Keys.Prior ||
                    e.KeyCode == Keys.Next ||
                    e.KeyCode == Keys.Home ||
                    e.KeyCode == Keys.End)
            {
                GallavoKeyDown?.Invoke(this, e);
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }

        /// <summary>
        /// A press on the text box itself is reported as GallavoMouseDown with false.
        /// </summary>
        private void ActionGallavoMouseDown(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }

        public void ClickControlMouseClick(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }
        public void ClickControlDoubleClick(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
            GallavoDoubleClick?.Invoke(this, e);
        }

        public void clickControlMouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Always cancelNoClick for this editor.
        /// </summary>
        public clickControlCancelClickMode clickControlCancelClick()
        {
            return clickControlCancelClickMode.cancelNoClick;
        }
    }

}
