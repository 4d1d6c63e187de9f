/*
 * Extends the WinForms ListView into an owner-drawn grid that keeps a single cursor cell, moves it
 * with the keyboard, and lays child controls or picture boxes over individual subitems. Four order
 * arrays translate between display positions and the indexes the embedded objects store: Colord,
 * Roword and their inverses. Most handlers refresh these arrays through isOrderNonNull before they
 * use them. Key, mouse and click handlers update focussedSubitem and raise this class's own
 * events, while the DrawSubItem handler paints the cursor and selection and positions the embedded
 * controls. Some work can only finish after Windows has applied a reorder, scroll or focus change;
 * the handlers signal it through Flag objects and setAllEOBounds' countdown, and timerTick
 * completes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BranoNex
{
    public partial class GallavoListView : ListView
    {
        #region Internals

        /// <summary>
        /// Holds the cursor cell. row is an index into Items, so it is the displayed row, and
        /// column is a display position that Colord turns into a real column index; -1 in either
        /// means there is no cursor cell. focussed says whether the cell is painted as active, and
        /// selected says whether its whole row is chosen.
        /// </summary>
        public class FocussedSubitem
        {
            public int row = -1;
            public int column = -1;
            public bool focussed = true;
            public bool selected = false;
            public FocussedSubitem() { }

        }

        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Receives MousePress calls for click-type embedded controls. The constructor routes its
        /// MouseClick and DoubleClick events back into ClickMouseClick and ClickDoubleClick.
        /// </summary>
        private Click click = new Click();

        /// <summary>
        /// List-view message that fills a caller buffer with one int per column, giving the real
        /// column index at each display position; GetColumnOrder uses it.
        /// </summary>
        private const int LVM_GETCOLUMNORDERARRAY = 0x103B;
        /// <summary>
        /// Passed to d_OnCancel. activated also clears the custom control's incompleteEdit flag,
        /// while notActivated only hands the control its subitem.
        /// </summary>
        public enum clearIncompleteEditSignal
        {
            activated = 0,
            notActivated = 1
        }
        


        #region Delegates and Events
        public delegate GallavoListView GallavoListViewEventHandler();
        public delegate ListViewItem.ListViewSubItem GallavoSubItemEventHandler();
        /// <summary>
        /// addControlsToItem asks this once per subitem, and a null return leaves the cell plain.
        /// When several handlers are attached, only the last handler's return value is seen, as
        /// with any multicast delegate call that returns a value.
        /// </summary>
        public delegate IGallavoCustomControl ReturnControlEventHandler(object sender, SIEventArgs args);
 
        /// <summary>
        /// Signature of the Accept event raised by embedded custom controls; d_OnAccept forwards
        /// json unchanged to the AfterLabelEditCancelOrAccept and AfterLabelEdit handlers.
        /// </summary>
        public delegate void JsonEventHandler(object sender, EventArgs e, string json = "");
        public delegate void CancelEventHandler(object sender, EventArgs args, clearIncompleteEditSignal clear = clearIncompleteEditSignal.notActivated);
        private event ReturnControlEventHandler returncontrol;
        /// <summary>
        /// Public face of the private returncontrol event and hidden from the designer property
        /// grid; adding a handler also calls OnControlReturnEvent with subitem index 0 and a null
        /// subitem.
        /// </summary>
        [Browsable(false)]
        public event ReturnControlEventHandler ProcessEmbeddedObjectsInColumns
        {
            add
            {
                this.returncontrol += value;
                OnControlReturnEvent(new SIEventArgs { subItemIndex = 0, subItem = null });
            }
            remove
            {
                this.returncontrol -= value;
            }
        }
        /// <summary>
        /// These four properties hide the base ListView properties of the same name, so assigning
        /// them stores a value here and leaves the native list unchanged. The constructor writes
        /// the real settings through base. SelectControls reads this class's FullRowSelect, which
        /// starts as false.
        /// </summary>
        [Browsable(false)]
        public bool MultiSelect { get; set; }
        [Browsable(false)]
        public bool FullRowSelect { get; set; }
        [Browsable(false)]
        public bool LabelEdit { get; set; }
        [Browsable(false)]
        public bool OwnerDraw { get; set; }
        private ImageList _imagelist;
        [Browsable(false)]
        public ImageList gallavoImageList
        {
            get { return this._imagelist; }
            set
            {
                this._imagelist = value;
            }
        }

        /// <summary>
        /// Control that Tab hands focus to. When it is null, Tab only deactivates the cursor, and
        /// the handlers then return focus to the list or to its embedded control.
        /// </summary>
        private Control nexttabcontrol;

        public Control nextTabControl
        {
            get
            {
                return this.nexttabcontrol;
            }
            set
            {
                nexttabcontrol = value;
            }
        }
        protected void OnControlReturnEvent(SIEventArgs e)
        {
        }
        public delegate void TlvItemsEventHandler(object sender, TlvSIEventArgsNC args, string json);
        /// <summary>
        /// Raised by d_OnAccept after an embedded custom control accepts an edit, provided no
        /// AfterLabelEditCancelOrAccept handler cancelled it; json is passed through unchanged.
        /// </summary>
        public event TlvItemsEventHandler AfterLabelEdit;

        
        public delegate void TlvItemsNCEventHandler(object sender, TlvSIEventArgsNC args);
        /// <summary>
        /// Raised by d_OnBefore, which embeddedObject_helper calls just before it swaps a click
        /// control in for the original control.
        /// </summary>
        public event TlvItemsNCEventHandler BeforeLabelEdit;

        public delegate void ItemEventHandler(object sender, TlvSIEventArgsNC args);
        /// <summary>
        /// Raised by SendActionedEvent, either on Return over a row that is already selected or
        /// after a double click that no DoubleClick handler cancelled.
        /// </summary>
        public event ItemEventHandler ActionSelection;

        public delegate void TlvItemsCancelEventHandler(object sender, TlvSIEventArgs args, string json);
        /// <summary>
        /// Raised first by d_OnAccept. A handler that sets cancelled gets the subitem text written
        /// back to what it was before setTLVText, and AfterLabelEdit is then skipped.
        /// </summary>
        public event TlvItemsCancelEventHandler AfterLabelEditCancelOrAccept;

        public delegate void PBTlvItemsEventHandler(object sender, PBTlvSIEventArgs args);
        /// <summary>
        /// Raised by setPictureBoxProperties so the host can configure a picture box for an image
        /// subitem.
        /// </summary>
        public event PBTlvItemsEventHandler SetPictureBoxProperties;

        public delegate void TlvScrollEventHandler(object sender, TlvScrollEventArgs args);
        public event TlvScrollEventHandler VerticalScroll;
        public event TlvScrollEventHandler HorizontalScroll;
        
        public delegate void DoubleClickEventHandler(object sender, TlvSIEventArgs args, MouseEventArgs e);
        /// <summary>
        /// Hides Control.DoubleClick with a signature that carries cell coordinates. The base
        /// notification still arrives through the OnDoubleClick override, which forwards it to
        /// ListView_DoubleClick. Handlers may set cancelled to stop the ActionSelection event that
        /// follows.
        /// </summary>
        public event DoubleClickEventHandler DoubleClick;

        public delegate void MouseDownEventHandler(object sender, TlvSIEventArgsNCisTC args, MouseEventArgs e);

        /// <summary>
        /// Hides Control.MouseDown. The constructor hooks the native mouse-down through
        /// base.MouseDown, and listView_MouseDown and d_OnGallavoMouseDown report it here with cell
        /// coordinates.
        /// </summary>
        public event MouseDownEventHandler MouseDown;




        public event GallavoListViewEventHandler gallavoListView;
        public event GallavoSubItemEventHandler gallavoSubItem;
        public event CancelEventHandler Cancel;
        public delegate void MouseEventHandlerColumnInHeader(object sender, MouseEventArgs e, MouseEventArgs eLV, int column, int columnsorted);
        public delegate void MouseEventHandlerColumn(object sender, MouseEventArgs e, MouseEventArgs eLV, int column, int columnsorted, bool inheader);
        public delegate void MouseEventHandlerExtra(object sender, MouseEventArgs e, bool setFocussedCoords = false);
        /// <summary>
        /// Raised by Event_MouseAction when the pointer is over the header; MouseMoveListView is
        /// raised when it is over the list area.
        /// </summary>
        public event MouseEventHandlerColumnInHeader MouseMoveHeaderLV;
        public event MouseEventHandlerColumn MouseMoveListView;
        /// <summary>
        /// Since we have listview headers that belong to us, for ownerdraw type we must handle
        /// these header's mousemove events, and so any clicks here.  Also we must handle for our
        /// extended list views any mousemove events for the list view (due to ownerdraw requirement
        /// for us to do this).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_MouseAction(object sender, MouseEventArgs e)
        {
            // The hit column is translated through Colord, so nothing is raised before the order
            // arrays exist.
            if (this.IsDisposed) return;
            if (this.Colord == null) return;
            IntPtr fwindow = IntPtr.Zero;
            try
            {
                // Any exception while asking for the header handle ends the handling quietly.
                fwindow = SendMessage(this.Handle, LVM_GETHEADER, 0, 0);
            }
            catch
            {
                return;
            }
            if (fwindow == IntPtr.Zero) return;
            RECT l;
            // GetWindowRect gives the header rectangle in screen coordinates, and e.X and e.Y are
            // compared against it directly.
            GetWindowRect(fwindow, out l);
            ColumnHeader h = null;
            Boolean inheader = false;
            int mx = e.X;
            int my = e.Y;
            // Finds the header column under the pointer by adding column widths from the header's
            // left edge in Columns collection order; h stays null past the last column. Example:
            // with the left edge at 100 and widths 50 and 80, X 170 fails the test against 150 and
            // passes against 230, so the second column is chosen.
            if (mx >= l.left &&
                !(mx > l.right))
            {
                int colsuml = l.left;
                foreach (ColumnHeader loopColumn in this.Columns)
                {
                    colsuml += loopColumn.Width;
                    if (e.X < colsuml)
                    {
                        h = loopColumn;
                        break;
                    }
                }
            }
            // The parent's client height minus its full height, which is zero or negative by the
            // size of the parent's non-client frame; it offsets the Y values below.
            int headerheight = this.Parent.ClientRectangle.Height - this.Parent.Height;
            // posx and posy rebase the pointer from the parent's frame to this list's own
            // position. eLv carries these values, so handlers get both coordinate sets.
            int posx = -this.Parent.Left - this.Left + e.X;
            int posy = -this.Parent.Top - this.Top + headerheight + e.Y;
            MouseEventArgs eLv = new MouseEventArgs(e.Button, e.Clicks, posx, posy, e.Delta);
            // A header hit needs both X and Y inside the header rectangle. Handlers receive Colord
            // looked up at the header's Index together with the Index itself, or -1 for both when
            // no column was found.
            if (mx >= l.left && mx <= l.right && my >= l.top && !(my > l.bottom))
            {
                // mouse is on header of list
                MouseMoveHeaderLV?.Invoke(sender, e, eLv, (h != null ? Colord[h.Index] : -1), (h != null ? h.Index : -1));
                inheader = true;
            }
            // Height of the header strip, used below to adjust the lower bound of the list-area
            // test.
            int lvheightonly = l.bottom - l.top;
            // Tests the pointer against the list's rectangle relative to the parent. inheader
            // tells handlers whether the same point also hit the header.
            if (mx >= this.Parent.Left + this.Left && mx <= this.Parent.Left + this.Left + this.Width &&
                my >= this.Parent.Top + this.Top - (headerheight) && !(my > this.Parent.Top + this.Top - (headerheight) - lvheightonly + this.Height))
            {
                // mouse is on client rectangle of list
                MouseMoveListView?.Invoke(sender, e, eLv, (h != null ? Colord[h.Index] : -1), (h != null ? h.Index : -1), inheader);
            }
        }
        #endregion

        #region dll_imports
        /// <summary>
        /// List-view message that returns the handle of the list's header control.
        /// </summary>
        private const int LVM_GETHEADER = 0x101F;
        struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        private const Int32 WM_VSCROLL = 0x115;
        private const Int32 WM_HSCROLL = 0x114;

        /// <summary>
        /// Two SendMessage overloads share one native entry point. This one takes IntPtr parameters
        /// and is used for scrolling and for the column order buffer.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern Int32 SendMessage(IntPtr hWnd, Int32 wMsg, IntPtr wParam, IntPtr lParam);


        /// <summary>
        /// This overload takes plain ints and returns the result as a handle; it is used for
        /// LVM_GETHEADER.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hwnd, int message, int wParam, int lParam);


        [DllImport("user32.dll")]
        private static extern int GetScrollPos(IntPtr hWnd, Int32 nBar);

        /// <summary>
        /// SB_ scroll codes that ScrollV sends as the wParam of WM_VSCROLL. The page, top and
        /// bottom pairs share values because the same codes serve both scroll bars.
        /// </summary>
        private const Int32 SB_PAGEUP = 0x0002;
        private const Int32 SB_PAGELEFT = 0x0002;

        private const Int32 SB_PAGEDOWN = 0x0003;
        private const Int32 SB_PAGERIGHT = 0x0003;

        private const Int32 SB_THUMBPOSITION = 0x0004;
        private const Int32 SB_THUMBTRACK = 0x0005;

        private const Int32 SB_TOP = 0x0006;
        private const Int32 SB_LEFT = 0x0006;

        private const Int32 SB_BOTTOM = 0x0007;

        [DllImport("user32.dll")]
        private static extern bool LockWindowUpdate(IntPtr Handle);

        [DllImport("user32.dll")]
        private static extern Int32 SetScrollPos(IntPtr hWnd, Int32 nBar, Int32 nPos, bool bRedraw);

        [DllImport("User32.Dll", EntryPoint = "PostMessageA")]
        private static extern bool PostMessage(IntPtr hWnd, UInt32 msg, int wParam, int lParam);
        private const int LVM_FIRST = 0x1000;

        /// <summary>
        /// LVM_SCROLL takes a horizontal pixel amount in wParam and a vertical amount in lParam.
        /// ScrollH and ScrollV(int) each fill one of them and leave the other zero.
        /// </summary>
        private const int LVM_SCROLL = (LVM_FIRST + 20);

        [DllImport("user32.dll")]
        static extern bool GetWindowRect(IntPtr hwnd, out RECT rect);
        #endregion



        private const Int32 WM_MOUSEWHEEL = 0x020A;
        private Boolean once;
        #region Constructor
        /// <summary>
        /// Mouse arguments from the latest mouse-down on the list or on an embedded control.
        /// ListView_DoubleClick passes them to DoubleClick handlers, because its own base
        /// notification carries no coordinates.
        /// </summary>
        MouseEventArgs Mea;

        /// <summary>
        /// Wrapper collection parallel to Items. Sort reorders Items but not this collection, so
        /// Roword maps each TlvItems index to the row where that item now sits in Items.
        /// </summary>
        public TLVItems TlvItems;
        public TLVColumns TlvColumns;

        /// <summary>
        /// Flags that event handlers raise and that timerTick later counts down or clears; they
        /// carry work that cannot be completed inside the handler that starts it.
        /// </summary>
        private Flag columnsreorderedflag;
        private Flag arrowkeydownflag;
        private Flag lostfocusflag;
        private Flag anykeydownflag;

        public GallavoListView()
        {
            InitializeComponent();
            // TlvItems is given the same embeddedobjects list that addEmbeddedObj fills.
            TlvItems = new TLVItems(this, embeddedobjects, null);
            TlvColumns = new TLVColumns(this);
            this.DrawSubItem += new DrawListViewSubItemEventHandler(gallavoListView_DrawSubItem);
            this.DrawItem += new DrawListViewItemEventHandler(gallavoListView_DrawItem);
            this.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(gallavoListView_DrawColumnHeader);
            this.ColumnClick += new ColumnClickEventHandler(tronlistView_ColumnClick);
            // Hooked on base.MouseDown because this class declares its own MouseDown event with a
            // different signature.
            base.MouseDown += new MouseEventHandler(listView_MouseDown);
            this.KeyDown += new KeyEventHandler(d_OnTLVKeyDown);
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(TLV_PreviewKeyDown);
            this.ColumnReordered += new ColumnReorderedEventHandler(TLV_ColumnReordered);
            this.click.DoubleClick += new MouseEventHandler(ClickDoubleClick);
            this.click.MouseClick += new MouseEventHandler(ClickMouseClick);
            this.click.MouseDown += new MouseEventHandler(ClickMouseDown);
            // Written through base because this class hides OwnerDraw, MultiSelect and
            // FullRowSelect. Owner drawing is what lets the DrawSubItem handler paint the cursor
            // and place embedded controls, and the native list keeps a single full-row selection.
            base.OwnerDraw = true;
            base.MultiSelect = false;
            base.FullRowSelect = true;
            timer.Interval = 300;
            timer.Enabled = true;
            // Each Flag is built with the constructor's own name and then given the names of the
            // methods allowed to act on it. Those methods later pass their own names through
            // MethodBase.GetCurrentMethod, so these strings must stay in step with the method
            // names.
            this.columnsreorderedflag = new Flag(10, MethodBase.GetCurrentMethod().Name);
            this.columnsreorderedflag.AddPermittedMethod("TLV_ColumnReordered", MethodBase.GetCurrentMethod().Name);
            this.columnsreorderedflag.AddPermittedMethod("timerTick", MethodBase.GetCurrentMethod().Name);
            this.arrowkeydownflag = new Flag(3, MethodBase.GetCurrentMethod().Name);
            this.arrowkeydownflag.AddPermittedMethod("timerTick", MethodBase.GetCurrentMethod().Name);
            this.arrowkeydownflag.AddPermittedMethod("d_OnTLVKeyDown", MethodBase.GetCurrentMethod().Name);
            this.arrowkeydownflag.AddPermittedMethod("d_OnGallavoKeyDown", MethodBase.GetCurrentMethod().Name);
            this.arrowkeydownflag.AddPermittedMethod("d_OnCancel", MethodBase.GetCurrentMethod().Name);
            this.arrowkeydownflag.AddPermittedMethod("d_OnAccept", MethodBase.GetCurrentMethod().Name);
            this.lostfocusflag = new Flag(3, MethodBase.GetCurrentMethod().Name);
            this.lostfocusflag.AddPermittedMethod("timerTick", MethodBase.GetCurrentMethod().Name);
            this.lostfocusflag.AddPermittedMethod("d_OnTLVKeyDown", MethodBase.GetCurrentMethod().Name);
            this.lostfocusflag.AddPermittedMethod("d_OnGallavoKeyDown", MethodBase.GetCurrentMethod().Name);
            this.anykeydownflag = new Flag(3, MethodBase.GetCurrentMethod().Name);
            this.anykeydownflag.AddPermittedMethod("timerTick", MethodBase.GetCurrentMethod().Name);
            this.anykeydownflag.AddPermittedMethod("d_OnTLVKeyDown", MethodBase.GetCurrentMethod().Name);
            this.anykeydownflag.AddPermittedMethod("d_OnGallavoKeyDown", MethodBase.GetCurrentMethod().Name);
        }
        #endregion
        #region RawInterface
        /// <summary>
        /// The reference to the last control that the user interacted with.  Note that this property will only be set after the user
        /// has clicked on or interact with the user, e.g. clicked on a color check box.  This is so that even when the user tabs
        /// out, we are able to revert to the original control, whether it has focus or not.
        /// </summary>
        private Control lastcontrol;
        public Control LastControl
        {
            get
            {
                return this.lastcontrol;
            }
        }

        /// <summary>
        /// nBar 0 reads the horizontal scroll bar's native position.
        /// </summary>
        public int HScrollPos
        {
            get { return GetScrollPos(this.Handle, 0); }
        }

        /// <summary>
        /// nBar 1 reads the vertical scroll bar's native position.
        /// </summary>
        public int VScrollPos
        {
            get { return GetScrollPos(this.Handle, 1); }
        }

        /// <summary>
        /// Choices for ScrollV; each one is sent as a single WM_VSCROLL code.
        /// </summary>
        public enum scrollvmode
        {
            pageup = 0,
            pagedown = 1,
            home = 2,
            end = 3
        }
        /// <summary>
        /// Colord[displayPosition] is the real column index shown at that position, read from the
        /// native header, and ReverseColord gives each real column's display position. Example:
        /// after column 2 of three is dragged to the front, Colord is {2,0,1} and ReverseColord is
        /// {1,2,0}.
        /// </summary>
        int[] Colord;
        //Roword array: each index is the row number in the list view, for each element in TlvItems
        int[] Roword;
        int[] ReverseColord;
        /// <summary>
        /// Inverse of Roword: ReverseRoword[Items index] gives the TlvItems index of the item shown
        /// on that row.
        /// </summary>
        int[] ReverseRoword;

        /// <summary>
        /// True only while d_OnCancel is running. d_OnAccept returns early while it is set, so an
        /// Accept raised during a cancel is ignored.
        /// </summary>
        bool cancelling = false;


        /// <summary>
        /// Number of further setAllEOBounds(-1) calls that will still reposition the embedded
        /// controls; a call with 0 sets it to 5.
        /// </summary>
        private int timerEOBCount = 0;

        /// <summary>
        /// Builds the inverse permutation by setting invert[forward[i]] = i for each i. Slots that
        /// no value points at stay 0, values outside 0..Length-1 are skipped, and a null input
        /// gives null. Example: {2,0,1} gives {1,2,0}.
        /// </summary>
        private int[] invert(int[] forward)
        {
            if (forward == null) return null;
            int[] invert = new int[forward.Length];
            for (int i = 0; i < forward.Length; i++)
            {
                for (int j = 0; j < invert.Length; j++)
                {
                    if (forward[i] == j)
                    {
                        invert[j] = i;
                    }
                }
            }
            return invert;
        }
        /// <summary>
        /// Refreshes all four order arrays from the live header and Items. Any of them can come
        /// back null when the native column order or an item lookup fails, which isOrderNonNull
        /// checks. It must run after anything that sorts Items or reorders columns, as
        /// tronlistView_ColumnClick and timerTick do.
        /// </summary>
        public void updateOrderArrays()
        {
            this.Colord = this.GetColumnOrder();
            this.Roword = this.GetRowOrder();
            this.ReverseColord = this.invert(this.Colord);
            this.ReverseRoword = this.invert(this.Roword);
        }

        /// <summary>
        /// A count of 0 arms the countdown at 5, 1 to 10 sets it to that value, and -1 spends one
        /// unit, returning without work once it is already 0; other values leave the countdown
        /// unchanged. Each call that does not return early repositions every embedded control and
        /// picture box. Example: after a call with 0, the next five calls with -1 reposition and
        /// the sixth returns at once.
        /// </summary>
        public void setAllEOBounds(int count = 0)
        {
            if (count == 0 || count == -1)
            {
                if (count == -1)
                {
                    if (timerEOBCount > 0)
                    {
                        timerEOBCount--;
                    }
                    else return;
                }
                else if (count == 0)
                {
                    timerEOBCount = 5;
                }
            }
            else if (count > 0 && count <= 10)
            {
                timerEOBCount = count;
            }
            // Each embedded control is placed over its cell using its stored row and real column.
            foreach (EmbeddedObject eo in embeddedobjects)
            {
                if (eo.control != null)
                {
                    Rectangle bounds = getSubItmBound(eo.item, eo.column);
                    // A cell whose top is less than its own height is moved up by twice its
                    // height, so the child sits above the visible area; rows scrolled off the top
                    // have negative Y. Example: Y 10 with height 17 becomes -24.
                    if (bounds.Y < bounds.Height) bounds.Y -= (bounds.Height * 2);
                    eo.control.Bounds = bounds;
                }
            }
            // Picture boxes belong to the subitems rather than to embeddedobjects, so they need a
            // second pass over TlvItems.
            for (int i = 0; i < TlvItems.Count; i++)
            {
                TLVItem tlvitem = TlvItems[i];
                for (int j = 0; j < tlvitem.SubItems.Count; j++)
                {
                    TLVSubitem tlvsubitem = tlvitem.SubItems[j];
                    if (tlvsubitem.pb != null)
                    {
                        Rectangle bounds = getSubItmBound(tlvsubitem.LvItem, tlvsubitem.Index);
                        if (bounds.Y < bounds.Height) bounds.Y -= (bounds.Height * 2);
                        tlvsubitem.pb.Bounds = bounds;
                    }
                }
            }
        }

        /// <summary>
        /// ColumnReordered is raised before the new display order is applied. This handler
        /// therefore only flags the change for timerTick and does a first repositioning; timerTick
        /// later compares the orders and remaps the cursor.
        /// </summary>
        private void TLV_ColumnReordered(object sender, ColumnReorderedEventArgs e)
        {
            this.columnsreorderedflag.SetFlag(MethodBase.GetCurrentMethod().Name);
            this.setAllEOBounds();
        }

        /// <summary>
        /// Positive values scroll right and negative values scroll left by that many pixels. The
        /// embedded controls are then repositioned and the countdown is armed for later passes.
        /// </summary>
        public void ScrollH(int pixelsToScroll)
        {
            SendMessage(this.Handle, LVM_SCROLL, (IntPtr)pixelsToScroll, IntPtr.Zero);
            this.setAllEOBounds();
        }
        public void ScrollV(scrollvmode scrollvmode)
        {
            if (scrollvmode == scrollvmode.pagedown)
                SendMessage(this.Handle, WM_VSCROLL, (IntPtr)SB_PAGEDOWN, IntPtr.Zero);
            else if (scrollvmode == scrollvmode.pageup)
                SendMessage(this.Handle, WM_VSCROLL, (IntPtr)SB_PAGEUP, IntPtr.Zero);
            else if (scrollvmode == scrollvmode.end)
                SendMessage(this.Handle, WM_VSCROLL, (IntPtr)SB_BOTTOM, IntPtr.Zero);
            else if (scrollvmode == scrollvmode.home)
                SendMessage(this.Handle, WM_VSCROLL, (IntPtr)SB_TOP, IntPtr.Zero);
            // SendMessage returns after the scroll has been handled, so repositioning here sees
            // the new offsets, and the countdown is armed as well.
            this.setAllEOBounds();
        }

        /// <summary>
        /// Positive values scroll down and negative values scroll up.
        /// </summary>
        public void ScrollV(int pixelsToScroll)
        {
            SendMessage(this.Handle, LVM_SCROLL, IntPtr.Zero, (IntPtr)pixelsToScroll);
        }
        /// <summary>
        /// Scroll-bar, wheel and LVM_SCROLL messages reposition the embedded controls before the
        /// base handler runs, so that first pass still sees the old position. The call also arms
        /// timerEOBCount, so the next five timerTick passes reposition again after the scroll has
        /// taken effect.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_HSCROLL || (m.Msg == WM_VSCROLL) || (m.Msg == WM_MOUSEWHEEL) || m.Msg == LVM_SCROLL)
            {
                this.setAllEOBounds();
            }

            base.WndProc(ref m);
        }
        /// <summary>
        /// Does nothing when no handler is attached. The subitem is the sender, itemindex is its
        /// current Items row, and subItemIndex is its OriginalColumn.
        /// </summary>
        public void setPictureBoxProperties(PictureBox pb, TLVSubitem subitem)
        {
            if (SetPictureBoxProperties != null)
            {
                PBTlvSIEventArgs args = new PBTlvSIEventArgs { item = subitem.TlvItem, itemindex = subitem.LvItem.Index, subItem = subitem, subItemIndex = subitem.OriginalColumn, pictureBox = pb };
                SetPictureBoxProperties(subitem, args);
            }
        }
        /// <summary>
        /// Finds the wrapper by comparing references against each LvSubItem and returns null when
        /// the subitem belongs to no TLVItem. The cost grows with rows times columns.
        /// </summary>
        public TLVSubitem getTlvSubitem(ListViewItem.ListViewSubItem lvsubitem)
        {
            foreach (TLVItem tlvitem in this.TlvItems)
            {
                foreach (TLVSubitem tlvsubitem in tlvitem.SubItems)
                {
                    if (lvsubitem == tlvsubitem.LvSubItem) return tlvsubitem;
                }
            }
            return null;
        }

        #endregion
        #region Embedded

        /// <summary>
        /// Every cell that carries a child control. Each entry stores the TlvItems row and real
        /// column from when it was added, the control currently shown, the control first supplied,
        /// and an optional click control that replaces the original while editing.
        /// </summary>
        private readonly List<EmbeddedObject> embeddedobjects = new List<EmbeddedObject>();
        /// <summary>
        /// The cursor cell, shared by every drawing, key and mouse path in this class.
        /// </summary>
        private GallavoListView.FocussedSubitem focussedSubitem = new FocussedSubitem();
        #endregion
        #region Public_Methods



        /// <summary>
        /// Asks ProcessEmbeddedObjectsInColumns handlers, once per subitem, for a control to embed
        /// in that cell. Only results that are Controls are embedded, at the item's current Index
        /// and the subitem's position. d_OnCancel with activated then hands the control its subitem
        /// and clears any incomplete-edit state. Without handlers nothing is added.
        /// </summary>
        public void addControlsToItem(ListViewItem lvi)
        {
            int count = lvi.SubItems.Count;
            for (int i = 0; i < count; i++)
            {
                SIEventArgs args = new SIEventArgs { subItemIndex = i, subItem = lvi.SubItems[i] };
                if (this.returncontrol != null)
                {
                    IGallavoCustomControl tcc = this.returncontrol(this, args);
                    if (tcc == null) continue;
                    Control control = tcc as Control;
                    if (control != null)
                    {
                        int column = i;
                        int row = lvi.Index;
                        this.addEmbeddedObj(row, column, control);
                        this.d_OnCancel(control, EventArgs.Empty, clearIncompleteEditSignal.activated);
                    }
                }
            }

        }

        #endregion
        #region EVENTS
        private void GallavoListView_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Declared with empty accessors so that the designer's Load subscription compiles; the
        /// handler is not stored and therefore never runs.
        /// </summary>
        private event EventHandler Load
        {
            add
            {
            }
            remove
            {
            }
        }
        #endregion
        #region Item Functions
        /// <summary>
        /// Walks the columns in display order, adding widths until it reaches the requested real
        /// column, which gives the cell's on-screen rectangle. Returns Rectangle.Empty for a null
        /// item, a negative column, or when Colord is missing or out of step with Columns. Example:
        /// with widths 50, 80 and 60 and Colord {2,0,1}, column 1 starts 60+50 = 110 pixels right
        /// of the row's left edge and is 80 wide.
        /// </summary>
        public Rectangle getSubItmBound(ListViewItem item, int column)
        {
            if (item == null || column < 0 || this.Colord == null || this.Columns == null || this.Columns.Count != this.Colord.Length) return Rectangle.Empty;
            Rectangle r = item.GetBounds(ItemBoundsPortion.Entire);
            int left = r.Left;
            int cindex = -1;
            for (int i = 0; i < this.Columns.Count; i++)
            {
                cindex = this.Columns[this.Colord[i]].Index;
                int width = this.Columns[this.Colord[i]].Width;
                if (cindex == column)
                {
                    break;
                }
                left += width;
            }
            if (cindex == -1) return Rectangle.Empty;
            return new Rectangle(left, r.Top, this.Columns[cindex].Width, r.Height);
        }
        #endregion
        #region Other Functions
        /// <summary>
        /// Accepts only a permutation with one entry per column: every value from 0 to Count-1 must
        /// appear, which together with the length check rules out duplicates. Entry j becomes the
        /// DisplayIndex of Columns[j]. Anything else returns false without changes. Example: {1,0}
        /// swaps two columns, while {0,0} fails because 1 is missing.
        /// </summary>
        public bool setColumnDisplayOrder(int[] displayorder)
        {
            if (this.Columns.Count != displayorder.Length)
                return false;
            for (int i = 0; i < displayorder.Length; i++)
            {
                if (!(displayorder.Contains(i)))
                    return false;
            }
            int j = 0;
            foreach (ColumnHeader k in this.Columns)
            {
                k.DisplayIndex = displayorder[j];
                j++;
            }
            this.Invalidate();
            return true;
        }
        #endregion

        /// <summary>
        /// Headers are drawn by the system; only subitems are custom drawn.
        /// </summary>
        private void gallavoListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Nothing is painted per item; each cell is handled by the DrawSubItem handler.
        /// </summary>
        private void gallavoListView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {

        }
        /// <summary>
        /// Matches entries by ListViewItem reference and real column. The search returns null as
        /// soon as it reaches an entry whose column is not below the current Colord length.
        /// </summary>
        public EmbeddedObject getEmbeddedObjectBasedOnItem(ListViewItem item, int column)
        {
            foreach (EmbeddedObject ec in embeddedobjects)
            {
                if (ec.column >= this.Colord.Length) return null;
                if (ec.item == item && ec.column == column) return ec;
            }
            return null;
        }
        /// <summary>
        /// Resets every embedded control and picture box to its subitem's BackColor, removing the
        /// selection tint before a new one is applied.
        /// </summary>
        public void ClearSelectedControls()
        {
            foreach (EmbeddedObject ec in embeddedobjects)
            {
                if (ec.control != null)
                {
                    ec.control.BackColor = ec.tlvsubitem.LvSubItem.BackColor;
                }
            }
            foreach (TLVItem tlvitem in TlvItems)
            {
                foreach (TLVSubitem tlvsubitem in tlvitem.SubItems)
                {
                    PictureBox pb = tlvsubitem.pb;
                    if (pb != null) pb.BackColor = tlvsubitem.LvSubItem.BackColor;
                }
            }
        }
        /// <summary>
        /// Tints the controls in the given Items row with the selection colour; rows out of range
        /// do nothing. With this class's FullRowSelect true, only embedded controls are tinted;
        /// otherwise picture boxes are tinted as well.
        /// </summary>
        private void SelectControls(int line)
        {
            if (line >= this.Items.Count || line < 0) return;
            foreach (EmbeddedObject ec in embeddedobjects)
            {
                if (FullRowSelect)
                {
                    if (ec.item == this.Items[line])
                    {
                        ec.control.BackColor = Color.Aqua;
                    }
                }
                else
                {
                    int[] colorder = GetColumnOrder();
                    if (ec.column >= colorder.Length) { continue; }
                    if (ec.item == this.Items[line])
                    {
                        ec.control.BackColor = Color.Aqua;
                    }
                    // The picture box is taken from the row being selected, at each embedded
                    // object's column, not from the object's own row.
                    TLVItem tlvitem = TlvItems.GetTLVItem(this.Items[line]);
                    if (ec.column < tlvitem.SubItems.Count)
                    {
                        PictureBox pb = tlvitem.SubItems[ec.column].pb;
                        if (pb != null) pb.BackColor = Color.Aqua;
                    }
                }
            }
        }
        /// <summary>
        /// Selection colours follow focussedSubitem rather than the native selection: they are
        /// always cleared, then reapplied to the cursor row when it is selected.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (!focussedSubitem.selected)
            {
                this.ClearSelectedControls();
            }
            else
            {
                this.ClearSelectedControls();
                if (focussedSubitem.selected) SelectControls(focussedSubitem.row);
            }
        }

        [Browsable(false)]
        public FocussedSubitem Focussedsubitem
        {
            get { return focussedSubitem; }
        }

        /// <summary>
        /// Empty when there is no cursor cell; otherwise the display column is turned into a real
        /// subitem index through Colord.
        /// </summary>
        [Browsable(false)]
        public String FocussedSubitemText
        {
            get
            {
                if (focussedSubitem.row < 0 || focussedSubitem.column < 0) return "";
                return Items[focussedSubitem.row].SubItems[Colord[focussedSubitem.column]].Text;
            }
        }

        /// <summary>
        /// The Items row of the cursor cell when that row is selected; an out-of-range row returns
        /// null through the catch.
        /// </summary>
        [Browsable(false)]
        public ListViewItem SelectedItem
        {
            get
            {
                if (focussedSubitem.selected)
                {
                    try
                    {
                        return Items[focussedSubitem.row];
                    }
                    catch
                    {
                        return null;
                    }
                }
                else return null;
            }
        }

        /// <summary>
        /// Same as SelectedItem, but maps the Items row back to the wrapper through ReverseRoword,
        /// so it still finds the right wrapper after sorting.
        /// </summary>
        [Browsable(false)]
        public TLVItem SelectedTlvItem
        {
            get
            {
                if (focussedSubitem.selected)
                {
                    try
                    {
                        return TlvItems[ReverseRoword[focussedSubitem.row]];
                    }
                    catch
                    {
                        return null;
                    }
                }
                else return null;
            }
        }


        /// <summary>
        /// Setting this also runs OnSelectedIndexChanged, so the embedded control colours follow
        /// the new state at once.
        /// </summary>
        private bool FocussedsubitemSelected
        {
            get { return focussedSubitem.selected; }
            set
            {
                focussedSubitem.selected = value;
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Compares element by element. Any null argument gives false, so two nulls are not equal.
        /// </summary>
        private bool compareArrays(int[] first, int[] second)
        {
            if (first == null || second == null) return false;
            else if (first.Length != second.Length) return false;
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i]) return false;
            }
            return true;
        }
        private Control b4lastcontrol = null;
        private Control eolastcontrol = null;
        /// <summary>
        /// Completes work deferred by the event handlers: the repositioning countdown, remapping
        /// the cursor after a column drag, passing focus to nextTabControl, and moving keyboard
        /// focus to the cursor cell after a key press. Returns early when the order arrays cannot
        /// be built.
        /// </summary>
        public void timerTick(object sender, EventArgs e)
        {
            // Accepts only a Timer or a Control as the sender.
            if (!(sender is System.Windows.Forms.Timer) && !(sender is System.Windows.Forms.Control)) return;
            if (!isOrderNonNull()) return;

            this.setAllEOBounds(-1);

            if (this.columnsreorderedflag.IsFlagSet())
            {
                this.columnsreorderedflag.CountFlagDown(MethodBase.GetCurrentMethod().Name);
                // The flag alone does not show that the new order is in place, so the stored
                // Colord is compared with the live order; while the two match, the flag is only
                // counted down.
                if (!compareArrays(this.Colord, this.GetColumnOrder()))
                {
                    if (isOrderNonNull())
                        this.columnsreorderedflag.ClearFlag(MethodBase.GetCurrentMethod().Name);
                    // Keeps the cursor on the same real column: its old real index is Colord at
                    // the old display position, and its new position is ReverseColord at that
                    // index. Example: with Colord {0,1,2} and the cursor at 1, dragging column 1
                    // to the front makes ReverseColord {1,0,2}, so the cursor moves to position 0.
                    int tempColumnCoord = Focussedsubitem.column;
                    int tempoldColDispOrder = -1;
                    if (Colord != null && tempColumnCoord >= 0 && tempColumnCoord < Colord.Length)
                        tempoldColDispOrder = Colord[tempColumnCoord];
                    updateOrderArrays();
                    if (ReverseColord != null && tempoldColDispOrder >= 0 && tempColumnCoord >= 0 && tempoldColDispOrder < ReverseColord.Length)
                        Focussedsubitem.column = ReverseColord[tempoldColDispOrder];
                    setAllEOBounds(0);
                    ClearSelectedControls();
                    ensureVisible();
                    this.Invalidate();
                }
            }

            // After Tab, focus is pushed to nextTabControl on each pass, parent first, until that
            // control actually holds focus; then the flag is cleared.
            if (this.lostfocusflag.IsFlagSet())
            {
                if (this.nextTabControl != null)
                {
                    if (!this.nextTabControl.Focused)
                    {
                        this.Parent.Focus();
                        this.nextTabControl.Focus();
                        this.lostfocusflag.CountFlagDown(MethodBase.GetCurrentMethod().Name);
                        return;
                    }
                    else
                    {
                        this.lostfocusflag.ClearFlag(MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            // When the list has focus but the cursor is inactive, the cursor is reactivated, at
            // 0,0 if none was set. An arrow-key flag is raised so the rest of this pass moves
            // keyboard focus onto that cell.
            if (!focussedSubitem.focussed && this.Focused)
            {
                arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                focussedSubitem.focussed = true;
                this.Invalidate();
                if (focussedSubitem.row == -1 || focussedSubitem.column == -1)
                {
                    focussedSubitem.row = 0;
                    focussedSubitem.column = 0;
                }
            }
            else if (!focussedSubitem.focussed) return;
            if (!DoCellCoordinatesExist()) return;
            // The native selection is cleared, because selection is shown through focussedSubitem
            // instead.
            if (this.SelectedItems.Count > 0) this.SelectedItems.Clear();
            // Roword turns each entry's stored row into an Items row, and ReverseColord turns its
            // real column into a display position. If an embedded control sits in the cursor cell,
            // it takes focus when a key was pressed, with a TextBox's caret moved to the start and
            // nothing selected. The pass ends here whether or not a key flag was set.
            foreach (EmbeddedObject ebo in embeddedobjects)
            {
                if (Roword[ebo.row] == focussedSubitem.row && ReverseColord[ebo.column] == focussedSubitem.column)
                {
                    if (arrowkeydownflag.IsFlagSet() || anykeydownflag.IsFlagSet())
                    {
                        arrowkeydownflag.CountFlagDown(MethodBase.GetCurrentMethod().Name);
                        anykeydownflag.CountFlagDown(MethodBase.GetCurrentMethod().Name);
                        TextBox tb = ebo.control as TextBox;
                        if (tb != null) tb.Select(0, 0);
                        if (!ebo.control.Focused) ebo.control.Focus();
                    }
                    return;
                }
            }
            // Without an embedded control in the cell, the list itself takes focus and the row's
            // item gets the native focus.
            if (arrowkeydownflag.IsFlagSet() || anykeydownflag.IsFlagSet())
            {
                arrowkeydownflag.CountFlagDown(MethodBase.GetCurrentMethod().Name);
                anykeydownflag.CountFlagDown(MethodBase.GetCurrentMethod().Name);
                if (!this.Focused) this.Focus();
                if (!(Items[focussedSubitem.row].Focused))
                {
                    Items[focussedSubitem.row].Focused = true;
                }
            }
        }

        /// <summary>
        /// Default colours used by the DrawSubItem handler. The matching public properties let a
        /// host change them, and the new colours apply on the next paint.
        /// </summary>
        Color colorimagefocus = Color.LightGreen;
        Color colorimagenotfocus = Color.LightGray;
        Color colorimageselect = Color.Aqua;
        Color coloreonotfocus = Color.LightGray;
        Color coloreoccfocus = Color.LightSalmon;
        Color colorcustcontfocusincedit = Color.LightPink;
        Color colorcustcontfocus = Color.LightGreen;
        Color colorccselect = Color.Yellow;
        Color colornotccselect = Color.Aqua;
        public Color Colorimagefocus { get => colorimagefocus; set => colorimagefocus = value; }
        public Color Colorimagenotfocus { get => colorimagenotfocus; set => colorimagenotfocus = value; }
        public Color Colorimageselect { get => colorimageselect; set => colorimageselect = value; }
        public Color Coloreonotfocus { get => coloreonotfocus; set => coloreonotfocus = value; }
        public Color Coloreoccfocus { get => coloreoccfocus; set => coloreoccfocus = value; }
        public Color Colorcustcontfocusincedit { get => colorcustcontfocusincedit; set => colorcustcontfocusincedit = value; }
        public Color Colorcustcontfocus { get => colorcustcontfocus; set => colorcustcontfocus = value; }
        public Color Colorccselect { get => colorccselect; set => colorccselect = value; }
        public Color Colornotccselect { get => colornotccselect; set => colornotccselect = value; }

        /// <summary>
        /// Paints one cell. Picture-box cells show their picture box and hide any embedded control.
        /// Cells with an embedded control position it over the cell and colour it by focus state.
        /// Plain cells are filled by hand only when they are the cursor cell or part of the
        /// selected row, and otherwise fall back to default drawing. The GridLines branch differs
        /// from the other only in insetting children by 2 pixels on the left and bottom.
        /// </summary>
        private void gallavoListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;

            if (e == null || e.Item == null || this.Colord == null || ReverseColord == null) return;
            int rowix = e.Item.Index;
            int colix = e.ColumnIndex;
            // colix is the real column being drawn, and colixdisplayorder is its display position,
            // which is the value focussedSubitem.column is compared with.
            int colixdisplayorder = ReverseColord[colix];
            if (colix < 0) return;
            if (TlvItems == null) return;
            EmbeddedObject ebo = getEmbeddedObjectBasedOnItem(e.Item, colix);
            TLVItem tlvitem = TlvItems.GetTLVItem(e.Item);
            // Cells beyond the wrapper's subitem count are left unpainted.
            if (tlvitem == null || colix >= tlvitem.SubItems.Count) return;
            int imgindex = tlvitem.SubItems[colix].ImageIndex;
            if (this.GridLines)
            {
                if (imgindex >= 0)
                {
                    PictureBox pb = tlvitem.SubItems[colix].pb;
                    if (pb != null)
                    {
                        // Inset by 2 pixels on the left and bottom so the child leaves the grid
                        // lines uncovered.
                        pb.Bounds = new Rectangle(e.Bounds.X + 2, e.Bounds.Y, e.Bounds.Width - 2, e.Bounds.Height - 2);
                        pb.Visible = true;
                        if (ebo != null) ebo.control.Visible = false;
                        // The cursor cell is green while the cursor is active and grey otherwise;
                        // other cells of a selected row get the image select colour. All other
                        // cells keep their previous colour.
                        if ((focussedSubitem.row == rowix) && (colix < Colord.Length) && (focussedSubitem.column == colixdisplayorder))
                        {
                            if (focussedSubitem.focussed)
                            {
                                pb.BackColor = colorimagefocus;
                            }
                            else
                            {
                                pb.BackColor = colorimagenotfocus;
                            }
                        }
                        else if (focussedSubitem.row == rowix && focussedSubitem.selected && focussedSubitem.focussed)
                        {
                            pb.BackColor = colorimageselect;
                        }
                    }
                }
                else
                {
                    if (ebo != null)
                    {
                        ebo.control.Visible = true;
                        ebo.control.Bounds = new Rectangle(e.Bounds.X + 2, e.Bounds.Y, e.Bounds.Width - 2, e.Bounds.Height - 2);
                        if (focussedSubitem.row == rowix && colix < Colord.Length && focussedSubitem.column == colixdisplayorder)
                        {
                            if (!focussedSubitem.focussed)
                            {
                                ebo.control.BackColor = coloreonotfocus;
                            }
                            else
                            {
                                // When the shown control is a click control, the colour goes on
                                // originalcontrol. Custom controls are pink while an edit is
                                // incomplete and green otherwise.
                                if (ebo.control is IGallavoClickControl)
                                {
                                    ebo.originalcontrol.BackColor = coloreoccfocus;
                                    ebo.originalcontrol.Invalidate();
                                }
                                else
                                {
                                    IGallavoCustomControl tcc = ebo.originalcontrol as IGallavoCustomControl;
                                    if (tcc != null)
                                    {
                                        if (tcc.incompleteEdit)
                                        {
                                            ebo.control.BackColor = colorcustcontfocusincedit;
                                        }
                                        else
                                        {
                                            ebo.control.BackColor = colorcustcontfocus;
                                        }
                                        ebo.control.Invalidate();

                                    }
                                }
                            }
                        }
                        else if (focussedSubitem.row == rowix && focussedSubitem.selected && focussedSubitem.focussed)
                        {
                            // Cells of the selected row other than the cursor cell are yellow when
                            // the original control is a click control and aqua otherwise.
                            if (ebo.originalcontrol is IGallavoClickControl) ebo.control.BackColor = colorccselect;
                            else ebo.control.BackColor = colornotccselect;
                        }
                    }
                    else
                    {
                        // A plain text cell is filled and redrawn by hand when it is the cursor
                        // cell or part of the selected row. Example: with the cursor at row 3,
                        // position 1, and the row not selected, only that cell is filled light
                        // blue, or light grey if the cursor is inactive.
                        if ((focussedSubitem.row == rowix && colix < Colord.Length && focussedSubitem.column == colixdisplayorder) || ((focussedSubitem.row == rowix) && focussedSubitem.selected))
                        {
                            Rectangle bounds;
                            // For column 0, the subitem Bounds span the whole row, so the cell
                            // rectangle is computed from the display order instead.
                            if (colix == 0) bounds = this.GetSubItemBoundsColumnZero(e.Item);
                            else bounds = e.SubItem.Bounds;
                            using SolidBrush forebrush = new SolidBrush(e.SubItem.ForeColor);
                            if (focussedSubitem.row == rowix && colix < Colord.Length && focussedSubitem.column == colixdisplayorder)
                            {
                                if (!focussedSubitem.focussed)
                                {
                                    e.Graphics.FillRectangle(Brushes.LightGray, bounds);
                                    e.Graphics.DrawString(e.SubItem.Text, this.Font, forebrush, bounds);
                                }
                                else
                                {
                                    e.Graphics.FillRectangle(Brushes.LightBlue, bounds);
                                    e.Graphics.DrawString(e.SubItem.Text, this.Font, forebrush, bounds);
                                }
                            }
                            else if (focussedSubitem.row == rowix && focussedSubitem.selected)
                            {
                                e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
                                e.Graphics.DrawString(e.SubItem.Text, this.Font, forebrush, bounds);
                            }
                            else
                            {
                                e.Graphics.FillRectangle(Brushes.LightBlue, bounds);
                                e.Graphics.DrawString(e.SubItem.Text, this.Font, forebrush, bounds);
                            }

                        }
                        else
                        {
                            e.DrawDefault = true;
                        }
                    }
                }
            }
            else
            {
                // Same cases as the GridLines branch, except that children fill the full cell
                // bounds.
                if (imgindex >= 0)
                {
                    PictureBox pb = tlvitem.SubItems[e.ColumnIndex].pb;
                    if (pb != null)
                    {
                        pb.Bounds = e.Bounds;
                        pb.Visible = true;
                        if (ebo != null) ebo.control.Visible = false;
                        if (focussedSubitem.row == rowix && colix < Colord.Length && focussedSubitem.column == colixdisplayorder)
                        {
                            if (focussedSubitem.focussed)
                            {
                                pb.BackColor = colorimagefocus;
                            }
                            else
                            {
                                pb.BackColor = colorimagenotfocus;
                            }
                        }
                        else if (focussedSubitem.row == rowix && focussedSubitem.selected && focussedSubitem.focussed)
                        {
                            pb.BackColor = colorimageselect;
                        }
                    }
                }
                else
                {
                    if (ebo != null)
                    {
                        ebo.control.Visible = true;
                        ebo.control.Bounds = e.Bounds;
                        if (focussedSubitem.row == rowix && colix < Colord.Length && focussedSubitem.column == colixdisplayorder)
                        {
                            if (!focussedSubitem.focussed)
                            {
                                ebo.control.BackColor = coloreonotfocus;
                            }
                            else
                            {
                                if (ebo.control is IGallavoClickControl)
                                {
                                    ebo.originalcontrol.BackColor = coloreoccfocus;
                                    ebo.originalcontrol.Invalidate();
                                }
                                else
                                {
                                    IGallavoCustomControl tcc = ebo.originalcontrol as IGallavoCustomControl;
                                    if (tcc != null)
                                    {
                                        if (tcc.incompleteEdit)
                                        {

                                            ebo.control.BackColor = colorcustcontfocusincedit;
                                        }
                                        else
                                        {
                                            ebo.control.BackColor = colorcustcontfocus;
                                        }
                                        ebo.control.Invalidate();
                                    }
                                }
                            }
                        }
                        else if (focussedSubitem.row == rowix && focussedSubitem.selected && focussedSubitem.focussed)
                        {
                            if (ebo.originalcontrol is IGallavoClickControl) ebo.control.BackColor = colorccselect;
                            else ebo.control.BackColor = colornotccselect;
                        }
                    }
                    else
                    {
                        if ((focussedSubitem.row == rowix && colix < Colord.Length && focussedSubitem.column == colixdisplayorder) || ((focussedSubitem.row == rowix) && focussedSubitem.selected))
                        {
                            Rectangle bounds;
                            if (colix == 0) bounds = this.GetSubItemBoundsColumnZero(e.Item);
                            else bounds = e.SubItem.Bounds;
                            using SolidBrush forebrush = new SolidBrush(e.SubItem.ForeColor);
                            if (focussedSubitem.row == rowix && colix < Colord.Length && focussedSubitem.column == colixdisplayorder)
                            {
                                if (!focussedSubitem.focussed)
                                {
                                    e.Graphics.FillRectangle(Brushes.LightGray, bounds);
                                    e.Graphics.DrawString(e.SubItem.Text, this.Font, forebrush, bounds);
                                }
                                else
                                {
                                    e.Graphics.FillRectangle(Brushes.LightBlue, bounds);
                                    e.Graphics.DrawString(e.SubItem.Text, this.Font, forebrush, bounds);
                                }
                            }
                            else if (focussedSubitem.row == rowix && focussedSubitem.selected)
                            {
                                e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
                                e.Graphics.DrawString(e.SubItem.Text, this.Font, forebrush, bounds);
                            }
                            else
                            {
                                e.Graphics.FillRectangle(Brushes.LightBlue, bounds);
                                e.Graphics.DrawString(e.SubItem.Text, this.Font, forebrush, bounds);
                            }

                        }
                        else
                        {
                            e.DrawDefault = true;
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Computes column 0's cell by adding the widths of the columns displayed before it.
        /// Example: with Colord {2,0,1} and column 2 being 80 wide, column 0 starts 80 pixels right
        /// of the row's left edge and keeps its own width.
        /// </summary>
        private Rectangle GetSubItemBoundsColumnZero(ListViewItem Item)
        {
            Rectangle bounds = Rectangle.Empty;
            if (Item == null) return bounds;
            Rectangle r = Item.GetBounds(ItemBoundsPortion.Entire);
            int left = r.Left;
            ColumnHeader col0 = Columns[0];
            ColumnHeader new0;
            for (int i = 0; i < Colord.Length; i++)
            {
                new0 = Columns[Colord[i]];
                if (new0.Index == 0)
                {
                    break;
                }
                left += new0.Width;
            }
            bounds = new Rectangle(left, r.Top, col0.Width, r.Height);
            return bounds;
        }

        /// <summary>
        /// Roword[i] is the Items index of TlvItems[i]. Returns null if any wrapper's ListViewItem
        /// is missing from Items.
        /// </summary>
        public int[] GetRowOrder()
        {
            if (TlvItems == null || Items == null)
                return (null);
            int[] order = new int[this.TlvItems.Count];
            int i = 0;
            foreach (TLVItem tlvitem in TlvItems)
            {
                order[i] = Items.IndexOf(tlvitem.LvItem);
                if (order[i] < 0)
                {
                    return null;
                }
                i++;
            }
            return (order);
        }


        /// <summary>
        /// Reads the native display order into a temporary unmanaged buffer of one int per column,
        /// freeing it on both paths. Returns null when the message reports failure. Example: three
        /// columns with column 2 dragged to the front give {2,0,1}.
        /// </summary>
        public int[] GetColumnOrder()
        {
            if (Columns == null) return null;
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * this.Columns.Count);
            int res = SendMessage(this.Handle, LVM_GETCOLUMNORDERARRAY, new IntPtr(this.Columns.Count), lParam);
            if (res == 0)
            {
                Marshal.FreeHGlobal(lParam);
                return null;
            }
            int[] order = new int[Columns.Count];
            Marshal.Copy(lParam, order, 0, this.Columns.Count);
            Marshal.FreeHGlobal(lParam);
            return (order);
        }



        /// <summary>
        /// Registers a control for the cell at row and real column col; a second request for the
        /// same cell is ignored. row indexes both Items and TlvItems, so the two collections must
        /// be in the same order when this is called. The control is placed with getSubItmBound and
        /// added as a child of the list. Its Click event, and for custom controls its editing and
        /// input events, are wired to this class's handlers.
        /// </summary>
        public void addEmbeddedObj(int row, int col, Control control)
        {
            int[] order = GetColumnOrder();
            EmbeddedObject eo = getEmbeddedObject(row, col);
            if (eo != null) return;
            EmbeddedObject eo2 = new EmbeddedObject();
            eo2.row = row;
            eo2.column = col;
            eo2.control = control;
            eo2.originalcontrol = control;
            eo2.item = Items[row];
            eo2.tlvitem = TlvItems[row];
            eo2.tlvsubitem = TlvItems[row].SubItems[col];
            // A click control starts hidden; embeddedObject_helper swaps it in for originalcontrol
            // when the cell is clicked.
            IGallavoClickControl tcc = control as IGallavoClickControl;
            if (tcc != null)
            {
                eo2.clickcontrol = tcc.clickcontrol;
                eo2.clickcontrol.Visible = false;
            }
            embeddedobjects.Add(eo2);
            // Every embedded control's click routes through embeddedObject_Click, which decides
            // between the click state machine and the helper.
            control.Click += new EventHandler(embeddedObject_Click);
            if (eo2.clickcontrol != null) eo2.clickcontrol.LostFocus += new EventHandler(cc_lostfocus);
            control.Bounds = getSubItmBound(eo2.item, eo2.column);
            this.Controls.Add(control);
            this.Controls.Add(eo2.clickcontrol);
            IGallavoCustomControl c = control as IGallavoCustomControl;
            if (c != null)
            {
                c.Accept += new JsonEventHandler(d_OnAccept);
                c.Cancel += new CancelEventHandler(d_OnCancel);
                c.GallavoKeyDown += new KeyEventHandler(d_OnGallavoKeyDown);
                c.GallavoDoubleClick += new MouseEventHandler(d_OnDoubleClick);
                c.GallavoSpace += new EventHandler(d_OnSpace);
                c.GallavoBefore += new EventHandler(d_OnBefore);
                c.GallavoMouseDown += new MouseEventHandlerExtra(d_OnGallavoMouseDown);
                c.gallavoListView += new GallavoListViewEventHandler(d_GallavoListView);
            }
        }
        /// <summary>
        /// Handed to embedded custom controls through their gallavoListView event so they can reach
        /// the list that hosts them.
        /// </summary>
        protected GallavoListView d_GallavoListView()
        {
            return this;
        }
        /// <summary>
        /// Finds the entry whose current control is the sender. BeforeLabelEdit gets the entry's
        /// stored TlvItems row and real column alongside the cursor's display coordinates.
        /// </summary>
        protected void d_OnBefore(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            EmbeddedObject eo = null;
            foreach (EmbeddedObject eosearch in embeddedobjects)
            {
                if (eosearch.control == control)
                {
                    eo = eosearch;
                    break;
                }
            }
            if (eo == null) return;
            if (BeforeLabelEdit != null)
            {
                TlvSIEventArgsNC args = new TlvSIEventArgsNC { item = TlvItems[eo.row], itemindex = eo.row, reorderedItemindex = focussedSubitem.row, subItem = TlvItems[eo.row].SubItems[eo.column], subItemIndex = eo.column, reorderedSubItemIndex = focussedSubitem.column };
                BeforeLabelEdit(control, args);
            }

        }
        /// <summary>
        /// Space in an embedded control is treated as a click on it.
        /// </summary>
        protected void d_OnSpace(object sender, EventArgs e)
        {
            this.embeddedObject_Click(sender, e);
        }
        /// <summary>
        /// Double click inside an embedded control; the match may be on either the shown or the
        /// original control. The cursor row is selected, then DoubleClick is raised with the
        /// control's stored coordinates, and ActionSelection follows unless a handler cancels.
        /// </summary>
        public void d_OnDoubleClick(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            EmbeddedObject eo = null;
            foreach (EmbeddedObject eosearch in embeddedobjects)
            {
                if (eosearch.control == control || eosearch.originalcontrol == control)
                {
                    eo = eosearch;
                    break;
                }
            }
            if (eo == null) return;
            if (focussedSubitem.row == -1 || focussedSubitem.column == -1) return;
            focussedSubitem.selected = true;
            OnSelectedIndexChanged(EventArgs.Empty);
            this.Invalidate();
            bool cancel = false;
            if (DoubleClick != null)
            {
                TlvSIEventArgs iargs = new TlvSIEventArgs { item = TlvItems[eo.row], itemindex = eo.row, reorderedItemindex = focussedSubitem.row, subItem = TlvItems[eo.row].SubItems[eo.column], subItemIndex = eo.column, reorderedSubItemIndex = focussedSubitem.column, cancelled = false };
                DoubleClick?.Invoke(control, iargs, e);
                cancel = iargs.cancelled;
            }
            if (!cancel) SendActionedEvent(control);
        }

        /// <summary>
        /// The base notification arrives here because this class's DoubleClick event hides the base
        /// one.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            this.ListView_DoubleClick(this, e);
        }

        /// <summary>
        /// Double click on the list itself. It needs a cursor cell, selects that row, then raises
        /// DoubleClick with coordinates mapped through ReverseRoword and Colord and the arguments
        /// of the last mouse-down; ActionSelection follows unless a handler cancels.
        /// </summary>
        public void ListView_DoubleClick(object sender, EventArgs e)
        {
            if (!isOrderNonNull()) return;

            if (focussedSubitem.row == -1 || focussedSubitem.column == -1) return;
            focussedSubitem.selected = true;
            OnSelectedIndexChanged(EventArgs.Empty);
            this.Invalidate();
            bool cancel = false;
            if (DoubleClick != null)
            {
                TlvSIEventArgs args = new TlvSIEventArgs { item = TlvItems[ReverseRoword[focussedSubitem.row]], itemindex = ReverseRoword[focussedSubitem.row], reorderedItemindex = focussedSubitem.row, subItem = TlvItems[ReverseRoword[focussedSubitem.row]].SubItems[Colord[focussedSubitem.column]], subItemIndex = Colord[focussedSubitem.column], reorderedSubItemIndex = focussedSubitem.column, cancelled = false };
                DoubleClick?.Invoke(this, args, Mea);
                cancel = args.cancelled;
            }
            if (!cancel) SendActionedEvent(this);
        }
        /// <summary>
        /// Keyboard handling for the list itself. Only navigation keys, Return, Tab and Space are
        /// acted on, plus Shift with Tab, F1 or F2. Control and Alt combinations and bare modifier
        /// presses are ignored.
        /// </summary>
        protected void d_OnTLVKeyDown(object sender, KeyEventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.Alt) return;
            if ((e.KeyData & Keys.Shift) == Keys.Shift)
            {
                if (e.KeyCode != Keys.Tab && e.KeyCode != Keys.F1 && e.KeyCode != Keys.F2) return;
            }
            if ((e.KeyData & Keys.Control) == Keys.Control) return;
            if ((e.KeyData & Keys.Alt) == Keys.Alt) return;
            if (!((e.KeyData & Keys.Shift) == Keys.Shift))
            {
                if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Next && e.KeyCode != Keys.Prior && e.KeyCode != Keys.End && e.KeyCode != Keys.Home && e.KeyCode != Keys.Return && e.KeyCode != Keys.Tab && e.KeyCode != Keys.Space) return;
            }
            // Every accepted key except Tab asks timerTick to move keyboard focus to the cursor
            // cell on its next pass.
            if (e.KeyCode != Keys.Tab) anykeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
            //track original position of next focussed item.
            if (focussedSubitem.row == -1 || focussedSubitem.column == -1)
            {
                // The first key with no cursor only places the cursor at 0,0; the key itself is
                // not acted on.
                focussedSubitem.row = 0;
                focussedSubitem.column = 0;
                this.SelectedIndices.Clear();

            }
            else
            {
                if (e.KeyCode != Keys.Return)
                {
                    this.SelectedItems.Clear();
                }
                int originalFocusSubItemRowCoord = focussedSubitem.row;
                // Fresh orders are read here, rather than taken from Roword and Colord, for the
                // embedded-control search at the end.
                int[] rowOrder = this.GetRowOrder();
                int[] columnOrder = this.GetColumnOrder();

                ListViewItem li = Items[focussedSubitem.row];
                int noOfRows = Items.Count;
                int noOfColumns = li.SubItems.Count;
                //arrow keys - up, down, left, right
                if (e.KeyCode == Keys.Up)
                {
                    // Up and Down clamp to the first and last Items row, and Left and Right clamp
                    // to the current row's subitem count. Example: with 4 rows and the cursor on
                    // row 3, Down leaves it on row 3.
                    focussedSubitem.row = (focussedSubitem.row > 0) ? focussedSubitem.row - 1 : 0;
                    e.Handled = true;
                    arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                    checkAndRevertGallavoControl(null, control);
                    this.lastcontrol = control;
                }
                else if (e.KeyCode == Keys.Down)
                {
                    focussedSubitem.row = (focussedSubitem.row < noOfRows - 1) ? focussedSubitem.row + 1 : noOfRows - 1;
                    e.Handled = true;
                    arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                    checkAndRevertGallavoControl(null, control);
                    this.lastcontrol = control;
                }
                else if (e.KeyCode == Keys.Left)
                {
                    focussedSubitem.column = (focussedSubitem.column > 0) ? focussedSubitem.column - 1 : 0;
                    e.Handled = true;
                    arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                    checkAndRevertGallavoControl(null, control);

                    this.lastcontrol = control;
                }
                else if (e.KeyCode == Keys.Right)
                {
                    focussedSubitem.column = (focussedSubitem.column < noOfColumns - 1) ? focussedSubitem.column + 1 : noOfColumns - 1;
                    e.Handled = true;
                    arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                    checkAndRevertGallavoControl(null, control);
                    this.lastcontrol = control;
                }
                else
                {
                    // Page Up, Page Down, Home and End only scroll the view; the cursor stays
                    // where it was.
                    if (e.KeyCode == Keys.Next)
                    {
                        ScrollV(scrollvmode.pagedown);
                        e.Handled = true;
                        return;
                    }
                    if (e.KeyCode == Keys.Prior)
                    {
                        ScrollV(scrollvmode.pageup);
                        e.Handled = true;
                        return;
                    }
                    if (e.KeyCode == Keys.End)
                    {
                        ScrollV(scrollvmode.end);
                        e.Handled = true;
                        return;
                    }
                    if (e.KeyCode == Keys.Home)
                    {
                        ScrollV(scrollvmode.home);
                        e.Handled = true;
                        return;
                    }
                }

                // clear selection
                if (e.KeyCode != Keys.Return)
                {
                    // Any key other than Return clears the row selection.
                    FocussedsubitemSelected = false;
                    this.ClearSelectedControls();
                    this.SelectedItems.Clear();
                }
                // Tab deactivates the cursor. When nextTabControl is set, focus moves to it and
                // lostfocusflag is raised, so timerTick keeps retrying until the move sticks.
                if (e.KeyCode == Keys.Tab)
                {
                    this.ClearSelectedControls();
                    focussedSubitem.focussed = false;
                    this.Invalidate();
                    if (this.nextTabControl != null)
                    {
                        this.lostfocusflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                        this.Focus();
                        this.nextTabControl.Focus();
                    }
                }

                if (e.Shift && e.KeyCode == Keys.F2)
                {
                    GallavoListViewInfo();
                    e.Handled = true;
                }
                else if (e.Shift && e.KeyCode == Keys.F3)
                {
                    e.Handled = true;
                }
                else
                {
                    // Return selects the cursor row on the first press and raises ActionSelection
                    // on a later press while the row stays selected.
                    if (e.KeyCode == Keys.Return)
                    {
                        if (!(focussedSubitem.selected))
                        {
                            this.FocussedsubitemSelected = true;
                            if (!(Items[focussedSubitem.row].Selected) || this.SelectedItems.Count > 1) this.SelectedItems.Clear();
                            if (!(Items[focussedSubitem.row].Selected)) Items[focussedSubitem.row].Selected = true;
                        }
                        else
                        {
                            SendActionedEvent(control);
                        }
                        e.Handled = true;
                    }
                    if (e.KeyCode == Keys.Space)
                    {
                        e.Handled = true;
                    }
                    if (focussedSubitem.row != -1 && focussedSubitem.column != -1)
                    {
                        this.ensureVisible();
                    }
                    foreach (EmbeddedObject ec in embeddedobjects)
                    {
                        // rowOrder maps the control's row to its display row, and columnOrder the
                        // cursor's display column to its real one. rowOrder comes from GetRowOrder
                        // and may be null if items are out of step.
                        if (rowOrder[ec.row] == focussedSubitem.row && ec.column == columnOrder[focussedSubitem.column])
                        {
                            ec.control.Focus();
                            ec.control.Invalidate();
                            // The old and new rows are both redrawn so the cursor highlight leaves
                            // one and appears on the other.
                            RedrawItems(originalFocusSubItemRowCoord, focussedSubitem.row);
                            return;
                        }
                    }
                    this.Focus();
                    RedrawItems(originalFocusSubItemRowCoord, focussedSubitem.row);
                }
            }
        }



        /// <summary>
        /// Scrolls the cursor row into view, then scrolls sideways until its cell plus a margin is
        /// visible. The width comes from the column header, because subitem 0's Bounds span the
        /// whole row.
        /// </summary>
        public void ensureVisible()
        {
            if (focussedSubitem.row < 0 || focussedSubitem.column < 0) return;
            this.EnsureVisible(focussedSubitem.row);
            Rectangle r = Items[focussedSubitem.row].SubItems[this.Colord[focussedSubitem.column]].Bounds;
            r.Width = Columns[Colord[focussedSubitem.column]].Width;
            this.ScrollHorizontalToBounds(r);
            this.setAllEOBounds();
        }
        /// <summary>
        /// Keeps a 25-pixel margin on each side. Example: a cell at X -40 gives left -65 and
        /// scrolls 65 pixels left; a cell ending at 610 in a 600-wide list gives right 635 and
        /// scrolls 35 pixels right.
        /// </summary>
        private void ScrollHorizontalToBounds(Rectangle bounds)
        {
            int left = bounds.X - 25;
            int right = bounds.X + 25 + bounds.Width;
            if (left < 0)
            {
                this.ScrollH(left);
            }
            else if (right > this.Bounds.Width)
            {
                this.ScrollH(right - this.Bounds.Width);
            }

        }
        /// <summary>
        /// True when the cursor names an existing Items row and a position below that row's subitem
        /// count.
        /// </summary>
        public bool DoCellCoordinatesExist()
        {
            if (!(focussedSubitem.row >= 0 && focussedSubitem.column >= 0 &&
                focussedSubitem.row < this.Items.Count &&
                focussedSubitem.column < this.Items[focussedSubitem.row].SubItems.Count))
                return false;
            return true;
        }
        /// <summary>
        /// ActionSelection carries the wrapper row through ReverseRoword and the real column
        /// through Colord, with the cursor's display coordinates as the reordered values.
        /// </summary>
        protected void SendActionedEvent(object sender)
        {
            Control control = sender as Control;
            if (control == null) return;
            if (!isOrderNonNull()) return;
            if (!DoCellCoordinatesExist()) return;
            TlvSIEventArgsNC args = new TlvSIEventArgsNC { item = TlvItems[ReverseRoword[focussedSubitem.row]], itemindex = ReverseRoword[focussedSubitem.row], reorderedItemindex = focussedSubitem.row, subItem = TlvItems[ReverseRoword[focussedSubitem.row]].SubItems[Colord[focussedSubitem.column]], subItemIndex = Colord[focussedSubitem.column], reorderedSubItemIndex = focussedSubitem.column };
            if (ActionSelection != null) ActionSelection?.Invoke(control, args);
        }

        /// <summary>
        /// Marks Tab as an input key so it reaches KeyDown instead of being taken by the form's
        /// focus navigation.
        /// </summary>
        protected void TLV_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab) e.IsInputKey = true;
        }

        /// <summary>
        /// Keyboard handling for keys raised by embedded custom controls, with the same key filter
        /// as d_OnTLVKeyDown. Unlike the list handler, it uses the stored Roword and Colord arrays.
        /// Tab hands focus on, then raises lostfocusflag and ends the handling.
        /// </summary>
        public void d_OnGallavoKeyDown(object sender, KeyEventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.Alt) return;
            if ((e.KeyData & Keys.Shift) == Keys.Shift)
            {
                if (e.KeyCode != Keys.Tab && e.KeyCode != Keys.F1 && e.KeyCode != Keys.F2) return;
            }
            if ((e.KeyData & Keys.Control) == Keys.Control) return;
            if ((e.KeyData & Keys.Alt) == Keys.Alt) return;
            if (!((e.KeyData & Keys.Shift) == Keys.Shift))
            {
                if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Next && e.KeyCode != Keys.Prior && e.KeyCode != Keys.End && e.KeyCode != Keys.Home && e.KeyCode != Keys.Return && e.KeyCode != Keys.Tab && e.KeyCode != Keys.Space) return;
            }
            if (e.KeyCode != Keys.Tab) anykeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
            //track original position of next focussed item.
            int originalFocusSubItemRowCoord = focussedSubitem.row;
            if (focussedSubitem.row != -1 && focussedSubitem.column != -1)
            {
                ListViewItem li = Items[focussedSubitem.row];
                int noOfRows = Items.Count;
                int noOfColumns = li.SubItems.Count;
                //arrow keys - up, down, left, right
                if (e.KeyCode == Keys.Up)
                {
                    focussedSubitem.row = (focussedSubitem.row > 0) ? focussedSubitem.row - 1 : 0;
                    e.Handled = true;
                    arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                    // An unfinished edit in the control the key came from is reverted before the
                    // cursor moves.
                    checkAndRevertGallavoControl(null, control);
                    // Recorded so the next mouse-down on the list can revert this control's
                    // unfinished edit.
                    this.lastcontrol = control;
                }
                else if (e.KeyCode == Keys.Down)
                {
                    focussedSubitem.row = (focussedSubitem.row < noOfRows - 1) ? focussedSubitem.row + 1 : noOfRows - 1;
                    e.Handled = true;
                    arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                    checkAndRevertGallavoControl(null, control);
                    this.lastcontrol = control;
                }
                else if (e.KeyCode == Keys.Left)
                {
                    focussedSubitem.column = (focussedSubitem.column > 0) ? focussedSubitem.column - 1 : 0;
                    e.Handled = true;
                    arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                    checkAndRevertGallavoControl(null, control);
                    this.lastcontrol = control;
                }
                else if (e.KeyCode == Keys.Right)
                {
                    focussedSubitem.column = (focussedSubitem.column < noOfColumns - 1) ? focussedSubitem.column + 1 : noOfColumns - 1;
                    e.Handled = true;
                    arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                    checkAndRevertGallavoControl(null, control);
                    this.lastcontrol = control;
                }
                else
                {
                    if (e.KeyCode == Keys.Next)
                    {
                        ScrollV(scrollvmode.pagedown);
                        e.Handled = true;
                        return;
                    }
                    if (e.KeyCode == Keys.Prior)
                    {
                        ScrollV(scrollvmode.pageup);
                        e.Handled = true;
                        return;
                    }
                    if (e.KeyCode == Keys.End)
                    {
                        ScrollV(scrollvmode.end);
                        e.Handled = true;
                        return;
                    }
                    if (e.KeyCode == Keys.Home)
                    {
                        ScrollV(scrollvmode.home);
                        e.Handled = true;
                        return;
                    }
                }
            }
            if (e.Shift && e.KeyCode == Keys.F2)
            {
                GallavoListViewInfo();
                e.Handled = true;
            }
            else
            {
                // Return over a row whose native item is selected raises ActionSelection here. The
                // Return block below then applies the same select-or-action rule as the list
                // handler.
                if (e.KeyCode == Keys.Return)
                {
                    if (this.Items[focussedSubitem.row].Selected)
                    {
                        SendActionedEvent(sender);
                        e.Handled = true;
                    }
                }
                if (e.KeyCode == Keys.Tab)
                {
                    this.ClearSelectedControls();
                    focussedSubitem.focussed = false;
                    this.Invalidate();
                    if (this.nextTabControl != null)
                    {
                        this.Parent.Focus();
                        this.nextTabControl.Focus();
                        this.lostfocusflag.SetFlag(MethodBase.GetCurrentMethod().Name);
                        e.Handled = true;
                        return;
                    }
                }
                // clear selection
                if (e.KeyCode != Keys.Return)
                {
                    FocussedsubitemSelected = false;
                    this.ClearSelectedControls();
                    this.SelectedItems.Clear();
                }
                if (e.KeyCode == Keys.Return)
                {
                    if (!(focussedSubitem.selected))
                    {
                        this.FocussedsubitemSelected = true;
                        if (!(Items[focussedSubitem.row].Selected) || this.SelectedItems.Count > 1) this.SelectedItems.Clear();
                        if (!(Items[focussedSubitem.row].Selected)) Items[focussedSubitem.row].Selected = true;
                    }
                    else
                    {
                        SendActionedEvent(sender);
                    }
                    e.Handled = true;
                }
                // Same scrolling steps as ensureVisible.
                if (focussedSubitem.row != -1 && focussedSubitem.column != -1)
                {
                    this.EnsureVisible(focussedSubitem.row);
                    Rectangle r = Items[focussedSubitem.row].SubItems[this.Colord[focussedSubitem.column]].Bounds;
                    r.Width = Columns[Colord[focussedSubitem.column]].Width;
                    this.ScrollHorizontalToBounds(r);
                    this.setAllEOBounds();
                }
                // Focus goes to the embedded control in the cursor cell if there is one, and back
                // to the list otherwise.
                foreach (EmbeddedObject ec in embeddedobjects)
                {
                    if (Roword[ec.row] == focussedSubitem.row && ec.column == Colord[focussedSubitem.column])
                    {
                        RedrawItems(originalFocusSubItemRowCoord, focussedSubitem.row);
                        ec.control.Invalidate();
                        ec.control.Focus();
                        return;
                    }
                }
                this.Focus();
                RedrawItems(originalFocusSubItemRowCoord, focussedSubitem.row);
            }
        }
        /// <summary>
        /// True when the given control, shown or original, belongs to the cursor cell. The cursor's
        /// display coordinates are mapped back to a wrapper row and a real column for the
        /// comparison.
        /// </summary>
        public bool isSubitemFocussed(Control control)
        {

            if (focussedSubitem.row != -1 && focussedSubitem.column != -1)
            {
                foreach (EmbeddedObject ec in embeddedobjects)
                {
                    if (ec.originalcontrol == control || ec.control == control)
                    {
                        if (this.ReverseRoword[focussedSubitem.row] == ec.row && this.Colord[focussedSubitem.column] == ec.column) return true;
                    }
                }
                return false;
            }
            else return false;
        }
        public void RedrawItem()
        {
            this.RedrawItems(focussedSubitem.row, focussedSubitem.row);
        }
        /// <summary>
        /// Negative indexes, such as a -1 cursor, repaint the whole list. Otherwise the range is
        /// passed lowest index first, and true asks the base method only to invalidate.
        /// </summary>
        protected void RedrawItems(int startindex, int endindex)
        {
            if (startindex < 0 || endindex < 0)
            {
                this.Invalidate();
                return;
            }
            if (endindex > startindex) base.RedrawItems(startindex, endindex, true);
            else base.RedrawItems(endindex, startindex, true);
        }
        /// <summary>
        /// Handles Accept from an embedded custom control. Only the entry whose current control is
        /// the sender is used, and nothing happens while a cancel is running or when there is no
        /// valid cursor.
        /// </summary>
        protected void d_OnAccept(object sender, EventArgs e, string json = "")
        {
            Control control = sender as Control;
            if (control == null) return;
            EmbeddedObject eo = null;
            foreach (EmbeddedObject eosearch in embeddedobjects)
            {
                if (eosearch.control == control)
                {
                    eo = eosearch;
                    break;
                }
            }
            if (eo == null) return;
            if (cancelling) return;
            if (!DoCellCoordinatesExist()) return;
            IGallavoCustomControl tcc = eo.originalcontrol as IGallavoCustomControl;
            if (tcc != null)
            {
                // targettext keeps the subitem text from before setTLVText so it can be written
                // back if a handler cancels.
                string targettext = TlvItems[eo.row].SubItems[eo.column].Text;
                tcc.setTLVText(TlvItems[eo.row].SubItems[eo.column].LvSubItem);
                bool cancel = false;
                if (AfterLabelEditCancelOrAccept != null && eo != null && !cancelling)
                {
                    TlvSIEventArgs iargs = new TlvSIEventArgs { item = eo.tlvitem, itemindex = eo.row, reorderedItemindex = focussedSubitem.row, subItem = eo.tlvsubitem, subItemIndex = eo.column, reorderedSubItemIndex = focussedSubitem.column, cancelled = false };
                    AfterLabelEditCancelOrAccept(control, iargs, json);
                    cancel = iargs.cancelled;
                    if (cancel)
                    {
                        TlvItems[eo.row].SubItems[eo.column].Text = targettext;
                    }
                }
                if (!cancel)
                {
                    if (AfterLabelEdit != null && eo != null && !cancelling)
                    {
                        TlvSIEventArgsNC iargs = new TlvSIEventArgsNC { item = eo.tlvitem, itemindex = eo.row, reorderedItemindex = focussedSubitem.row, subItem = eo.tlvsubitem, subItemIndex = eo.column, reorderedSubItemIndex = focussedSubitem.column };
                        AfterLabelEdit(control, iargs, json);
                    }
                }
            }
            // A swapped-in click control is replaced by the original once the edit is accepted.
            if (eo.clickcontrol != null && eo.clickcontrol == eo.control)
            {
                revertclickcontrol(eo.control, EventArgs.Empty);
            }
            // Arms timerTick to return keyboard focus to the cursor cell.
            arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
            this.Invalidate();
        }
        /// <summary>
        /// Handles Cancel from an embedded control. addControlsToItem also uses it to set up a
        /// newly embedded control: getTLVText receives the subitem, and activated also clears
        /// incompleteEdit.
        /// </summary>
        public void d_OnCancel(object sender, EventArgs e, clearIncompleteEditSignal clear = clearIncompleteEditSignal.notActivated)
        {
            Control control = sender as Control;
            if (control == null) return;
            this.cancelling = true;
            EmbeddedObject eo = null;
            foreach (EmbeddedObject eosearch in embeddedobjects)
            {
                if (eosearch.control == control)
                {
                    eo = eosearch;
                    break;
                }
            }
            if (eo == null)
            {
                this.cancelling = false;
                return;
            }
            IGallavoCustomControl tcc = eo.originalcontrol as IGallavoCustomControl;
            if (tcc != null)
            {
                tcc.getTLVText(TlvItems[eo.row].SubItems[eo.column].LvSubItem);
                if (clear == clearIncompleteEditSignal.activated) tcc.incompleteEdit = false;

            }

            // cancelling is cleared before the click-control swap, so it covers only the
            // getTLVText step.
            this.cancelling = false;
            if (eo.clickcontrol != null && eo.clickcontrol == eo.control)
            {
                revertclickcontrol(eo.control, EventArgs.Empty);
            }
            arrowkeydownflag.SetFlag(MethodBase.GetCurrentMethod().Name);
            this.Invalidate();
        }


        /// <summary>
        /// Looks an entry up by stored TlvItems row and real column; returns null if no control was
        /// embedded there.
        /// </summary>
        public EmbeddedObject getEmbeddedObject(int row, int column)
        {
            foreach (EmbeddedObject ec in embeddedobjects)
            {
                if (ec.row == row && ec.column == column) return ec;
            }
            return null;
        }







        /// <summary>
        /// When a click control loses focus while it is the shown control, its edit is cancelled,
        /// which also swaps the original control back.
        /// </summary>
        private void cc_lostfocus(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            EmbeddedObject eo = null;
            foreach (EmbeddedObject eosearch in embeddedobjects)
            {
                if (control == eosearch.control)
                {
                    eo = eosearch;
                    break;
                }
            }
            if (eo != null) d_OnCancel(eo.control, EventArgs.Empty);
        }
        /// <summary>
        /// Reverses the click-control swap: hides the click control, shows the original and makes
        /// the original the current control again. Does nothing unless the sender is currently
        /// swapped in.
        /// </summary>
        private void revertclickcontrol(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            EmbeddedObject eo = null;
            foreach (EmbeddedObject eosearch in embeddedobjects)
            {
                if (control == eosearch.control)
                {
                    eo = eosearch;
                    break;
                }
            }
            if (eo != null && eo.clickcontrol != null && eo.control == eo.clickcontrol)
            {
                eo.clickcontrol.Visible = false;
                eo.originalcontrol.Visible = true;
                eo.control = eo.originalcontrol;
            }
        }
        /// <summary>
        /// Mouse-down on the list surface. Reverts any unfinished edit in the last control, records
        /// the sender and the mouse arguments, and moves the cursor to the clicked cell; a click on
        /// empty space sets the cursor to -1,-1. Once past the order check, MouseDown is always
        /// raised, with -1 indexes and null items when no cell was hit.
        /// </summary>
        protected void listView_MouseDown(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            checkAndRevertGallavoControl(null, lastcontrol);
            lastcontrol = control;
            Mea = e;
            if (!isOrderNonNull()) return;
            ListViewHitTestInfo hi = this.HitTest(e.X, e.Y);
            if (hi == null) return;
            TlvSIEventArgsNCisTC iargs = null;
            if (hi.Item == null)
            {
                this.FocussedsubitemSelected = false;
                focussedSubitem.row = -1;
                focussedSubitem.column = -1;
                this.ClearSelectedControls();
                this.Invalidate();
            }
            else
            {
                focussedSubitem.focussed = true;
                int itemindex = hi.Item.Index;
                int subitemindex = -1;
                // The subitem's position is found by reference and then turned into a display
                // position with ReverseColord.
                for (int i = 0; i < hi.Item.SubItems.Count; i++)
                {
                    if (hi.SubItem == hi.Item.SubItems[i])
                    {
                        subitemindex = i;
                        break;
                    }
                }
                if (subitemindex != -1)
                {
                    focussedSubitem.row = itemindex;
                    focussedSubitem.column = ReverseColord[subitemindex];

                    FocussedsubitemSelected = false;
                    this.Invalidate();
                    // Only Alt without Shift or Control selects the row on click; a plain click
                    // moves the cursor and clears the selection.
                    if ((ModifierKeys & Keys.Shift) != Keys.Shift && (ModifierKeys & Keys.Control) != Keys.Control && (ModifierKeys & Keys.Alt) == Keys.Alt)
                    {
                        FocussedsubitemSelected = true;
                        Items[focussedSubitem.row].Focused = true;
                        Items[focussedSubitem.row].Selected = true;
                        this.Invalidate();

                    }
                    iargs = new TlvSIEventArgsNCisTC { item = TlvItems[ReverseRoword[focussedSubitem.row]], itemindex = ReverseRoword[focussedSubitem.row], reorderedItemindex = focussedSubitem.row, subItem = TlvItems[ReverseRoword[focussedSubitem.row]].SubItems[Colord[focussedSubitem.column]], subItemIndex = Colord[focussedSubitem.column], reorderedSubItemIndex = focussedSubitem.column, isGallavoCustomControl = false };
                    this.ensureVisible();
                }
            }
            if (iargs == null)
            {
                iargs = new TlvSIEventArgsNCisTC { item = null, itemindex = -1, reorderedItemindex = focussedSubitem.row, subItem = null, subItemIndex = -1, reorderedSubItemIndex = focussedSubitem.column, isGallavoCustomControl = false };
            }
            if (MouseDown != null)
            {
                MouseDown?.Invoke(this, iargs, Mea);
            }
        }

        /// <summary>
        /// Matches either the shown or the original control; a null input gives null.
        /// </summary>
        public EmbeddedObject getEmbeddedObject(Control control)
        {
            if (control == null) return null;
            foreach (EmbeddedObject eo in embeddedobjects)
            {
                if (eo.control == control || eo.originalcontrol == control) return eo;
            }
            return null;
        }
        /// <summary>
        /// Reverts LastControl when focus moves to a different control and LastControl is a custom
        /// control with an unfinished edit. Its subitem is passed back to getTLVText,
        /// incompleteEdit is cleared, and its row is redrawn, along with the row of control when
        /// that control is embedded too. Click controls are left alone. Callers pass null for
        /// control when any move away should count.
        /// </summary>
        private void checkAndRevertGallavoControl(Control control, Control LastControl)
        {
            if (LastControl == control) return;
            if (LastControl is IGallavoClickControl) return;
            IGallavoCustomControl tcc = LastControl as IGallavoCustomControl;
            if (tcc != null && tcc.incompleteEdit)
            {
                EmbeddedObject eoutil = this.getEmbeddedObject(LastControl);
                if (eoutil == null) return;
                tcc.getTLVText(eoutil.tlvsubitem.LvSubItem);
                tcc.incompleteEdit = false;
                RedrawItems(eoutil.tlvsubitem.LvItem.Index, eoutil.tlvsubitem.LvItem.Index);
                EmbeddedObject eo = this.getEmbeddedObject(control);
                if (eo == null) return;
                RedrawItems(eo.tlvsubitem.LvItem.Index, eo.tlvsubitem.LvItem.Index);
            }
        }
        /// <summary>
        /// Mouse-down inside an embedded control. The matching entry's stored row and column are
        /// mapped to display coordinates, and with setFocussedCoords the cursor moves there.
        /// MouseDown is raised with isGallavoCustomControl true; nothing is raised when the sender
        /// is not an embedded control.
        /// </summary>
        protected void d_OnGallavoMouseDown(object sender, MouseEventArgs e, bool setFocussedCoords = false)
        {
            Control control = sender as Control;
            if (control == null) return;
            Mea = e;
            int itemindex = -1;
            int subitemindex = -1;
            EmbeddedObject eo = null;
            // There is no break, so when several entries match, the last one wins.
            foreach (EmbeddedObject eosearch in embeddedobjects)
            {
                if ((control == eosearch.control) || (control == eosearch.originalcontrol))
                {
                    itemindex = eosearch.row;
                    subitemindex = eosearch.column;
                    eo = eosearch;
                }
            }
            if (itemindex == -1 || subitemindex == -1)
            {
                foreach (TLVItem tlvitem in TlvItems)
                {
                    foreach (TLVSubitem tlvsubitem in tlvitem.SubItems)
                    {
                        if (control == tlvsubitem.pb)
                        {
                            itemindex = tlvitem.Index;
                            subitemindex = tlvsubitem.Index;
                        }
                    }
                }
            }
            int colixdisplayorder = -1;
            int rowixdisplayorder = -1;
            if (eo == null) return;
            TlvSIEventArgsNCisTC iargs = null;
            if (itemindex != -1 && subitemindex != -1)
            {
                rowixdisplayorder = Roword[itemindex];
                colixdisplayorder = ReverseColord[subitemindex];
                if (setFocussedCoords)
                {
                    this.focussedSubitem.row = rowixdisplayorder;
                    this.focussedSubitem.column = colixdisplayorder;
                }
                iargs = new TlvSIEventArgsNCisTC { item = TlvItems[ReverseRoword[rowixdisplayorder]], itemindex = ReverseRoword[rowixdisplayorder], reorderedItemindex = rowixdisplayorder, subItem = TlvItems[ReverseRoword[rowixdisplayorder]].SubItems[Colord[colixdisplayorder]], subItemIndex = Colord[colixdisplayorder], reorderedSubItemIndex = colixdisplayorder, isGallavoCustomControl = true };
            }
            else
            {
                iargs = new TlvSIEventArgsNCisTC { item = null, itemindex = -1, reorderedItemindex = rowixdisplayorder, subItem = null, subItemIndex = -1, reorderedSubItemIndex = colixdisplayorder, isGallavoCustomControl = false };
            }
            if (MouseDown != null)
            {
                MouseDown?.Invoke(this, iargs, Mea);
            }
        }

        /// <summary>
        /// A routine to ensure the orders are set under all conditions
        /// </summary>
        /// <returns></returns>
        private bool isOrderNonNull()
        {
            // Rebuilds the arrays if any of them is missing, then reports whether all four now
            // exist; callers return early on false.
            if (this.Roword == null || this.Colord == null || ReverseRoword == null || ReverseColord == null)
            {
                this.updateOrderArrays();
            }
            if (this.Roword == null || this.Colord == null || ReverseRoword == null || ReverseColord == null)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Click on a subitem picture box: moves the cursor to its cell. Alt alone selects the row
        /// and stops there; otherwise the selection is cleared and the picture box takes focus.
        /// </summary>
        public void pictureBoxObject_Click(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            if (!(sender is PictureBox)) return;
            if (!isOrderNonNull()) return;
            int itemindex = -1;
            int subitemindex = -1;
            PictureBox pb = null;
            if (itemindex == -1 || subitemindex == -1)
            {
                foreach (TLVItem tlvitem in TlvItems)
                {
                    foreach (TLVSubitem tlvsubitem in tlvitem.SubItems)
                    {
                        if (control == tlvsubitem.pb)
                        {
                            itemindex = tlvitem.Index;
                            subitemindex = tlvsubitem.Index;
                            pb = tlvsubitem.pb;
                        }
                    }
                }
            }
            if (itemindex != -1 && subitemindex != -1)
            {
                focussedSubitem.row = Roword[itemindex];
                focussedSubitem.column = ReverseColord[subitemindex];
            }
            this.ClearSelectedControls();
            SelectedItems.Clear();
            if ((ModifierKeys & Keys.Shift) != Keys.Shift && (ModifierKeys & Keys.Control) != Keys.Control && (ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                if (itemindex < Items.Count && itemindex < Roword.Length)
                {
                    FocussedsubitemSelected = true;
                    Items[Roword[itemindex]].Focused = true;
                    this.Invalidate();
                    return;
                }
            }
            FocussedsubitemSelected = false;
            OnSelectedIndexChanged(EventArgs.Empty);
            if (pb != null)
            {
                this.Invalidate();
                pb.Focus();
            }
        }
        /// <summary>
        /// Single click from the Click instance. embeddedObject_helper runs when the control's
        /// cancel mode is cancelDoubleclickClick or cancelNoClick, and the control's own
        /// ClickControlMouseClick runs after it either way.
        /// </summary>
        private void ClickMouseClick(object sender, MouseEventArgs e)
        {
            IGallavoClickControl tlcc = sender as IGallavoClickControl;
            if (tlcc != null)
            {
                clickControlCancelClickMode cancelmode = tlcc.clickControlCancelClick();
                if (cancelmode == clickControlCancelClickMode.cancelDoubleclickClick || cancelmode == clickControlCancelClickMode.cancelNoClick)
                    this.embeddedObject_helper(sender, e);
                tlcc.ClickControlMouseClick(sender, e);
            }
        }

        /// <summary>
        /// Double click from the Click instance. The helper runs for cancelMouseclickClick or
        /// cancelNoClick, then the control's ClickControlDoubleClick runs.
        /// </summary>
        private void ClickDoubleClick(object sender, MouseEventArgs e)
        {
            IGallavoClickControl tlcc = sender as IGallavoClickControl;
            if (tlcc != null)
            {
                clickControlCancelClickMode cancelmode = tlcc.clickControlCancelClick();
                if (cancelmode == clickControlCancelClickMode.cancelMouseclickClick || cancelmode == clickControlCancelClickMode.cancelNoClick)
                    this.embeddedObject_helper(sender, e);
                tlcc.ClickControlDoubleClick(sender, e);
            }
        }
        private void ClickMouseDown(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Click on an embedded control. Any unfinished edit in the previously clicked embedded
        /// control is reverted first. Click controls go through click.MousePress, whose MouseClick
        /// or DoubleClick event later reaches the helper; other controls go straight to the helper.
        /// </summary>
        protected void embeddedObject_Click(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            if (!isOrderNonNull()) return;
            checkAndRevertGallavoControl(control, eolastcontrol);
            if (b4lastcontrol == null && eolastcontrol == null)
            {
                b4lastcontrol = control;
                eolastcontrol = control;
            }

            b4lastcontrol = eolastcontrol;
            eolastcontrol = control;
            lastcontrol = control;
            IGallavoClickControl tcc = control as IGallavoClickControl;
            if (tcc != null)
            {
                this.click.MousePress(sender, null);
            }
            else embeddedObject_helper(sender, e);
        }

        /// <summary>
        /// This function cannot be called directly as it needs to be sensitive to conditions that link
        /// to whether this is actually a gallavo custom control click.  Otherwise, this just "binds together"
        /// the gallavo custom control click state machine (through the distro event to this routine), to
        /// the actual functionality we need (of this function). If we get conditions that stopped this
        /// getting send to us, then we will overwrite the click data with the double item being clicked on,
        /// rather than the single (leaving only the double active).  This leads to single clicks failing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void embeddedObject_helper(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;
            if (!isOrderNonNull()) return;
            // Activates the cursor on the control's cell and clears the selection tint. Then
            // either Alt-click selects the row, or the control gets focus, with a click control
            // swapped in when the entry has one.
            focussedSubitem.focussed = true;
            this.Invalidate();
            int itemindex = -1;
            int subitemindex = -1;
            EmbeddedObject eo = null;
            foreach (EmbeddedObject eosearch in embeddedobjects)
            {
                if (control == eosearch.control || control == eosearch.originalcontrol)
                {
                    itemindex = eosearch.row;
                    subitemindex = eosearch.column;
                    eo = eosearch;
                }
            }
            if (eo == null) return;
            if (itemindex != -1 && subitemindex != -1)
            {
                // The stored TlvItems row and real column become display coordinates through
                // Roword and ReverseColord.
                focussedSubitem.row = Roword[itemindex];
                focussedSubitem.column = ReverseColord[subitemindex];
            }
            else
            {
                focussedSubitem.row = -1;
                focussedSubitem.column = -1;
                return;
            }
            this.ClearSelectedControls();
            SelectedItems.Clear();
            if ((ModifierKeys & Keys.Shift) != Keys.Shift && (ModifierKeys & Keys.Control) != Keys.Control && (ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                // eo.row is a TlvItems index, so Roword gives the Items row whose item is focused.
                if (eo.row < Items.Count && eo.row < Roword.Length)
                {
                    FocussedsubitemSelected = true;
                    Items[Roword[eo.row]].Focused = true;
                    return;
                }
            }
            FocussedsubitemSelected = false;
            OnSelectedIndexChanged(EventArgs.Empty);
            if (eo.clickcontrol == null)
            {
                eo.control.Focus();
                this.ensureVisible();
            }
            else
            {
                // BeforeLabelEdit is raised while control still refers to the original, because
                // d_OnBefore looks the entry up by its current control.
                d_OnBefore(sender, e);
                eo.control = eo.clickcontrol;
                eo.originalcontrol.Visible = false;
                eo.clickcontrol.Visible = true;
                eo.clickcontrol.Focus();
                this.ensureVisible();
            }
        }


        /// <summary>
        /// Stored so that the designer's InitializeComponent assignments compile; ListView itself
        /// has no such properties.
        /// </summary>
        public SizeF AutoScaleDimensions { get; set; }
        public AutoScaleMode AutoScaleMode { get; set; }




        /// <summary>
        /// Column header click: sorts by that column unless its sort type is stNoLibrarySort, then
        /// keeps the cursor on the same item. The cursor row becomes a TlvItems index before the
        /// sort and an Items row again afterwards. Example: if the cursor is on row 0 showing
        /// TlvItems[3] and the sort moves that item to row 4, Roword[3] is 4 and the cursor follows
        /// it to row 4.
        /// </summary>
        protected void tronlistView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListViewItemComparer sorter = GetListViewSorter(e.Column);
            if (sorter.ColumnType == TLVColumn.sorttype.stNoLibrarySort) return;
            this.ListViewItemSorter = sorter;

            int tempRowCoord = Focussedsubitem.row;
            int tempoldRowDispOrder = -1;
            if (tempRowCoord >= 0 && tempRowCoord < ReverseRoword.Length)
                tempoldRowDispOrder = ReverseRoword[tempRowCoord];
            Sort();
            updateOrderArrays();
            if (tempoldRowDispOrder >= 0 && tempRowCoord >= 0 && tempoldRowDispOrder < Roword.Length)
                Focussedsubitem.row = Roword[tempoldRowDispOrder];
            this.setAllEOBounds();
            ClearSelectedControls();
            ensureVisible();
            this.Invalidate();
        }




        /// <summary>
        /// Reuses the current comparer when there is one, points it at the clicked column with that
        /// column's sort type from TlvColumns, and flips the direction on every call, including
        /// when a different column is clicked.
        /// </summary>
        protected ListViewItemComparer GetListViewSorter(int columnIndex)
        {
            ListViewItemComparer sorter = (ListViewItemComparer)this.ListViewItemSorter;
            if (sorter == null)
            {
                sorter = new ListViewItemComparer();
            }
            sorter.ColumnIndex = columnIndex;
            sorter.ColumnType = TlvColumns[columnIndex].SortType;
            if (sorter.SortDirection == SortOrder.Ascending)
            {
                sorter.SortDirection = System.Windows.Forms.SortOrder.Descending;
            }
            else
            {
                sorter.SortDirection = System.Windows.Forms.SortOrder.Ascending;
            }
            return sorter;
        }

        /// <summary>
        /// Shows the help form modally, centred on its parent, and disposes it when it closes.
        /// </summary>
        public static void GallavoListViewInfo()
        {
            FormHelp helpform = new FormHelp();
            helpform.StartPosition = FormStartPosition.CenterParent;
            helpform.ShowDialog();
            helpform.Dispose();
        }

        /// <summary>
        /// Derives a build time from the assembly version: Build counts days and Revision counts
        /// two-second steps from the base date. Example: Build 10 with Revision 1800 gives the
        /// tenth day after the base at 01:00:00.
        /// </summary>
        public static string GallavoListViewVersion()
        {
            string revisionNumber = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            System.Version myVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            DateTime compileDate = new DateTime(2000, 1, 1).Add(new TimeSpan(TimeSpan.TicksPerDay * myVersion.Build + // days since 1 January 2000
                                                   TimeSpan.TicksPerSecond * 2 * myVersion.Revision));
            return "Version " + compileDate.ToString("yyyy-MM-dd HH:mm:ss") + " " + revisionNumber;
        }
        /// <summary>
        /// Follows ActiveControl down through nested containers and returns the innermost control;
        /// a control that is not a container is returned as it is.
        /// </summary>
        public static Control FindFocusedControl(Control control)
        {
            var container = control as IContainerControl;
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;
            }
            return control;
        }

        public Control FindFocusedControl()
        {
            return FindFocusedControl(this);
        }
        #endregion
    }
}
