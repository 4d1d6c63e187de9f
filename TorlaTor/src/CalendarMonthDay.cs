/*
 * One day cell of the month view. It stores its date, a list of database events, a found flag that
 * callers set, and the local name of any public holiday on that date as reported by Nager.Date for
 * the calendar's country. Each constructed instance adds itself to the static
 * calendarmonthdaylist, which getThisDate searches and ClearCalendarMonthDayList empties.
 * CellBounds links the day to its drawn cell by looking it up in RenderMonth.monthdaybounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Nager.Date;

namespace TorlaTor
{
    class CalendarMonthDay
    {
        private DateTime datetime = new DateTime();
        private bool found = false;
        private string holiday = "";

        private List<DbaseReadEvent> dbasereaditem = new List<DbaseReadEvent>();

        public CalendarMonthDay(StickCalendar scal, DateTime _datetime)
        {
            datetime = _datetime;
            // The list is never checked for an existing entry. Callers must clear it before
            // rebuilding a month, or getThisDate will return the older object for a repeated date.
            calendarmonthdaylist.Add(this);
            if (Nager.Date.DateSystem.IsPublicHoliday(_datetime, scal.CountryCode))
            {
                var publicholidaystodays = Nager.Date.DateSystem.GetPublicHoliday(_datetime.Year, scal.CountryCode);
                var publicholidays = publicholidaystodays.ToList();
                foreach (var publicholiday in publicholidays)
                {
                    // Matches by yyyy-MM-dd text, ignoring the time. With no break, a later
                    // holiday entry on the same date overwrites an earlier name.
                    if (publicholiday.Date.ToString("yyyy-MM-dd") == _datetime.ToString("yyyy-MM-dd"))
                    {
                        holiday = publicholiday.LocalName;
                    }
                }
            }
        }

        public bool Found
        {
            get { return found; }
            set { found = value; }
        }

        public static void ClearCalendarMonthDayList()
        {
            calendarmonthdaylist.Clear();
        }

        public void ClearItemList()
        {
            this.dbasereaditem.Clear();
        }

        /// <summary>
        /// Returns the first bound whose date text equals this day's, so times of day do not affect
        /// the match. Returns null when the month view holds no bound for the day, for example
        /// after monthdaybounds has been cleared.
        /// </summary>
        public CellBounds CellBounds
        {
            get
            {
                foreach (CellBounds monthdaybound in RenderMonth.monthdaybounds)
                {
                    if (monthdaybound.Datetime.ToString("yyyy-MM-dd") == datetime.ToString("yyyy-MM-dd"))
                    {
                        return monthdaybound;
                    }
                }
                return null;
            }
        }
        public string Holiday
        {
            get { return holiday; }
        }
        public DateTime Datetime
        {
            get { return datetime; }
        }

        public static List<CalendarMonthDay> calendarmonthdaylist = new List<CalendarMonthDay>();

        public List<DbaseReadEvent> DbaseReadItem
        {
            get { return dbasereaditem; }
            set { dbasereaditem = value; }
        }
        public void SortDbaseReadItem()
        {
            dbasereaditem.Sort();
        }
        // Loop through our List object and find the day
        // with the matching date, return it to the caller.
        public static CalendarMonthDay getThisDate(DateTime datetime)
        {
            foreach (CalendarMonthDay _calendarmonthdaystick in calendarmonthdaylist)
            {
                if (((_calendarmonthdaystick.datetime.Year == datetime.Year) && (_calendarmonthdaystick.datetime.Month == datetime.Month) && (_calendarmonthdaystick.datetime.Day == datetime.Day)))
                {
                    return _calendarmonthdaystick;
                }
            }
            return null;
        }
    }
}
