/*
 * A console example that authorizes against the Google Calendar API with read-only scope, then
 * prints the summary and start of up to ten upcoming events from the primary calendar and waits
 * for input. Authorization blocks, and tokens cached on disk after the first run are reused.
 */
using System;
using System.IO;
using System.Threading;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util;
using Google.Apis.Util.Store;
using System.Windows.Forms;

namespace TestingCode
{
    internal class CalendarQuickstart
    {
        // If modifying these scopes, delete your previously saved token.json/ folder.
        static String[] Scopes = { CalendarService.Scope.CalendarReadonly };
        static String ApplicationName = "Google Calendar API .NET Quickstart";

         internal static void TestProg(String[] args)
        {
            UserCredential credential;

            using (var stream =
                new FileStream("credentials.json", FileMode.Open, FileAccess.Read))
            {
                // The file token.json stores the user's access and refresh tokens, and is created
                // automatically when the authorization flow completes for the first time.
                string credPath = "token.json";
                // Blocking on Result waits for the user to finish the browser consent on the first
                // run. Later runs read the token stored under the key "user" from the
                // FileDataStore at credPath.
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                    GoogleClientSecrets.Load(stream).Secrets,
                    Scopes,
                    "user",
                    CancellationToken.None,
                    new FileDataStore(credPath, true)).Result;
                Console.WriteLine("Credential file saved to: " + credPath);
            }

            // Create Google Calendar API service.
            var service = new CalendarService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = credential,
                ApplicationName = ApplicationName,
            });

            // Define parameters of request.
            EventsResource.ListRequest request = service.Events.List("primary");
            request.TimeMin = DateTime.Now;
            request.ShowDeleted = false;
            // SingleEvents expands recurring events into separate instances, which the API
            // requires when ordering by StartTime.
            request.SingleEvents = true;
            request.MaxResults = 10;
            request.OrderBy = EventsResource.ListRequest.OrderByEnum.StartTime;

            // List events.
            Events events = request.Execute();
            Console.WriteLine("Upcoming events:");
            if (events.Items != null && events.Items.Count > 0)
            {
                foreach (var eventItem in events.Items)
                {
                    // All-day events have no DateTime, and a null nullable DateTime gives an empty
                    // string from ToString, so the code falls back to the plain Start.Date text.
                    string when = eventItem.Start.DateTime.ToString();
                    if (String.IsNullOrEmpty(when))
                    {
                        when = eventItem.Start.Date;
                    }
                    Console.WriteLine("{0} ({1})", eventItem.Summary, when);
                }
            }
            else
            {
                Console.WriteLine("No upcoming events found.");
            }
            // Keeps the console open until input arrives.
            Console.Read();
        }
    }
}
