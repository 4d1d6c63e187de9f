// Stand-in for Google.Apis.Calendar.v3, which NuGet does not serve here, and for the calendar
// server, which these machines cannot reach: only what the quickstart sample uses. Execute reads
// the calendar's events, in the API's JSON form, from the file that the environment setting
// CALENDAR_EVENTS_FILE names (events.json by default) and applies the request to them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Newtonsoft.Json;

namespace Google.Apis.Calendar.v3
{
    public class CalendarService
    {
        public CalendarService(BaseClientService.Initializer initializer)
        {
            Events = new EventsResource();
        }

        public EventsResource Events { get; }

        public class Scope
        {
            public const string CalendarReadonly = "https://www.googleapis.com/auth/calendar.readonly";
        }
    }

    public class EventsResource
    {
        public ListRequest List(string calendarId)
        {
            return new ListRequest();
        }

        public class ListRequest
        {
            public enum OrderByEnum { StartTime }

            public DateTime? TimeMin { get; set; }
            public bool? ShowDeleted { get; set; }
            public bool? SingleEvents { get; set; }
            public int? MaxResults { get; set; }
            public OrderByEnum? OrderBy { get; set; }

            public Events Execute()
            {
                string file = Environment.GetEnvironmentVariable("CALENDAR_EVENTS_FILE") ?? "events.json";
                IEnumerable<Event> items = JsonConvert.DeserializeObject<Events>(File.ReadAllText(file)).Items ?? new List<Event>();
                if (ShowDeleted != true)
                    items = items.Where(e => e.Status != "cancelled");
                if (TimeMin.HasValue)
                    items = items.Where(e => e.Start.When >= TimeMin.Value);
                if (OrderBy == OrderByEnum.StartTime)
                    items = items.OrderBy(e => e.Start.When);
                if (MaxResults.HasValue)
                    items = items.Take(MaxResults.Value);
                return new Events { Items = items.ToList() };
            }
        }
    }
}

namespace Google.Apis.Calendar.v3.Data
{
    public class Events
    {
        public IList<Event> Items { get; set; }
    }

    public class Event
    {
        public string Summary { get; set; }
        public string Status { get; set; }
        public EventDateTime Start { get; set; }
    }

    /// <summary>
    /// DateTime for a timed event, Date (yyyy-MM-dd) for an all-day one.
    /// </summary>
    public class EventDateTime
    {
        public DateTime? DateTime { get; set; }
        public string Date { get; set; }

        internal DateTime When => DateTime ?? System.DateTime.Parse(Date);
    }
}
