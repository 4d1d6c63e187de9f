/*
 * Wraps a GallavoListView's items and subitems in TLVItem and TLVSubitem objects that hold extra
 * state beside the WinForms collections: each cell's original column, an optional PictureBox image
 * and links to embedded controls. TLVItems adds each ListViewItem to the base collection and to
 * its own tlvitems list, then has the list view attach controls and refresh its order arrays. Each
 * TLVItem builds a TLVSubitems list with one TLVSubitem per subitem, looked up by original column.
 * The embeddedobjects list is passed down to every level, and the Text, Checked and Value setters
 * find a cell's control there before calling back into the list view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BranoNex
{
    public class TLVItems : ListView.ListViewItemCollection, IEnumerator
    {
        private readonly GallavoListView Tlv;

        /// <summary>
        /// Passed to every TLVItem and TLVSubitem built here; it records which control sits in
        /// which cell, and Clear disposes those controls.
        /// </summary>
        private readonly List<EmbeddedObject> embeddedobjects;

        /// <summary>
        /// Kept beside the base item collection; a copy made by GetEnumerator holds this same list
        /// rather than a copy of it.
        /// </summary>
        private readonly List<TLVItem> tlvitems;

        /// <summary>
        /// When no list is passed a new empty one is made; GetEnumerator passes the existing list
        /// so both objects see the same items.
        /// </summary>
        public TLVItems(GallavoListView tlv, List<EmbeddedObject> _embeddedobjects, List<TLVItem> _tlvitems = null) : base(tlv)
        {
            Tlv = tlv;
            embeddedobjects = _embeddedobjects;
            if (_tlvitems == null)
            {
                tlvitems = new List<TLVItem>();
            }
            else
                tlvitems = _tlvitems;
        }

        /// <summary>
        /// Subitems are cleared first so their picture boxes are disposed while the wrappers are
        /// still reachable; then both item lists are emptied, each embedded control and its
        /// original and click controls are disposed unless already disposed, and the list view is
        /// repainted.
        /// </summary>
        public void Clear()
        {
            foreach (TLVItem f in tlvitems)
            {
                f.SubItems.Clear();
            }
            tlvitems.Clear();
            base.Clear();

            foreach (EmbeddedObject e in embeddedobjects)
            {
                if (e.originalcontrol != null && !e.originalcontrol.IsDisposed) e.originalcontrol.Dispose();
                if (e.clickcontrol != null && !e.clickcontrol.IsDisposed) e.clickcontrol.Dispose();
                if (e.control != null && !e.control.IsDisposed) e.control.Dispose();
            }
            embeddedobjects.Clear();

            Tlv.Invalidate();
        }

        public List<TLVItem> ListTlvitems { get { return tlvitems; } }

        /// <summary>
        /// Cursor for MoveNext and Current; starts before the first item.
        /// </summary>
        int position = -1;

        public bool MoveNext()
        {
            position++;
            return (position < tlvitems.Count);
        }

        public void Reset()
        {
            position = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                if ((position >= 0) && (position < tlvitems.Count)) return tlvitems[position];
                else return null;
            }
        }

        /// <summary>
        /// Returns a fresh TLVItems over the same lists with its own cursor at -1, so each foreach
        /// starts at the first item without moving this object's position.
        /// </summary>
        new public IEnumerator GetEnumerator()
        {
            return new TLVItems(Tlv, embeddedobjects, tlvitems);
        }

        /// <summary>
        /// Returns null instead of throwing when i is out of range, e.g. i = 3 on a list of three
        /// items.
        /// </summary>
        public TLVItem this[int i] { get
            {
                if (i >= 0 && i < tlvitems.Count) return tlvitems[i];
                return null;
            }
        }

        /// <summary>
        /// A ListViewItem already in the list view is cloned before adding, because WinForms will
        /// not add an item that already belongs to a ListView; callers must use the returned item,
        /// which may not be lvi. After the base add, the item is wrapped, stored, given its
        /// controls and the order arrays are refreshed.
        /// </summary>
        public override ListViewItem Add(ListViewItem lvi)
        {
            ListViewItem t = lvi;
            foreach (ListViewItem e in Tlv.Items)
            {
                if (e == lvi)
                {
                    t = (ListViewItem)lvi.Clone();
                    break;
                }
            }
            base.Add(t);
          
            TLVItem TI = new TLVItem(t, Tlv, embeddedobjects, tlvitems);
            tlvitems.Add(TI);
            Tlv.addControlsToItem(t);
            Tlv.updateOrderArrays();
            return t;
        }

        /// <summary>
        /// A TLVItem already in the list is copied, which clones its ListViewItem, so one wrapper
        /// is not stored twice. The ListViewItem goes in through Tlv.Items, then update rebuilds
        /// SubItems and the list references for it, filling the fields left empty by the
        /// string-array constructor.
        /// </summary>
        public TLVItem Add(TLVItem TLVI)
        {
            TLVItem t = TLVI;
            foreach (TLVItem e in tlvitems)
            {
                if (TLVI == e)
                {
                    t = new TLVItem(TLVI);
                    break;
                }
            }
            Tlv.Items.Add(t.LvItem);
            t.update(t.LvItem, Tlv, embeddedobjects, tlvitems);
            tlvitems.Add(t);
  
            Tlv.addControlsToItem(t.LvItem);
            Tlv.updateOrderArrays();
            return t;
        }

        /// <summary>
        /// Matches by reference against the list view's TlvItems list and returns null when no
        /// wrapper holds lvi.
        /// </summary>
        public TLVItem GetTLVItem (ListViewItem lvi)
        {
            foreach (TLVItem t in Tlv.TlvItems.ListTlvitems) if (lvi == t.LvItem) return t;
            return null;
        }
    }
  
    /// <summary>
    /// Pairs a ListViewItem with its TLVSubitems and with the lists of the list view that holds it.
    /// </summary>
    public class TLVItem
    {
        GallavoListView Tlv;
        public ListViewItem LvItem;
        List<EmbeddedObject> embeddedobjects;
        List<TLVItem> tlvitems = null;
        public TLVSubitems SubItems = null;


        /// <summary>
        /// Clones the ListViewItem but keeps the source's SubItems object, which still refers to
        /// the source item, until update replaces it.
        /// </summary>
        public TLVItem(TLVItem tlvitem)
        {
            Tlv = tlvitem.Tlv;
            LvItem = (ListViewItem)tlvitem.LvItem.Clone();
            SubItems = tlvitem.SubItems;
            embeddedobjects = tlvitem.embeddedobjects;
            tlvitems = tlvitem.tlvitems;
        }
        public TLVItem(ListViewItem lvi, GallavoListView tlv, List<EmbeddedObject> _embeddedobjects, List<TLVItem> _tlvitems)
        {
            Tlv = tlv;
            LvItem = lvi;
            SubItems = new TLVSubitems(LvItem, _embeddedobjects, Tlv);
            embeddedobjects = _embeddedobjects;
            tlvitems = _tlvitems;
        }

        /// <summary>
        /// Leaves Tlv, SubItems and the lists null, so Index is -1 until the item goes through
        /// TLVItems.Add and update fills them in.
        /// </summary>
        public TLVItem(string[] data)
        {
           LvItem = new ListViewItem(data);
        }

        public void update(ListViewItem lvi, GallavoListView tlv, List<EmbeddedObject> _embeddedobjects, List<TLVItem> _tlvitems)
        {
            Tlv = tlv;
            LvItem = lvi;
            SubItems = new TLVSubitems(LvItem, _embeddedobjects, Tlv);
            embeddedobjects = _embeddedobjects;
            tlvitems = _tlvitems;
        }

        /// <summary>
        /// Position in the tlvitems list found by reference search, or -1 when the item has no list
        /// or is not in it.
        /// </summary>
        public int Index
        {
            get
            {
                if (tlvitems != null)
                {
                    return tlvitems.IndexOf(this);
                }
                else return -1;
            }
        }
    }

    public class TLVSubitems : ListViewItem.ListViewSubItemCollection, IEnumerator
    {
        readonly ListViewItem Lvi;
        readonly GallavoListView Tlv;
        readonly List<TLVSubitem> tlvsubitems;
        readonly List<EmbeddedObject> embeddedobjects;

        /// <summary>
        /// Without a list, one TLVSubitem is made for each existing subitem with columns 0, 1, 2
        /// and so on, so an item with three subitems gets three entries; with a list, as from
        /// GetEnumerator, that list is reused and nothing is built.
        /// </summary>
        public TLVSubitems(ListViewItem lvi, List<EmbeddedObject> _embeddedobjects, GallavoListView tlv, List<TLVSubitem> _tlvsubitems = null) : base(lvi)
        {
            Lvi = lvi;
            Tlv = tlv;
            embeddedobjects = _embeddedobjects;
            if(_tlvsubitems == null)
            {
                tlvsubitems = new List<TLVSubitem>();
            }
            else
            {
                tlvsubitems = _tlvsubitems;
            }

            if (_tlvsubitems == null)
            {
                int column = 0;
                foreach (ListViewItem.ListViewSubItem subitem in lvi.SubItems)
                {
                    TLVSubitem ts = new TLVSubitem(Tlv, embeddedobjects, Lvi, column, tlvsubitems);
                    tlvsubitems.Add(ts);
                    column++;
                }
            }                
        }

        /// <summary>
        /// Picture boxes are disposed before the lists are emptied, since afterwards no wrapper
        /// holds them.
        /// </summary>
        public void Clear()
        {
            foreach (TLVSubitem t in tlvsubitems)
            {
                if (t.pb != null && !t.pb.IsDisposed) t.pb.Dispose();
            }
            Lvi.SubItems.Clear();
            tlvsubitems.Clear();
        }

        int position = -1;

        public bool MoveNext()
        {
            position++;
            return (position < tlvsubitems.Count);
        }

        public void Reset()
        {
            position = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <summary>
        /// Prefers the subitem whose OriginalColumn equals the cursor position and falls back to
        /// the entry at that position in the list.
        /// </summary>
        public TLVSubitem Current
        {
            get
            {
                if ((position >= 0) && (position < tlvsubitems.Count))
                {
                    foreach (TLVSubitem t in tlvsubitems)
                    {
                        if(position == t.OriginalColumn) return t;
                    }
                    return tlvsubitems[position];
                }
                else return null;
            }
        }

        /// <summary>
        /// Fresh wrapper over the same subitem list with its own cursor at -1.
        /// </summary>
        new public IEnumerator GetEnumerator()
        {
            return new TLVSubitems(Lvi, embeddedobjects, Tlv, tlvsubitems);
        }

        public List<TLVSubitem> ListTlvsubitems { get { return tlvsubitems; } }

        /// <summary>
        /// Looks up by original column, not list position, and returns null when no subitem has
        /// that column.
        /// </summary>
        public TLVSubitem this [int i] {get
            {
                foreach (TLVSubitem si in tlvsubitems)
                {
                    if (si.OriginalColumn == i) return si;
                }
                if (i < Lvi.SubItems.Count)
                {
                }
                return null;
            } }
    }

    /// <summary>
    /// Holds one cell: its subitem, its item, the column it was made for, and an optional
    /// PictureBox showing an image from the list view's image list.
    /// </summary>
    public class TLVSubitem
    {
        readonly ListViewItem.ListViewSubItem lvSubItem;
        readonly ListViewItem lvItem;
        readonly GallavoListView Tlv;
        readonly int originalColumn;
        readonly List<EmbeddedObject> embeddedobjects;
        public PictureBox pb = null;
        int _ImageIndex = -1;

        /// <summary>
        /// The cell is bound only when column equals the number of subitems already listed and no
        /// listed subitem has that column; otherwise the constructor returns with its fields unset.
        /// The TLVSubitems constructor meets this by adding in column order.
        /// </summary>
        public TLVSubitem(GallavoListView tlv, List<EmbeddedObject> _embeddedobjects, ListViewItem lvi, int column, List<TLVSubitem> tlvsubitems)
        {
            if (tlvsubitems.Count != column) return;
            foreach(TLVSubitem si in tlvsubitems)
            {
                if (si.originalColumn == column) return;
            }
            lvSubItem = lvi.SubItems[column];
            Tlv = tlv;
            lvItem = lvi;
            originalColumn = column;
            embeddedobjects = _embeddedobjects;
        }

        /// <summary>
        /// Computed by the list view from the item and original column on each read.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return Tlv.getSubItmBound(lvItem, originalColumn);
            }
        }



        /// <summary>
        /// With five images: setting 2 with no picture box creates a hidden one, wires its mouse,
        /// key and double-click events to the list view and adds it to the list view's controls;
        /// setting 3 then swaps the image; setting -1 removes and disposes it. The value is stored
        /// and the list view repainted in every case.
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return _ImageIndex;
            }
            set
            {
                if (pb != null && _ImageIndex >= 0 && _ImageIndex < Tlv.gallavoImageList.Images.Count && value >= 0 && value < Tlv.gallavoImageList.Images.Count)
                {
                    pb.Image = Tlv.gallavoImageList.Images[value];
                    pb.Visible = false;
                }
                else if((_ImageIndex < 0 || pb == null) && value >= 0 && value < Tlv.gallavoImageList.Images.Count)
                {
                    pb = new PictureBox();
                    pb.Image = Tlv.gallavoImageList.Images[value];
                    pb.Visible = false;
                    pb.MouseDown += new MouseEventHandler(Tlv.pictureBoxObject_Click);
                    pb.KeyDown += new KeyEventHandler(Tlv.d_OnGallavoKeyDown);
                    pb.DoubleClick += new EventHandler(Tlv.ListView_DoubleClick);
                    Tlv.Controls.Add(pb);
                    Tlv.setPictureBoxProperties(pb, this);
                }
                else if (pb != null && value < 0)
                {
                    if(Tlv.Controls.Contains(pb)) Tlv.Controls.Remove(pb);
                    pb.Dispose();
                    pb = null;
                }
                _ImageIndex = value;
                Tlv.Invalidate();
            }
        }

        public ListViewItem.ListViewSubItem LvSubItem { get { return lvSubItem; } }
        public ListViewItem LvItem { get { return lvItem; } }
        /// <summary>
        /// Found by searching the list view's item wrappers on each read.
        /// </summary>
        public TLVItem TlvItem { get { return Tlv.TlvItems.GetTLVItem(LvItem); } }

        public int OriginalColumn { get { return originalColumn; } }

        public int Index { get { return originalColumn; } }
        /// <summary>
        /// The setter finds the control embedded at this item and column, writes the text, and only
        /// when a control was found passes it to d_OnCancel with the activated signal.
        /// </summary>
        public string Text
        {
            get
            {
                return LvSubItem.Text;
            }
            set
            {
                Control control = null;
                foreach (EmbeddedObject embed in embeddedobjects)
                {
                    if (embed.item == LvItem && embed.column == originalColumn)
                    {
                        control = embed.control;
                        break;
                    }
                }
                LvSubItem.Text = value;
                if (control != null) Tlv.d_OnCancel(control, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.activated);
            }
        }

        /// <summary>
        /// True only when the cell has an embedded CheckBox and its text is exactly "True"; setting
        /// it on a cell without a CheckBox blanks the text instead of storing the value.
        /// </summary>
        public bool Checked
        {
            get
            {
                Control control = null;
                foreach (EmbeddedObject embed in embeddedobjects)
                {
                    if (embed.item == LvItem && embed.column == originalColumn)
                    {
                        control = embed.control;
                        break;
                    }
                }
                if (control == null || !(control is CheckBox)) return false;
                return (LvSubItem.Text == "True") ? true : false;
            }
            set
            {
                Control control = null;
                foreach (EmbeddedObject embed in embeddedobjects)
                {
                    if (embed.item == LvItem && embed.column == originalColumn)
                    {
                        control = embed.control;
                        break;
                    }
                }
                if (control == null || !(control is CheckBox))
                {
                    LvSubItem.Text = "";
                }
                else
                {
                    LvSubItem.Text = value ? "True" : "False";
                    if (control != null) Tlv.d_OnCancel(control, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.activated);
                }
            }
        }
        /// <summary>
        /// Returns 0 when the cell has no embedded NumericUpDown or its text does not convert, e.g.
        /// "abc"; setting it on a cell without a NumericUpDown blanks the text.
        /// </summary>
        public decimal Value
        {
            get
            {
                Control control = null;
                foreach (EmbeddedObject embed in embeddedobjects)
                {
                    if (embed.item == LvItem && embed.column == originalColumn)
                    {
                        control = embed.control;
                        break;
                    }
                }
                if (control == null || !(control is NumericUpDown)) return 0;
                try
                {
                    // Convert.ToDecimal parses with the current culture, so "3.5" gives 3.5 only
                    // where the dot is the decimal separator.
                    return Convert.ToDecimal(LvSubItem.Text);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                Control control = null;
                foreach (EmbeddedObject embed in embeddedobjects)
                {
                    if (embed.item == LvItem && embed.column == originalColumn)
                    {
                        control = embed.control;
                        break;
                    }
                }
                if (control == null || !(control is NumericUpDown))
                {
                    LvSubItem.Text = "";
                }
                else
                {
                    LvSubItem.Text = value.ToString();
                    if (control != null) Tlv.d_OnCancel(control, EventArgs.Empty, GallavoListView.clearIncompleteEditSignal.activated);
                }
            }
        }
    }

    public class SIEventArgs
    {
        public ListViewItem.ListViewSubItem subItem;
        public int subItemIndex;
    }

    /// <summary>
    /// Item and subitem indices are carried both as stored and as reordered, plus a cancelled flag.
    /// </summary>
    public class TlvSIEventArgs
    {
        public TLVItem item;
        public int itemindex;
        public int reorderedItemindex;
        public TLVSubitem subItem;
        public int subItemIndex;
        public int reorderedSubItemIndex;
        public bool cancelled;
    }

    /// <summary>
    /// Same fields as TlvSIEventArgs without the cancelled flag.
    /// </summary>
    public class TlvSIEventArgsNC
    {
        public TLVItem item;
        public int itemindex;
        public int reorderedItemindex;
        public TLVSubitem subItem;
        public int subItemIndex;
        public int reorderedSubItemIndex;
    }

    /// <summary>
    /// Same fields as TlvSIEventArgsNC plus the isGallavoCustomControl flag.
    /// </summary>
    public class TlvSIEventArgsNCisTC
    {
        public TLVItem item;
        public int itemindex;
        public int reorderedItemindex;
        public TLVSubitem subItem;
        public int subItemIndex;
        public int reorderedSubItemIndex;
        public bool isGallavoCustomControl;
    }

    public class ItemEventArgs
    {
        public ListViewItem item;
        public int listeditemindex;
        public ListViewItem.ListViewSubItem subItem;
        public int listedsubItemIndex;
        public Control sender;
    }

    public class PBTlvSIEventArgs
    {
        public TLVItem item;
        public int itemindex;
        public TLVSubitem subItem;
        public int subItemIndex;
        public PictureBox pictureBox;
    }

    /// <summary>
    /// Links a control to a cell; the Text, Checked and Value accessors find it by comparing item
    /// by reference and column with OriginalColumn, and TLVItems.Clear disposes control,
    /// originalcontrol and clickcontrol.
    /// </summary>
    public class EmbeddedObject
    {
        public ListViewItem item;
        public TLVItem tlvitem;
        public TLVSubitem tlvsubitem;
        public int column;
        public int row;
        public Control control;
        public Control originalcontrol;
        public Control clickcontrol = null;
    }

    /// <summary>
    /// Carries the vertical and horizontal scroll positions as event data.
    /// </summary>
    public class TlvScrollEventArgs : EventArgs
    {
        public int verticalScrollPosition;
        public int horizontalScrollPosition;
    }
}
