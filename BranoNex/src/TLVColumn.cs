/*
 * Keeps a list of TLVColumn wrappers in step with the column headers of a GallavoListView, so each
 * header also carries a sort type. TLVColumns adds each header to the base collection first and
 * then wraps the header it just created, so wrapper i matches header i. Clear empties both lists
 * together so they stay in step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BranoNex
{
    public class TLVColumns : ListView.ColumnHeaderCollection, System.Collections.IEnumerator
    {
        List<TLVColumn> lcol = new List<TLVColumn>();
        private readonly GallavoListView Tlv;

        public TLVColumns(GallavoListView tlv) : base(tlv) { Tlv = tlv; }

        public void Clear()
        {
            lcol.Clear();
            base.Clear();
        }

        /// <summary>
        /// Cursor shared by MoveNext and the enumerator's Current; it starts before the first
        /// column and needs Reset before a second pass.
        /// </summary>
        int position = -1;

        public bool MoveNext()
        {
            position++;
            return (position < lcol.Count);
        }

        public void Reset()
        {
            position = -1;
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                if ((position >= 0) && (position < lcol.Count)) return lcol[position];
                else return null;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when i is outside the wrapper list.
        /// </summary>
        public TLVColumn this[int i] { get
            {
                if (i >= 0 && i < lcol.Count) return lcol[i];
                return null;
            }
        }

        /// <summary>
        /// Count is read after base.Add, so base[Count - 1] is the header just added; e.g. with two
        /// columns already present the new header is at index 2.
        /// </summary>
        public new void Add(string colheader)
        {
            base.Add(colheader);
            lcol.Add(new TLVColumn(Tlv, base[Count - 1]));
        }
    }

    public class TLVColumn
    {
        public ColumnHeader LvColumn;
        sorttype _sorttype;

        private readonly GallavoListView Tlv;

        public TLVColumn(GallavoListView tlv, ColumnHeader header)
        {
            Tlv = tlv;
            SortType = sorttype.stAlphabetical;
            LvColumn = header;
        }



        public sorttype SortType { get { return _sorttype; } set { _sorttype = value; } }

        public enum sorttype {stDecimal, stInteger, stLong, stDate, stAlphabetical, stNoLibrarySort, SortColorAsc}
    }



}
