// Stand-in for Nager.Date, which NuGet does not serve here: only the members the calendar calls.
// The dates and names come from the PublicHoliday package.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nager.Date
{
    public enum CountryCode { NZ = 170 }

    public class PublicHoliday
    {
        public DateTime Date { get; set; }
        public string LocalName { get; set; }
    }

    public static class DateSystem
    {
        public static bool IsPublicHoliday(DateTime date, CountryCode countryCode)
        {
            return GetPublicHoliday(date.Year, countryCode).Any(h => h.Date == date.Date);
        }

        public static IEnumerable<PublicHoliday> GetPublicHoliday(int year, CountryCode countryCode)
        {
            if (countryCode != CountryCode.NZ)
                throw new NotSupportedException("Only New Zealand holidays are known: " + countryCode);
            return new global::PublicHoliday.NewZealandPublicHoliday().PublicHolidaysInformation(year)
                .Select(h => new PublicHoliday { Date = h.HolidayDate.Date, LocalName = h.Name });
        }
    }
}
