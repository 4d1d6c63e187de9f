/*
 * Sorts ListView rows by the text of one sub item column, read as a date, decimal, int or long
 * according to the column's sort type, or compared as plain strings. ListViewItemComparer keeps
 * the column index, direction and type, which callers set before the comparer is used; Compare
 * reads all three on every call. It parses through DataParseUtility, whose methods return MinValue
 * or zero instead of throwing. When both values fall to that fallback, the raw text decides the
 * order instead.
 */
namespace BranoNex
{
    using System;
    using System.Collections;
    using System.Windows.Forms;

    /// <summary>
    /// implement the IComparer interface on a ListViewItem based on a TLV style
    /// used to provide date, numeric and alphabetical sorts on a column
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        /// <summary>
        /// Indexes SubItems of both items, so it must be a valid column for every item compared, or
        /// the SubItems indexer throws.
        /// </summary>
        private int _columnIndex;
        private SortOrder _sortDirection;
        private TLVColumn.sorttype _columnType;

        public int ColumnIndex
        {
            get
            {
                return _columnIndex;
            }
            set
            {
                _columnIndex = value;
            }
        }

        public SortOrder SortDirection
        {
            get
            {
                return _sortDirection;
            }
            set
            {
                _sortDirection = value;
            }
        }

        public TLVColumn.sorttype ColumnType
        {
            get
            {
                return _columnType;
            }
            set
            {
                _columnType = value;
            }
        }

        public ListViewItemComparer()
        {
            // With None, Compare returns ascending order; only Descending negates the result.
            _sortDirection = SortOrder.None;
        }

        public int Compare(object x, object y)
        {
            ListViewItem xx = x as ListViewItem;
            ListViewItem yy = y as ListViewItem;
            int returnVal;

            // Arguments that are null or not ListViewItem sort before real items, and two such
            // arguments count as equal.
            if (xx == null && yy == null)
            {
                return 0;
            }
            else if (xx == null)
            {
                return -1;
            }
            else if (yy == null)
            {
                return 1;
            }

            // Compare the two items
            switch (ColumnType)
            {
                case TLVColumn.sorttype.stDate:
                    DateTime xdt = DataParseUtility.ParseDate(xx.SubItems[ColumnIndex].Text);
                    DateTime ydt = DataParseUtility.ParseDate(yy.SubItems[ColumnIndex].Text);
                    // Both MinValue means neither text read as a date, e.g. "n/a" against "", so
                    // ordinal-culture string order is used; a single unreadable date is MinValue
                    // and sorts before every real date.
                    if (xdt == DateTime.MinValue && ydt == DateTime.MinValue)
                    {
                        returnVal = String.Compare(xx.SubItems[ColumnIndex].Text, yy.SubItems[ColumnIndex].Text);
                    }
                    else
                        returnVal = DateTime.Compare(xdt, ydt);
                    break;
                case TLVColumn.sorttype.stDecimal:
                    // "$" and "," are stripped first, so "$1,250.50" parses as 1250.50 and sorts
                    // after "99". Unreadable text and a real "0" both give zero, so "0" against
                    // "abc" falls back to string order.
                    decimal xd = DataParseUtility.ParseDecimal(xx.SubItems[ColumnIndex].Text.Replace("$", String.Empty).Replace(",", String.Empty));
                    decimal yd = DataParseUtility.ParseDecimal(yy.SubItems[ColumnIndex].Text.Replace("$", String.Empty).Replace(",", String.Empty));
                    if (xd == 0 && yd == 0)
                    {
                        returnVal = String.Compare(xx.SubItems[ColumnIndex].Text, yy.SubItems[ColumnIndex].Text);
                    }
                    else
                        returnVal = Decimal.Compare(xd, yd);
                    break;
                case TLVColumn.sorttype.stInteger:
                    // Text is parsed unchanged here, so "1,000" gives 0 from ParseInt and sorts as
                    // zero.
                    int xi = DataParseUtility.ParseInt(xx.SubItems[ColumnIndex].Text);
                    int yi = DataParseUtility.ParseInt(yy.SubItems[ColumnIndex].Text);
                    if (xi == 0 && yi == 0)
                    {
                        returnVal = String.Compare(xx.SubItems[ColumnIndex].Text, yy.SubItems[ColumnIndex].Text);
                    }
                    else
                        returnVal = xi.CompareTo(yi);
                    break;
                case TLVColumn.sorttype.stLong:
                    long xl = DataParseUtility.ParseLong(xx.SubItems[ColumnIndex].Text);
                    long yl = DataParseUtility.ParseLong(yy.SubItems[ColumnIndex].Text);
                    if (xl == 0 && yl == 0)
                    {
                        returnVal = String.Compare(xx.SubItems[ColumnIndex].Text, yy.SubItems[ColumnIndex].Text);
                    }
                    else
                        returnVal = xl.CompareTo(yl);
                    break;
                case TLVColumn.sorttype.stAlphabetical:
                    returnVal = String.Compare(xx.SubItems[ColumnIndex].Text, yy.SubItems[ColumnIndex].Text);
                    break;
                // Any other sort type makes every pair equal, which leaves the order to the sort
                // that calls this comparer.
                default:
                    returnVal = 0;
                    break;
            }

            // Determine whether the sort order is descending.
            if (SortDirection == SortOrder.Descending)
            {
                // Invert the value returned by String.Compare.
                return -returnVal;
            }
            else
            {
                return returnVal;
            }
        }
    }

    /// <summary>
    /// utility functions to parse the data in a subitem according to sortorder and coltype
    /// </summary>
    public static class DataParseUtility
    {
        /// <summary>
        /// Convert.ToDateTime uses the current culture, so the same text can parse differently, or
        /// fall to MinValue, on another machine.
        /// </summary>
        public static DateTime ParseDate(string input)
        {
            DateTime output;
            // Null input gives MinValue from Convert itself; text that does not parse throws and
            // is caught, giving MinValue too, so Compare sees one value for both.
            try
            {
                output = Convert.ToDateTime(input);
            }
            catch
            {
                output = DateTime.MinValue;
            }
            return output;
        }

        public static decimal ParseDecimal(string input)
        {
            decimal output;
            // Uses current culture separators, which is why Compare strips "," before calling
            // this; a failed parse returns Decimal.Zero.
            try
            {
                output = Convert.ToDecimal(input);
            }
            catch
            {
                output = Decimal.Zero;
            }
            return output;
        }

        public static int ParseInt(string input)
        {
            int output;
            // Overflow, such as "3000000000", throws and is caught like bad format, so it returns
            // 0 and sorts with empty cells.
            try
            {
                output = Convert.ToInt32(input);
            }
            catch
            {
                output = 0;
            }
            return output;
        }

        public static long ParseLong(string input)
        {
            long output;
            try
            {
                output = Convert.ToInt64(input);
            }
            catch
            {
                output = 0;
            }
            return output;
        }
    }
}
