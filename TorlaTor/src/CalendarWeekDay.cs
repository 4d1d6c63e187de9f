/*
 * One day of the week view. It holds its date, a list of database events that SortDbaseReadItem
 * orders with their default comparison, and, if any, the local holiday name Nager.Date gives for
 * that date in the calendar's country. Each instance adds itself to the static calendarweekdaylist
 * on construction. getThisDate searches that list by year, month and day, and
 * ClearCalendarWeekDayList empties it before a new week is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorlaTor
{
    class CalendarWeekDay
    {
       
        private DateTime datetime = new DateTime();
        
        private string holiday = "";

        private List<DbaseReadEvent> dbasereaditem = new List<DbaseReadEvent>();

        public CalendarWeekDay(StickCalendar scal, DateTime _datetime)
        {
            datetime = _datetime;
            // The list accepts duplicates and getThisDate returns the first match, so a list that
            // is not cleared keeps serving day objects from an earlier week.
            calendarweekdaylist.Add(this);
            if (Nager.Date.DateSystem.IsPublicHoliday(_datetime, scal.CountryCode))
            {
                var publicholidaystodays = Nager.Date.DateSystem.GetPublicHoliday(_datetime.Year, scal.CountryCode);
                var publicholidays = publicholidaystodays.ToList();
                foreach (var publicholiday in publicholidays)
                {
                    // The yyyy-MM-dd comparison ignores the time. Without a break, the last
                    // holiday on the date sets the name.
                    if (publicholiday.Date.ToString("yyyy-MM-dd") == _datetime.ToString("yyyy-MM-dd"))
                    {
                        holiday = publicholiday.LocalName;
                    }
                }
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

        public static List<CalendarWeekDay> calendarweekdaylist = new List<CalendarWeekDay>();

        public static void ClearCalendarWeekDayList()
        {
            calendarweekdaylist.Clear();
        }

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
        public static CalendarWeekDay getThisDate(DateTime datetime)
        {
            foreach (CalendarWeekDay _calendarweekdaystick in calendarweekdaylist)
            {
                if (((_calendarweekdaystick.datetime.Year == datetime.Year) && (_calendarweekdaystick.datetime.Month == datetime.Month) && (_calendarweekdaystick.datetime.Day == datetime.Day)))
                {
                    return _calendarweekdaystick;
                }
            }
            return null;
        }
    }
}
