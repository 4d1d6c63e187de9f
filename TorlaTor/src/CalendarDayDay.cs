/*
 * Represents one day of the day view. Each instance records its date, a list of database events
 * and, if Nager.Date reports a public holiday on that date in the calendar's country, the
 * holiday's local name. Every constructed instance appends itself to the shared static list.
 * getThisDate searches that list by year, month and day, and callers empty it with
 * ClearCalendarDayDayList before building a new set of days.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorlaTor
{
    class CalendarDayDay
    {
        private StickCalendar stickcalendar = null;
        private DateTime datetime = new DateTime();
        private string holiday = "";

        private List<DbaseReadEvent> dbasereaditem = new List<DbaseReadEvent>(); 

        public CalendarDayDay(StickCalendar scal,DateTime _datetime)
        {
            this.datetime = _datetime;
            // Registration happens even when the date is not a holiday. Because getThisDate
            // returns the first match, a day built twice without clearing the list is found as its
            // earlier copy.
            calendardaydaylist.Add(this);
            if (Nager.Date.DateSystem.IsPublicHoliday(_datetime, scal.CountryCode))
            {
                var publicholidaystodays = Nager.Date.DateSystem.GetPublicHoliday(_datetime.Year, scal.CountryCode);
                var publicholidays = publicholidaystodays.ToList();
                foreach (var publicholiday in publicholidays)
                {
                    // Dates are compared as yyyy-MM-dd strings, so the time of day is ignored. The
                    // loop does not stop at a match, so if two holidays share the date, the last
                    // one's name is kept.
                    if (publicholiday.Date.ToString("yyyy-MM-dd")==_datetime.ToString("yyyy-MM-dd"))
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

        public static List<CalendarDayDay> calendardaydaylist = new List<CalendarDayDay>();
        
        public static void ClearCalendarDayDayList()
        {
            calendardaydaylist.Clear();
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
        public static CalendarDayDay getThisDate(DateTime datetime)
        {
            foreach (CalendarDayDay _calendardaydaystick in calendardaydaylist) {
                if (((_calendardaydaystick.datetime.Year == datetime.Year) && (_calendardaydaystick.datetime.Month == datetime.Month) && (_calendardaydaystick.datetime.Day == datetime.Day))) {
                    return _calendardaydaystick;
                }
            }
            return null;
        }
    }
}
