/*
 * Lets a NumericUpDown act as the in-place editor of a numeric list view cell. textchanged marks
 * an edit as pending. Return commits a pending edit with Accept, and Escape reverts it with
 * Cancel. Spinning with the arrow buttons, Shift+Up/Down/PageUp/PageDown or Control+numpad digits
 * commits at once through conditionalAccept, unless ConditionalAcceptance is set. Plain Up/Down
 * and the other navigation keys go to the owner list view through GallavoKeyDown instead of
 * changing the value. WndProc notes whether a left press fell on the spin-button strip, so that
 * double-clicks there are ignored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace BranoNex
{
    public class NumericUpDownEmbeddedControl : NumericUpDown, IGallavoCustomControl
    {
        /// <summary>
        /// Set by every TextChanged, including changes made by code. Cleared when an edit is
        /// accepted or cancelled. Exposed as incompleteEdit.
        /// </summary>
        private bool textchanged = false;
        /// <summary>
        /// When true, conditionalAccept does nothing. A pending edit is then committed by Return or
        /// by a double-click instead.
        /// </summary>
        private bool conditionalacceptance = false;
        private GallavoListView tronlistview;
        /// <summary>
        /// Keeps the first subitem passed to getTLVText or setTLVText. Later calls do not replace
        /// it.
        /// </summary>
        private ListViewItem.ListViewSubItem NUD_SubItem = null;
        /// <summary>
        /// Cleared when the last left press, on a focused subitem, landed on the spin buttons.
        /// </summary>
        private bool allowdoubleclick = true;
        private const int WM_MOUSEACTIVATE = 0x0021, WM_LBUTTONDBLCLK = 0x0203, WM_LBUTTONDOWN = 0x0201,
              WM_LBUTTONUP = 0x0202, WM_NCHITTEST = 0x0084, WM_SETCURSOR = 0x0020, WM_PARENTNOTIFY = 0x0210;

        public NumericUpDownEmbeddedControl()
        {
            Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular);
            // Click here is the event declared further down, which hides the inherited one. It is
            // raised from TLV_MouseDown, so each mouse press clears keyupdown.
            this.Click += new EventHandler<EventArgs>(NUD_Click);
            PreviewKeyDown += new PreviewKeyDownEventHandler(GallavoKeyPreview);
            MouseDown += new MouseEventHandler(TLV_MouseDown);
            TextChanged += new EventHandler(NUD_TextChanged);
            // The list view is fetched lazily through the gallavoListView event, so it is looked up
            // again on first use. No handler can be attached while the constructor is still
            // running.
            if (gallavoListView != null)
                tronlistview = gallavoListView();
        }
        /// <summary>
        /// Text that does not parse, and a parsed value outside Minimum..Maximum, both fall back to
        /// 0. Parsing uses the current culture, so "12.5" gives 12.5 only where '.' is the decimal
        /// separator.
        /// </summary>
        public void getTLVText(ListViewItem.ListViewSubItem subItem)
        {
            if (NUD_SubItem == null)
                NUD_SubItem = subItem;
            try
            {
                Value = Convert.ToDecimal(subItem.Text);
            }
            catch
            {
                Value = 0;
            }
        }
        public void setTLVText(ListViewItem.ListViewSubItem subItem)
        {
            if (NUD_SubItem == null)
                NUD_SubItem = subItem;
            // The cast truncates toward zero, so 12.9 is written as "12" and -3.7 as "-3". A value
            // beyond the int range throws OverflowException.
            subItem.Text = ((int)Value).ToString();
        }
        public event GallavoListView.JsonEventHandler Accept;
        public event GallavoListView.CancelEventHandler Cancel;
        public event KeyEventHandler GallavoKeyDown;
        public event MouseEventHandler GallavoDoubleClick;
        public event EventHandler GallavoSpace;
        public event EventHandler GallavoBefore;
        public event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;
        public event GallavoListView.GallavoListViewEventHandler gallavoListView;
        public bool incompleteEdit
        {
            get => textchanged;
            set => textchanged = value;
        }
        public bool ConditionalAcceptance
        {
            get => conditionalacceptance;
            set => conditionalacceptance = value;
        }
        /// <summary>
        /// Commits at once only when conditional acceptance is off. The pending flag is cleared
        /// before Accept, so handlers see incompleteEdit as false.
        /// </summary>
        public void conditionalAccept()
        {
            if (!conditionalacceptance)
            {
                textchanged = false;
                Accept?.Invoke(this, EventArgs.Empty, "");
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A left press on a child window of the control is reported here. The low word of
            // LParam is the x position in this control's client area.
            if (m.Msg == WM_PARENTNOTIFY && m.WParam == (IntPtr)WM_LBUTTONDOWN)
            {
                GallavoListView f = this.Parent as GallavoListView;
                if (f != null)
                {
                    if (f.isSubitemFocussed(this))
                    {
                        int x = (int)m.LParam & 0xFFFF;
                        // The rightmost 17 pixels count as the spin buttons. For example, with
                        // Width 60, an x from 43 to 60 blocks double-clicks. A press on a subitem
                        // that is not focused leaves the flag as it was.
                        if (x <= Width && x >= Width - 17)
                        { allowdoubleclick = false; }
                        else allowdoubleclick = true;

                    }
                }
            }
            base.WndProc(ref m);
        }
        private void NUD_TextChanged(object sender, EventArgs e)
        {
            textchanged = true;
            InvalidateThis();
        }
        /// <summary>
        /// The list view cannot be fetched in the constructor, so it is fetched on first use and
        /// then kept.
        /// </summary>
        private void InvalidateThis()
        {
            if (gallavoListView != null && tronlistview == null)
                tronlistview = gallavoListView();
            if (tronlistview != null)
                tronlistview.RedrawItem();
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            // A double-click on the spin arrows is ignored, so fast spinning is not taken as a
            // double-click.
            if (!allowdoubleclick)
                return;

            // With conditional acceptance, a double-click commits a pending edit rather than being
            // forwarded.
            if (conditionalacceptance && textchanged)
                {
                    textchanged = false;
                    Accept?.Invoke(this, EventArgs.Empty, "");
                }
            else
                {
                    MouseEventArgs mouseE = new MouseEventArgs(MouseButtons, 0, 0, 0, 0);
                    GallavoDoubleClick?.Invoke(this, mouseE);
                }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            keyupdown = false;
        }

        /// <summary>
        /// Set when an arrow or paging key is forwarded to the owner. Cleared by a value change, a
        /// mouse click or the next key down.
        /// </summary>
        private bool keyupdown = false;
        /// <summary>
        /// Set by a plain Up or Down press. While set, UpButton and DownButton do nothing, so a key
        /// forwarded to the list view does not also spin the value. Cleared by key up or a mouse
        /// press.
        /// </summary>
        private bool noupdownpermitted = false;
        protected override void OnKeyUp(KeyEventArgs e)
        {
            donotrevert = 0;
            NUDbutton = false;
            oneupdownbuttons = false;
            noupdownpermitted = false;
            if (e.KeyCode == Keys.Alt)   // Suppress Alt only
            {
                base.OnKeyUp(e);
                return;
            }
            if (e.KeyCode == Keys.ControlKey)   // Suppress Control only
            {
                base.OnKeyUp(e);
                return;
            }
            if (e.KeyCode == Keys.ShiftKey)   // Suppress Shift only
            { 
                base.OnKeyUp(e);
                return;
            }
            // With Shift held, the Control+numpad branch is skipped, so Shift+Control+digit does
            // not step.
            if ((e.Modifiers & Keys.Shift) == Keys.Shift)       // Shift up-down mods
            {
            }
            else if ((e.Modifiers & Keys.Control) == Keys.Control)
            {
                if (e.KeyCode == Keys.NumPad1 ||
                    e.KeyCode == Keys.NumPad2 ||
                    e.KeyCode == Keys.NumPad3 ||
                    e.KeyCode == Keys.NumPad4 ||
                    e.KeyCode == Keys.NumPad5 ||
                    e.KeyCode == Keys.NumPad6 ||
                    e.KeyCode == Keys.NumPad7 ||
                    e.KeyCode == Keys.NumPad8 ||
                    e.KeyCode == Keys.NumPad9 ||
                    e.KeyCode == Keys.NumPad0)
                {
                    // Alt reverses the direction. The digits 1 to 9 give steps of 1 to 9, and 0
                    // gives 10. For example, with Increment 1 and Text "5", Control+NumPad3 gives
                    // "8" and Control+Alt+NumPad3 gives "2".
                    bool alt = (e.Modifiers & Keys.Alt) == Keys.Alt;
                    int step = 0;
                    switch (e.KeyCode)
                    {
                        case Keys.NumPad1:
                            step = 1;
                            break;
                        case Keys.NumPad2:
                            step = 2;
                            break;
                        case Keys.NumPad3:
                            step = 3;
                            break;
                        case Keys.NumPad4:
                            step = 4;
                            break;
                        case Keys.NumPad5:
                            step = 5;
                            break;
                        case Keys.NumPad6:
                            step = 6;
                            break;
                        case Keys.NumPad7:
                            step = 7;
                            break;
                        case Keys.NumPad8:
                            step = 8;
                            break;
                        case Keys.NumPad9:
                            step = 9;
                            break;
                        case Keys.NumPad0:
                            step = 10;
                            break;
                        default:
                            step = 0;
                            break;
                    }
                    {
                        // When Text does not parse, it is left unchanged, but conditionalAccept
                        // still runs.
                        try
                        {
                            if (alt)
                                Text = (Convert.ToDecimal(Text) - Increment * step).ToString();
                            else
                                Text = (Convert.ToDecimal(Text) + Increment * step).ToString();

                        }
                        catch
                        { }
                    }
                    conditionalAccept();
                    e.Handled = true;
                    return;
                }
            }
            if ((e.Modifiers & Keys.Control) != Keys.Control && (e.Modifiers & Keys.Alt) != Keys.Alt)
            {
                if (e.KeyCode == Keys.Tab || ((e.Modifiers & Keys.Shift) == Keys.Shift && (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2)))
                {
                    KeyEventArgs f = new KeyEventArgs(e.KeyData);
                    GallavoKeyDown?.Invoke(this, f);
                    e.Handled = true;
                    return;
                }
                // Shift with Down or PageDown spins by calling the base method directly. This
                // bypasses the override's noupdownpermitted check and its list view notifications.
                // The pending flag is cleared first, so the spin is committed as a fresh value.
                if ((e.Modifiers & Keys.Shift) == Keys.Shift &&
                    (e.KeyCode == Keys.Next || e.KeyCode == Keys.Down))
                {
                    {
                        textchanged = false;
                        base.DownButton();
                        conditionalAccept();
                        e.Handled = true;
                        InvalidateThis();
                        return;
                    }
                }
                if ((e.Modifiers & Keys.Shift) == Keys.Shift &&
                    (e.KeyCode == Keys.Prior || e.KeyCode == Keys.Up))
                {
                    {
                        textchanged = false;
                        base.UpButton();
                        conditionalAccept();
                        e.Handled = true;
                        InvalidateThis();
                        return;
                    }
                }
            }
            if (!((e.Modifiers & Keys.Shift) != Keys.Shift && (e.Modifiers & Keys.Control) != Keys.Control) ||
                    (e.Modifiers & Keys.Alt) == Keys.Alt)
            { base.OnKeyUp(e); }
            else if (e.KeyCode == Keys.ShiftKey)   // Suppress Shift only
            { base.OnKeyUp(e); }
            else
                base.OnKeyUp(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((ModifierKeys & Keys.Control) != Keys.Control && (ModifierKeys & Keys.Alt) != Keys.Alt)
            {
                // Only a bare Tab is caught here. Shift+Tab carries the Shift bit in keyData and
                // goes to the base method. Returning true consumes the key before focus can move.
                if (keyData == Keys.Tab)
                {
                    KeyEventArgs f = new KeyEventArgs(keyData);
                    GallavoKeyDown?.Invoke(this, f);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private bool NUDbutton = false;
        private int donotrevert = 0;
        /// <summary>
        /// Called when the value is spun up. The value changes first, then it is committed. After
        /// that, the list view selection is cleared, and GallavoMouseDown is raised with null
        /// arguments and true, so its handlers must accept a null MouseEventArgs when the flag is
        /// true.
        /// </summary>
        public override void UpButton()
        {

            if (!noupdownpermitted)
            {
                base.UpButton();
                donotrevert = 2;
                NUDbutton = true;
                noupdownpermitted = false;
                conditionalAccept();
                if (gallavoListView != null && tronlistview == null)
                    tronlistview = gallavoListView();
                tronlistview?.ClearSelectedControls();
                GallavoMouseDown?.Invoke(this, null, true);
                tronlistview?.Invalidate();
            }
        }

        /// <summary>
        /// Mirrors UpButton for the downward direction, with the same order of steps and the same
        /// null-argument notification.
        /// </summary>
        public override void DownButton()
        {
            if (!noupdownpermitted)
            {
                base.DownButton();
                donotrevert = 2;
                NUDbutton = true;
                noupdownpermitted = false;
                conditionalAccept();
                if (gallavoListView != null && tronlistview == null)
                    tronlistview = gallavoListView();
                tronlistview?.ClearSelectedControls();
                GallavoMouseDown?.Invoke(this, null, true);
                tronlistview?.Invalidate();
            }
        }

        private bool oneupdownbuttons = false;
        protected override void OnKeyDown(KeyEventArgs e)
        {
            keyupdown = false;
            donotrevert = 0;
            oneupdownbuttons = false;
            NUDbutton = false;
            if (!((e.Modifiers & Keys.Shift) != Keys.Shift && (e.Modifiers & Keys.Control) != Keys.Control) ||
                   (e.Modifiers & Keys.Alt) == Keys.Alt)
            {
                base.OnKeyUp(e);
                return;
            }
            if (e.KeyCode == Keys.ShiftKey)   // Suppress Shift only
            { base.OnKeyUp(e); return; }
            if (e.KeyCode == Keys.ControlKey)   // Suppress Control only
            { base.OnKeyUp(e); return; }
            if (e.KeyCode == Keys.Alt)   // Suppress Alt only
            { base.OnKeyUp(e); return; }
            // With no pending edit, Return goes to the owner for navigation. With a pending edit,
            // Return commits it.
            if (e.KeyCode == Keys.Return)
            {
                if (!textchanged)
                {
                    GallavoKeyDown?.Invoke(this, e);
                    e.Handled = e.SuppressKeyPress = true;
                    return;
                }
                // After the commit, control falls through. Return matches none of the later
                // checks, so it reaches base.OnKeyDown already marked handled.
                textchanged = false;
                e.Handled = true;
                e.SuppressKeyPress = true;
                Accept?.Invoke(this, EventArgs.Empty, "");
                InvalidateThis();
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                // Escape is always marked handled. Without a pending edit nothing else happens,
                // and the key press is not suppressed.
                if (!textchanged)
                    return;
                e.SuppressKeyPress = true;
                // Cancel is raised before the pending flag is cleared, so its handlers still see
                // incompleteEdit as true. Return does the opposite.
                Cancel?.Invoke(this, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.notActivated);
                textchanged = false;
                InvalidateThis();
                return;
            }
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                    e.KeyCode == Keys.Prior || e.KeyCode == Keys.Next || e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                // Handled is set but the key press is not suppressed.
                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    noupdownpermitted = true;
                GallavoKeyDown?.Invoke(this, e);
                keyupdown = true;
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
            return;
        }
        protected void GallavoKeyPreview(object sender, PreviewKeyDownEventArgs e)
        {
            donotrevert = 0;
            oneupdownbuttons = false;
            NUDbutton = false;
            if (!((e.Modifiers & Keys.Shift) != Keys.Shift && (e.Modifiers & Keys.Control) != Keys.Control) || (e.Modifiers & Keys.Alt) == Keys.Alt)
            { return; }
        }

        /// <summary>
        /// Hides the inherited Click event. In this class it is raised only from TLV_MouseDown.
        /// </summary>
        public event EventHandler<EventArgs> Click;

        private void NUD_Click(object sender, EventArgs e)
        {
            keyupdown = false;
        }
        void TLV_MouseDown(object sender, MouseEventArgs e)
        {
            // A mouse press allows spinning again after a forwarded Up or Down key. The private
            // Click is raised before GallavoMouseDown.
            noupdownpermitted = false;
            EventArgs arg = new EventArgs();
            Click?.Invoke(this, arg);
            GallavoMouseDown?.Invoke(this, e, false);
        }
    }
}
