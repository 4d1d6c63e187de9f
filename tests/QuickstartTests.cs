/*
 * Runs the console calendar sample with its output captured. Each test gets a temporary working
 * directory holding credentials.json, a token.json folder with a stored token, and an events.json
 * file named by CALENDAR_EVENTS_FILE. xUnit builds a new instance for each test, so the
 * constructor prepares a fresh folder, and Dispose restores the working directory and the variable
 * and then deletes the folder. Run swaps the console streams, calls TestProg and puts the streams
 * back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Apis.Calendar.v3;
using TestingCode;
using Xunit;

/// <summary>
/// The console sample against a calendar file on this machine, signed in with a stored token.
/// </summary>
public class QuickstartTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "quickstart" + Guid.NewGuid().ToString("N"));
    readonly string oldfolder = Environment.CurrentDirectory;

    public QuickstartTests()
    {
        // token.json is a folder; the stored token goes in a file whose name is the response type
        // plus the user key "user".
        Directory.CreateDirectory(Path.Combine(folder, "token.json"));
        File.WriteAllText(Path.Combine(folder, "credentials.json"), "{\"installed\":{\"client_id\":\"test.apps.example\",\"client_secret\":\"secret\",\"auth_uri\":\"https://accounts.example/auth\",\"token_uri\":\"https://oauth2.example/token\",\"redirect_uris\":[\"http://localhost\"]}}");
        // Issued now with an hour's lifetime, so the stored token is current when the sample
        // starts.
        File.WriteAllText(Path.Combine(folder, "token.json", "Google.Apis.Auth.OAuth2.Responses.TokenResponse-user"),
            "{\"access_token\":\"access\",\"token_type\":\"Bearer\",\"expires_in\":3600,\"refresh_token\":\"refresh\",\"scope\":\"" + CalendarService.Scope.CalendarReadonly + "\",\"IssuedUtc\":\"" + DateTime.UtcNow.ToString("o") + "\"}");
        Environment.SetEnvironmentVariable("CALENDAR_EVENTS_FILE", Path.Combine(folder, "events.json"));
        // Relative names such as credentials.json now point into folder.
        Environment.CurrentDirectory = folder;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = oldfolder;
        Environment.SetEnvironmentVariable("CALENDAR_EVENTS_FILE", null);
        Directory.Delete(folder, true);
    }

    static string Event(string summary, DateTime start, string status = "confirmed") =>
        "{\"summary\":\"" + summary + "\",\"status\":\"" + status + "\",\"start\":{\"dateTime\":\"" + start.ToString("yyyy-MM-ddTHH:mm:ssK") + "\"}}";

    void WriteEvents(IEnumerable<string> events) =>
        File.WriteAllText(Path.Combine(folder, "events.json"), "{\"kind\":\"calendar#events\",\"items\":[" + string.Join(",", events) + "]}");

    static string[] Run()
    {
        TextWriter stdout = Console.Out;
        TextReader stdin = Console.In;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // An empty reader makes any console read get end of input instead of blocking.
        Console.SetIn(new StringReader(""));
        try
        {
            CalendarQuickstart.TestProg(new string[0]);
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetIn(stdin);
        }
        // Blank lines are dropped, so the indexes count only lines that have text.
        return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void TheNextTenEventsAreListedInOrder()
    {
        // Tomorrow at 9:00, so every numbered event lies ahead.
        DateTime now = DateTime.Now.Date.AddDays(1).AddHours(9);
        // Events 11 down to 0 are written in reverse with 3 left out, so the listed order has to
        // come from sorting.
        List<string> events = Enumerable.Range(0, 12).Reverse().Where(i => i != 3).Select(i => Event("event " + i, now.AddDays(i))).ToList();
        // An all-day event on day 3 fills the gap and carries a date only.
        events.Add("{\"summary\":\"all day\",\"start\":{\"date\":\"" + now.AddDays(3).ToString("yyyy-MM-dd") + "\"}}");
        events.Add(Event("past", now.AddDays(-3)));
        events.Add(Event("cancelled", now.AddHours(1), "cancelled"));
        WriteEvents(events);

        string[] lines = Run();
        Assert.Equal("Upcoming events:", lines[1]);
        // Past and cancelled events are left out, and the list stops at ten, so events 10 and 11
        // are dropped.
        Assert.Equal(new[] { "event 0", "event 1", "event 2", "all day", "event 4", "event 5", "event 6", "event 7", "event 8", "event 9" }, lines.Skip(2).Select(l => l.Substring(0, l.IndexOf(" ("))));
        Assert.Equal("all day (" + now.AddDays(3).ToString("yyyy-MM-dd") + ")", lines[5]);
        // A timed event shows its start in DateTime's default format; the all-day one shows its
        // date.
        Assert.Equal("event 0 (" + now + ")", lines[2]);
    }

    [Fact]
    public void WithNothingAheadItSaysSo()
    {
        WriteEvents(new[] { Event("past", DateTime.Now.AddDays(-1)) });
        Assert.Equal("No upcoming events found.", Run().Last());
    }

    [Fact]
    public void TheRequestKeepsDeletedAndPastEventsOnlyWhenAsked()
    {
        WriteEvents(new[] { Event("later", DateTime.Now.AddDays(2)), Event("cancelled", DateTime.Now.AddDays(1), "cancelled"), Event("past", DateTime.Now.AddDays(-1)) });
        EventsResource.ListRequest request = new CalendarService(null).Events.List("primary");
        // By default cancelled events are left out, while a past event still comes back, in file
        // order.
        Assert.Equal(new[] { "later", "past" }, request.Execute().Items.Select(e => e.Summary));
        request.ShowDeleted = true;
        request.OrderBy = EventsResource.ListRequest.OrderByEnum.StartTime;
        // ShowDeleted brings back the cancelled event, and StartTime ordering sorts all three.
        Assert.Equal(new[] { "past", "cancelled", "later" }, request.Execute().Items.Select(e => e.Summary));
        request.TimeMin = DateTime.Now;
        request.MaxResults = 1;
        // From now with one result, the first upcoming event is the cancelled one, tomorrow.
        Assert.Equal(new[] { "cancelled" }, request.Execute().Items.Select(e => e.Summary));
    }
}
