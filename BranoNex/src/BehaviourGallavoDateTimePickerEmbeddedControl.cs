/*
 * Provides a date-time cell editor for GallavoListView: a read-only, borderless TextBox that owns
 * a DescendantDateTimePicker, hands it out as clickcontrol, and turns keys and clicks into the
 * list view's Accept, Cancel, GallavoKeyDown, GallavoSpace and GallavoMouseDown events. The picker
 * watches its own left-button releases while it is the focused, visible subitem editor of a
 * GallavoListView parent and passes them to a ClickThread, whose IClickThread callbacks land back
 * in the picker. getTLVText loads a subitem's text into the text box and the picker's Value, and
 * setTLVText formats Value back into the subitem. The picker's own Accept and GallavoMouseDown
 * stay empty until the first getTLVText call links them to the editor's handlers.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BranoNex
{
    /// <summary>
    /// Class that inherits from DateTimePicker and exposes required things from base 
    /// control. Also to avoid implementing Setter and getter for all required exposed 
    /// properies. They're redefined in this control.
    /// </summary>
    public class DescendantDateTimePicker : DateTimePicker, IClickThread
    {
        /// <summary>
        /// Built once with this picker as its owner; WndProc feeds it the qualifying left-button
        /// releases, and the IClickThread methods below take its results.
        /// </summary>
        ClickThread click;
        public DescendantDateTimePicker()
        {
            CloseUp += new EventHandler(CcCloseUp);
            DropDown += new EventHandler(CcDropDown);
            VisibleChanged += new EventHandler(CcVisibleChanged);
            click = new ClickThread(this);
        }

        public event GallavoListView.JsonEventHandler Accept;
        public event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;

        /// <summary>
        /// Standard Win32 message id for the release of the left mouse button.
        /// </summary>
        private const int WM_LBUTTONUP = 0x0202; //cannot use MouseButtons directly available...for VS18 at least when debugging GallavoListView, intercepting this was IMPORTANT, via process of elimination: using CMD_CLICKED, MOUSLBUTTONDOWN etc ...didn't work, but LBTONDOWN +...destructuring by excluding level messages via MouseButton being left allowed interception of this event.
        protected override void WndProc(ref Message m)
        {
            // For this message WParam carries the MK_ flags for keys and buttons held at release,
            // so zero admits only a plain click; a Shift+click release carries MK_SHIFT and is not
            // counted.
            if (m.Msg == WM_LBUTTONUP && m.WParam == (IntPtr)0) //(DDT, and CCB) somewhere the LBUTTONUP message is getting ate before Embedded control, so discover where so Embedded WM_PARENTNOTIFY can be sent here
            {
                //click thread behaviour
                if (this.Parent is GallavoListView tt)
                {
                    // Only a release on the cell editor the list view reports as focused counts,
                    // and only while the picker is shown.
                    if (tt.isSubitemFocussed(this))
                    {
                        if (Visible)
                        {
                            click.MousePress(this, null);
                        }
                    }
                }
            }
            // Runs for every message, so the release is only observed here and the picker still
            // handles it normally.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Set false when the calendar drops down and true when it closes up.
        /// </summary>
        bool closedup = false;
        private void CcVisibleChanged(object sender, EventArgs e)
        {
        }
        private void CcCloseUp(object sender, EventArgs e)
        {
            closedup = true;
        }
        private void CcDropDown(object sender, EventArgs e)
        {
            closedup = false;
        }

        //click thread beahviour
        public void ClickMouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Raises GallavoMouseDown with false before Accept with an empty JSON string, so the list
        /// view sees the press before the accept.
        /// </summary>
        public void ClickDoubleClick(object sender, MouseEventArgs e) //cannot connect to Datetime double-click as it pre-opens something (date picker) for some reason
        {
            GallavoMouseDown?.Invoke(this, e, false);
            Accept?.Invoke(this, e, "");
        }

        //click thread beahviour
        public void ClickMouseDown(object sender, MouseEventArgs e)
        {
        }
    }

    /// <summary>
    /// Hosts the picker as clickcontrol; the text box itself is read-only and borderless, showing
    /// the cell text, while keys on either control are turned into list-view events.
    /// </summary>
    public class DateTimePickerClickEmbeddedControl : TextBox, IGallavoCustomControl, IGallavoClickControl
    {
        #region Message names for pressing alt keys
        /// <summary>
        /// Sent with Keys.Down this acts like Alt+Down, the key that drops down a DateTimePicker's
        /// calendar.
        /// </summary>
        private const uint WM_SYSKEYDOWN = 0x0104;
        #endregion
        /// <summary>
        /// Made once in the constructor and reused for every cell this editor edits.
        /// </summary>
        readonly Control cc;
        GallavoListView tronlistview;
        /// <summary>
        /// Guards the one-time linking of the picker's events in getTLVText.
        /// </summary>
        bool getdoneonce = false;

        //A simple PInvoke to directly call the Win32 api to send key events to the subject control.
        [DllImport("user32.dll", SetLastError = true)]
        static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        public DateTimePickerClickEmbeddedControl()
        {
            ReadOnly = true;
            BorderStyle = BorderStyle.None;
            // Kept typed as Control, so the pattern match that follows is what reaches the
            // picker's CloseUp and DropDown.
            cc = new DescendantDateTimePicker();
            if (cc is DescendantDateTimePicker rr)
            {
                rr.CloseUp += new EventHandler(CcCloseUp);
                rr.DropDown += new EventHandler(CcDropDown);
            }
            //Add Events.
            cc.KeyDown += new KeyEventHandler(CcKeyDown);
            cc.VisibleChanged += new EventHandler(CcVisibleChanged);
            // Attached to the text box, not the picker; the picker's keys go through CcKeyDown
            // instead.
            PreviewKeyDown += new PreviewKeyDownEventHandler(GallavoKeyPreview);

            if (gallavoListView is not null)
                tronlistview = gallavoListView();
            // Lets the text box raise Click and DoubleClick from mouse input.
            SetStyle(ControlStyles.StandardClick, true);
            if (gallavoListView is not null)
                tronlistview = gallavoListView?.Invoke();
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
        public Control clickcontrol { get { return cc; } }
        // Handle the Events as in base control.
        private void CcVisibleChanged(object sender, EventArgs e)
        {
        }

        private void CcCloseUp(object sender, EventArgs e)
        {
        }

        private void CcDropDown(object sender, EventArgs e)
        {
        }


        #region Redefined methods
        /// <summary>
        /// Reading cc.Handle creates the picker's window if it does not exist yet, so the message
        /// has a target.
        /// </summary>
        private void Open()
        {
            if (cc is not null)
                _ = SendMessage(cc.Handle, WM_SYSKEYDOWN, (int)Keys.Down, 0);
        }
        /// <summary>
        /// Keys pressed on the picker: bare modifier presses and any chord with Shift, Control or
        /// Alt pass through untouched; Return raises Accept, Space opens the calendar and Escape
        /// raises Cancel, each with the picker as sender and marked handled.
        /// </summary>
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
            // A held modifier, for example Shift+Return, skips the Accept, open and Cancel paths
            // and leaves the key to the picker.
            if ((e.Modifiers & Keys.Shift) == Keys.Shift ||
                (e.Modifiers & Keys.Control) == Keys.Control ||
                (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                return;
            }
            if (e.KeyCode == Keys.Return)
            {
                // Accept carries an empty JSON string; the value itself is read later through
                // setTLVText.
                Accept?.Invoke(cc, EventArgs.Empty, "");
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Space)
            {
                Open();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // notActivated is passed so Cancel is raised without asking for an incomplete edit
                // to be cleared.
                Cancel?.Invoke(cc, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
                e.Handled = true;
            }
        }
        #endregion

        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            // The picker's events are wired to this editor's current handlers only on the first
            // read; handlers added to Accept or GallavoMouseDown later are not passed on.
            if (!getdoneonce && cc is DescendantDateTimePicker yc)
            {
                yc.Accept += Accept;
                yc.GallavoMouseDown += GallavoMouseDown;
                getdoneonce = true;
            }

            // Copied before parsing, so the text box shows the cell text even when it is not a
            // valid date.
            Text = subItem.Text;
            DateTimePicker tz = (DateTimePicker)cc;
            try
            {
                // Parsing uses the current culture; text such as "" or "abc" throws
                // FormatException, and a date outside the picker's MinDate..MaxDate makes the
                // Value setter throw.
                tz.Value = System.Convert.ToDateTime(subItem.Text);
            }
            catch
            {
                // Any failure leaves the picker at MinDate, which setTLVText would then write back
                // formatted.
                tz.Value = tz.MinDate;
            }
        }

        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            DateTimePicker tz = (DateTimePicker)cc;
            // A null or empty CustomFormat falls back to a fixed 24-hour pattern; in both patterns
            // ':' and '/' are culture separators, so the written text can differ by culture.
            if (tz.CustomFormat is not null && tz.CustomFormat != "")
                subItem.Text = Text = tz.Value.ToString(tz.CustomFormat);
            else
                subItem.Text = Text = tz.Value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Ctrl or Alt chords go straight to the base; Shift+F1 or Shift+F2 releases are forwarded
        /// as GallavoKeyDown and kept from the base; everything else reaches the base.
        /// </summary>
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

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((e.Modifiers & Keys.Shift) == Keys.Shift ||
                (e.Modifiers & Keys.Control) == Keys.Control ||
                (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                base.OnKeyDown(e);
            }
            else
                base.OnKeyDown(e);
        }

        /// <summary>
        /// Preview on the text box: modifier chords and bare modifier keys are ignored; Tab and the
        /// navigation keys, Return included, go out as GallavoKeyDown, Space as GallavoSpace; the
        /// key is not marked as an input key here.
        /// </summary>
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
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
            if (e.KeyCode == Keys.Tab) //we handle TAB,
            {
                KeyEventArgs kEvent = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, kEvent);
            }
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Return || e.KeyCode == Keys.Prior || e.KeyCode == Keys.Next || e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                KeyEventArgs kEvent = new KeyEventArgs(e.KeyData);
                GallavoKeyDown?.Invoke(this, kEvent);
            }
            else if (e.KeyCode == Keys.Space)
            {
                GallavoSpace?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A single click reaches the list view only as GallavoMouseDown with false.
        /// </summary>
        public void ClickControlMouseClick(object sender, MouseEventArgs e)
        {
            GallavoMouseDown?.Invoke(this, e, false);
        }

        /// <summary>
        /// Raises GallavoMouseDown before GallavoDoubleClick, so the list view sees a press first.
        /// </summary>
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
