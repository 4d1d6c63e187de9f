/*
 * Tests the calendar hosted in FormViewCalendar by driving it with mouse events at the centres of
 * the boxes its views recorded. It then checks the views' shared static lists on RenderMonth,
 * RenderWeek and RenderDay, the view fields cmv, cwv and cdv, the dialogs the calendar opens and
 * its tooltip. xUnit builds a new instance for each test, so each test gets a fresh form, which
 * Dispose releases. Each test calls Open before reading any list. Most tests then move with
 * GoToMonth to November 2020, where the host's sample events with ids 0 to 9 lie.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TestingCode;
using TorlaTor;
using Xunit;

/// <summary>
/// The calendar as FormViewCalendar hosts it, driven by the mouse.
/// </summary>
public class CalendarTests : IDisposable
{
    readonly FormViewCalendar form = new FormViewCalendar();
    readonly StickCalendar cal;

    public CalendarTests()
    {
        // Single fails the test if the form hosts no StickCalendar or more than one.
        cal = form.Controls.OfType<StickCalendar>().Single();
    }

    void Open()
    {
        // Show followed by DoEvents creates the form's handle and processes its pending messages
        // before the first paint.
        form.Show();
        Application.DoEvents();
        Ui.Paint(cal);
    }

    public void Dispose() => form.Dispose();

    StickCalendar.CalendarView View => (StickCalendar.CalendarView)Ui.Field(cal, "currentview");

    /// <summary>
    /// Finds the button with this id in the given view's list, where Single requires exactly one
    /// match, and aims at the centre of its bounds. A paint follows each press.
    /// </summary>
    void Press(List<ButtonCellBounds> buttons, ButtonId id)
    {
        Ui.MouseUp(cal, Ui.Centre(buttons.Single(b => b.buttonId == id).Bounds));
        Ui.Paint(cal);
    }

    /// <summary>
    /// Steps one month at a time with the month view's arrows until the view's start falls in the
    /// target month. The cap of 1000 steps ends the loop if the target is never reached. Example:
    /// from a start in March 2021 to November 2020, the start is later than 1 November 2020, so
    /// lastmonth is pressed four times: February, January, December, November.
    /// </summary>
    void GoToMonth(int year, int month)
    {
        DateTime target = new DateTime(year, month, 1);
        // No paint happens between steps, so every press reuses the button bounds from the last
        // paint.
        for (int i = 0; i < 1000 && new DateTime(cal.cmv.StartDate.Year, cal.cmv.StartDate.Month, 1) != target; i++)
            Ui.MouseUp(cal, Ui.Centre(RenderMonth.buttons.Single(b => b.buttonId == (cal.cmv.StartDate > target ? ButtonId.lastmonth : ButtonId.nextmonth)).Bounds));
        Ui.Paint(cal);
        Ui.Paint(cal);
    }

    string ToolTipShown()
    {
        Control window = (Control)Ui.Field(cal.tooltip, "tooltip_window");
        // A hidden tooltip window gives null, so a test can tell a missing tooltip from one with
        // empty text.
        return window.Visible ? window.Text : null;
    }

    /// <summary>
    /// Only parts with a positive height count as drawn; the others stay in calevents with no
    /// height.
    /// </summary>
    List<DbaseEventBounds> DrawnEvents => RenderMonth.calevents.Where(b => b.Bounds.Height > 0).ToList();

    [Fact]
    public void MonthViewOfTheCurrentMonthOpens()
    {
        Open();
        // The month view opens first. Its 49 cells match seven weekday header cells plus six weeks
        // of seven date cells, and today is among them.
        Assert.Equal(StickCalendar.CalendarView.monthview, View);
        Assert.Equal(49, RenderMonth.monthdaybounds.Count);
        Assert.Contains(RenderMonth.monthdaybounds, d => d.Datetime.Date == DateTime.Today);
        // The month view's buttons, in order: back, forward, day, week, plus and version.
        Assert.Equal(new[] { "<-", "->", "Day", "Week", "+", "v" }, RenderMonth.buttons.Select(b => b.Text));
    }

    [Fact]
    public void EachViewStepsByItsOwnUnitAndSwitchesBack()
    {
        Open();
        // Each step is undone by its opposite press. The month start is compared by date only, the
        // week and day starts exactly.
        DateTime month = cal.cmv.StartDate;
        Press(RenderMonth.buttons, ButtonId.nextmonth);
        Assert.Equal(month.AddMonths(1).Date, cal.cmv.StartDate.Date);
        Press(RenderMonth.buttons, ButtonId.lastmonth);
        Assert.Equal(month.Date, cal.cmv.StartDate.Date);

        Press(RenderMonth.buttons, ButtonId.weekview);
        Assert.Equal(StickCalendar.CalendarView.weekview, View);
        DateTime week = cal.cwv.StartDate;
        Press(RenderWeek.buttons, ButtonId.nextweek);
        Assert.Equal(week.AddDays(7), cal.cwv.StartDate);
        // After a week step, the earliest date cell of the week view is the Monday that
        // getPrevMonday gives for the new start.
        Assert.Equal(HelperClasses.getPrevMonday(week.AddDays(7)).Date, RenderWeek.weekdaybounds.Where(d => d.Datetime != DateTime.MinValue).Min(d => d.Datetime).Date);
        Press(RenderWeek.buttons, ButtonId.lastweek);
        Assert.Equal(week, cal.cwv.StartDate);

        // Views switch through each view's own buttons. The last three presses show the day view
        // can return straight to the month view.
        Press(RenderWeek.buttons, ButtonId.dayview);
        Assert.Equal(StickCalendar.CalendarView.dayview, View);
        DateTime day = cal.cdv.StartDate;
        Press(RenderDay.buttons, ButtonId.dayafter);
        Assert.Equal(day.AddDays(1), cal.cdv.StartDate);
        Press(RenderDay.buttons, ButtonId.daybefore);
        Assert.Equal(day, cal.cdv.StartDate);

        Press(RenderDay.buttons, ButtonId.weekview);
        Assert.Equal(StickCalendar.CalendarView.weekview, View);
        Press(RenderWeek.buttons, ButtonId.monthview);
        Assert.Equal(StickCalendar.CalendarView.monthview, View);
        Press(RenderMonth.buttons, ButtonId.dayview);
        Press(RenderDay.buttons, ButtonId.monthview);
        Assert.Equal(StickCalendar.CalendarView.monthview, View);
    }

    [Fact]
    public void November2020ShowsTheSampleEventsAsLines()
    {
        // Cells this tall would let an unclamped last day run past the bottom.
        form.ClientSize = new Size(800, 700);
        Open();
        GoToMonth(2020, 11);
        List<DbaseEventBounds> drawn = DrawnEvents;
        // Distinct and OrderBy make this check ignore how many parts each event has and in what
        // order they are stored.
        Assert.Equal(Enumerable.Range(0, 10), drawn.Select(b => b.eventId).Distinct().OrderBy(i => i));
        Assert.All(drawn, b => Assert.InRange(b.Datetime.Date, new DateTime(2020, 11, 7), new DateTime(2020, 11, 12)));
        List<DbaseEventBounds> item9 = drawn.Where(b => b.eventId == 9).OrderBy(b => b.Datetime).ToList();
        // Event 9 runs over three days, so it has one drawn part for each of 10, 11 and 12
        // November.
        Assert.Equal(new[] { 10, 11, 12 }, item9.Select(b => b.Datetime.Day));
        // The middle day runs through the whole cell, the later days start at its top, and the
        // last day (ending at noon) stays inside its cell.
        DateCellBounds cell11 = HelperClasses.getCellRecord(RenderMonth.monthdaybounds, new DateTime(2020, 11, 11));
        DateCellBounds cell12 = HelperClasses.getCellRecord(RenderMonth.monthdaybounds, new DateTime(2020, 11, 12));
        Assert.True(item9[1].Bounds.Height > item9[0].Bounds.Height && item9[1].Bounds.Height > cell11.Bounds.Height / 2);
        Assert.Equal(item9[1].Bounds.Y - cell11.Bounds.Y, item9[2].Bounds.Y - cell12.Bounds.Y);
        // Rectangle.Bottom is Y plus Height, so a strictly smaller Bottom keeps the last part
        // inside its cell.
        Assert.True(item9[2].Bounds.Bottom < cell12.Bounds.Bottom);
    }

    [Fact]
    public void HoveringAnEventShowsItsToolTip()
    {
        Open();
        GoToMonth(2020, 11);
        // Hovering one part of event 9 marks every part of it, on all three days, as hovered and
        // shows its tooltip.
        DbaseEventBounds part = DrawnEvents.First(b => b.eventId == 9);
        Ui.MouseMove(cal, Ui.Centre(part.Bounds));
        Assert.All(RenderMonth.calevents.Where(b => b.eventId == 9), b => Assert.True(b.Hover));
        Assert.Contains("Event ID: 9", ToolTipShown());
        Assert.Contains("Subject: test 9", ToolTipShown());
        // The top-left corner lies outside every event, so moving there clears all hover flags.
        Ui.MouseMove(cal, new Point(0, 0));
        Assert.DoesNotContain(RenderMonth.calevents, b => b.Hover);
    }

    [Fact]
    public void ClickingAnEventEditsItAndOkReachesDbaseEditEvent()
    {
        Open();
        GoToMonth(2020, 11);
        List<string> shown = new List<string>();
        List<string> edited = new List<string>();
        // Records the id, subject and start that the edit handler receives, so they can be checked
        // after the dialog closes.
        cal.DbaseEditEvent += (s, id, subject, description, start, end, userlist) => edited.Add(id + " " + subject + " " + start.ToString("yyyy-MM-dd HH:mm"));
        // Every FormEditEventItem that opens modally inside this block gets the callback: it
        // records the shown values, changes the subject and presses OK.
        using (Ui.AnswerModals(f => f is FormEditEventItem, f =>
        {
            FormEditEventItem edit = (FormEditEventItem)f;
            shown.Add(edit.Subject + " " + edit.Description + " " + edit.Start.ToString("yyyy-MM-dd HH:mm") + " " + edit.End.ToString("HH:mm"));
            edit.textBoxSubject.Text = "changed";
            edit.buttonOK.PerformClick();
        }))
            Ui.MouseUp(cal, Ui.Centre(DrawnEvents.Single(b => b.eventId == 4).Bounds));
        // The calendar's dialog, then the one FormViewCalendar's handler opens.
        Assert.Equal("test 4 discription 4 2020-11-09 13:00 14:00", shown[0]);
        // The handler sees the changed subject, while the start stays at 13:00 on 9 November.
        Assert.Equal(new[] { "4 changed 2020-11-09 13:00" }, edited);
    }

    [Fact]
    public void PlusOpensAnEmptyDialogAndOkReachesDbaseCreateEvent()
    {
        Open();
        List<string> shown = new List<string>();
        List<string> created = new List<string>();
        // Records the subject and description that the create handler receives, so they can be
        // checked after the dialog closes.
        cal.DbaseCreateEvent += (s, subject, description, start, end, user, userlisttype) => created.Add(subject + " " + description);
        using (Ui.AnswerModals(f => f is FormEditEventItem, f =>
        {
            FormEditEventItem edit = (FormEditEventItem)f;
            shown.Add(edit.Subject + edit.Description);
            edit.textBoxSubject.Text = "new";
            edit.textBoxDescription.Text = "event";
            edit.buttonOK.PerformClick();
        }))
            Press(RenderMonth.buttons, ButtonId.plusitem);
        // The new-event dialog opens with an empty subject and description, so the joined text is
        // empty.
        Assert.Equal("", shown[0]);
        Assert.Equal(new[] { "new event" }, created);
    }

    [Fact]
    public void NewZealandHolidaysAreMarkedWithTheirNames()
    {
        Open();
        // Christmas Day falls in December 2020; hovering its holiday box shows the holiday's text
        // as the tooltip.
        GoToMonth(2020, 12);
        HolidayBounds christmas = RenderMonth.calholidays.Single(h => h.Datetime == new DateTime(2020, 12, 25));
        Ui.MouseMove(cal, Ui.Centre(christmas.Bounds));
        Assert.Equal(christmas.Text, ToolTipShown());
        Assert.Contains("Christmas", christmas.Text);
        GoToMonth(2021, 2);
        // Waitangi Day on 6 February 2021 is another New Zealand holiday.
        Assert.Contains("Waitangi", RenderMonth.calholidays.Single(h => h.Datetime == new DateTime(2021, 2, 6)).Text);
        // The day view marks the holiday of its own date.
        Ui.MouseUp(cal, Ui.Centre(HelperClasses.getCellRecord(RenderMonth.monthdaybounds, new DateTime(2021, 2, 6)).BoundsText));
        // The date clicked just before selects 6 February, so the day view opens on it. Its
        // holiday list is read after one more paint.
        Press(RenderMonth.buttons, ButtonId.dayview);
        Ui.Paint(cal);
        Assert.Contains("Waitangi", RenderDay.calholidays.Single().Text);
        // A week view moved by the host to a week with a holiday it does not show still paints.
        Press(RenderDay.buttons, ButtonId.weekview);
        // CalendarDate is set from outside while the week view is active, and the paint that
        // follows must finish without error.
        cal.CalendarDate = new DateTime(2020, 12, 25);
        Ui.Paint(cal);
        Press(RenderWeek.buttons, ButtonId.monthview);
    }

    [Fact]
    public void VShowsTheVersion()
    {
        Open();
        List<string> shown = new List<string>();
        // The version is shown in a message box with an empty title. The callback keeps its text
        // and closes the box.
        using (Ui.AnswerModals(f => f.GetType().Name == "MessageBoxForm" && f.Text == "", f => { shown.Add((string)Ui.Field(f, "msgbox_text")); f.Close(); }))
            Press(RenderMonth.buttons, ButtonId.version);
        // The version text starts with the current year and month, so the expected value follows
        // today's date.
        Assert.StartsWith("Version " + DateTime.Today.ToString("yyyy-MM"), shown.Single());
    }

    [Fact]
    public void ClickingADateSelectsItAndTheNextViewOpensOnIt()
    {
        Open();
        GoToMonth(2020, 11);
        // Clicking a date's text area, BoundsText, selects that cell and sets CalendarDate to that
        // day.
        DateCellBounds cell = HelperClasses.getCellRecord(RenderMonth.monthdaybounds, new DateTime(2020, 11, 18));
        Ui.MouseUp(cal, Ui.Centre(cell.BoundsText));
        Assert.True(cell.Selected);
        Assert.Equal(new DateTime(2020, 11, 18), cal.CalendarDate);
        Press(RenderMonth.buttons, ButtonId.weekview);
        // The selection carries over: the week view marks the same date, and the day view opens on
        // it.
        Assert.Equal(new DateTime(2020, 11, 18), RenderWeek.weekdaybounds.Single(d => d.Selected).Datetime.Date);
        Press(RenderWeek.buttons, ButtonId.dayview);
        Assert.Equal(new DateTime(2020, 11, 18), cal.cdv.StartDate);
    }

    [Fact]
    public void AnEventThatEndsBeforeItStartsIsNotDrawnAndItsDayIsWarned()
    {
        // Adds an event that ends two hours before it starts to the events the host reads. The
        // handler is attached before Open, so it is in place before the first paint.
        cal.DbaseReadEvent += (s, list) => list.Add(new DbaseReadEvent(99, new DateTime(2020, 11, 17, 12, 0, 0), new DateTime(2020, 11, 17, 10, 0, 0), "bad", "", 0, 0, 0));
        Open();
        GoToMonth(2020, 11);
        Assert.DoesNotContain(RenderMonth.calevents, b => b.eventId == 99);
        // 17 November, the day of the broken event, carries a warning; 9 November, which has only
        // valid events, does not.
        Assert.True(HelperClasses.getCellRecord(RenderMonth.monthdaybounds, new DateTime(2020, 11, 17)).Warning);
        Assert.False(HelperClasses.getCellRecord(RenderMonth.monthdaybounds, new DateTime(2020, 11, 9)).Warning);
    }

    [Fact]
    public void TheDayViewKeepsAHitBoxForEachEventOfTheDay()
    {
        Open();
        GoToMonth(2020, 11);
        // Selecting 9 November first makes the day view open on that date.
        Ui.MouseUp(cal, Ui.Centre(HelperClasses.getCellRecord(RenderMonth.monthdaybounds, new DateTime(2020, 11, 9)).BoundsText));
        Press(RenderMonth.buttons, ButtonId.dayview);
        Ui.Paint(cal);
        // Four events fall on 9 November. Sorting the ids makes the check ignore the order of the
        // hit boxes.
        Assert.Equal(new[] { 4, 5, 6, 7 }, RenderDay.calevents.Where(b => b.Bounds.Height > 0).Select(b => b.eventId).OrderBy(i => i));
        Press(RenderDay.buttons, ButtonId.dayafter);
        // One day later, on 10 November, only event 9 has a hit box; the press already repainted,
        // so the list holds the new day.
        Assert.Equal(new[] { 9 }, RenderDay.calevents.Where(b => b.Bounds.Height > 0).Select(b => b.eventId));
    }
}
