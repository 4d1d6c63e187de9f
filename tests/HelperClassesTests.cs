/*
 * Checks the static helpers behind the calendar views: whether a day falls in an event, how a
 * multi-day event gets one list entry per day list, how first, middle and later days are told
 * apart from stored bounds, when a clip redraws a cell, Monday arithmetic, lookups by key and
 * event sort order. threedays runs from 10 Nov 14:00 to 12 Nov 12:00 and is shared by several
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TorlaTor;
using Xunit;

/// <summary>
/// The rules the calendar views rest on.
/// </summary>
public class HelperClassesTests
{
    /// <summary>
    /// The last three numbers come back as Userid, ItemId and UserList.
    /// </summary>
    static readonly DbaseReadEvent threedays = new DbaseReadEvent(9, new DateTime(2020, 11, 10, 14, 0, 0), new DateTime(2020, 11, 12, 12, 0, 0), "s", "d", 1, 2, 3);

    [Fact]
    public void InDateRangeComparesDaysOnly()
    {
        Assert.True(new DateTime(2020, 11, 10).InDateRange(threedays.StartDate, threedays.EndDate));
        // Only days are compared: 12 Nov 23:00 is inside although the event ends at 12:00.
        Assert.True(new DateTime(2020, 11, 12, 23, 0, 0).InDateRange(threedays.StartDate, threedays.EndDate));
        Assert.False(new DateTime(2020, 11, 13).InDateRange(threedays.StartDate, threedays.EndDate));
    }

    [Fact]
    public void ADayListHoldsEachEventOnceAndLaterDaysStartAtMidnight()
    {
        List<DbaseReadEvent> first = new List<DbaseReadEvent>();
        HelperClasses.addNecessaryDbri(new DateTime(2020, 11, 10), threedays, first);
        // A second call for the same day does not add a duplicate; the list holds the very same
        // object.
        HelperClasses.addNecessaryDbri(new DateTime(2020, 11, 10), threedays, first);
        Assert.Same(threedays, Assert.Single(first));

        List<DbaseReadEvent> later = new List<DbaseReadEvent>();
        // On a later day a copy is added that starts at that day's midnight (11 Nov 00:00, not
        // 9:30), keeps the original end and carries the ids.
        HelperClasses.addNecessaryDbri(new DateTime(2020, 11, 11, 9, 30, 0), threedays, later);
        // The 12 Nov call adds nothing, because the list already holds a part of this event.
        HelperClasses.addNecessaryDbri(new DateTime(2020, 11, 12), threedays, later);
        DbaseReadEvent part = Assert.Single(later);
        Assert.Equal(new DateTime(2020, 11, 11), part.StartDate);
        Assert.Equal(threedays.EndDate, part.EndDate);
        Assert.Equal(new[] { 9, 1, 2, 3 }, new[] { part.Eventid, part.Userid, part.ItemId, part.UserList });
    }

    [Fact]
    public void LaterAndMiddleDaysAreToldFromTheStoredParts()
    {
        DbaseReadEvent middle = new DbaseReadEvent(9, new DateTime(2020, 11, 11), threedays.EndDate, "s", "d", 0, 0, 0);
        DbaseReadEvent last = new DbaseReadEvent(9, new DateTime(2020, 11, 12), threedays.EndDate, "s", "d", 0, 0, 0);
        List<DbaseEventBounds> none = new List<DbaseEventBounds>();
        // The stored bounds hold event id 9 with its original start; otherevent has id 8.
        List<DbaseEventBounds> firstdrawn = new List<DbaseEventBounds> { new DbaseEventBounds(new Rectangle(1, 1, 6, 6), "", 9, threedays.StartDate, 0) };
        List<DbaseEventBounds> otherevent = new List<DbaseEventBounds> { new DbaseEventBounds(new Rectangle(1, 1, 6, 6), "", 8, threedays.StartDate, 0) };

        Assert.False(HelperClasses.notFirstOfMultiDay(threedays, firstdrawn));
        // Without stored bounds for event 9, even a part starting on 11 Nov is not counted as a
        // later day.
        Assert.False(HelperClasses.notFirstOfMultiDay(middle, none));
        Assert.False(HelperClasses.notFirstOfMultiDay(middle, otherevent));
        Assert.True(HelperClasses.notFirstOfMultiDay(last, firstdrawn));
        Assert.True(HelperClasses.middletOfMultiDay(middle, firstdrawn));
        // The last day is a later day but not a middle one.
        Assert.False(HelperClasses.middletOfMultiDay(last, firstdrawn));
        Assert.Same(firstdrawn[0], HelperClasses.getCaleventFromDbaseId(threedays, firstdrawn));
        // middle shares id 9 but is still not found, so the lookup needs more than the id to
        // match.
        Assert.Null(HelperClasses.getCaleventFromDbaseId(middle, firstdrawn));
    }

    [Fact]
    public void OnlyAClipThatTouchesALineRedrawsTheRectangle()
    {
        Rectangle cell = new Rectangle(10, 10, 100, 50);
        // The cell spans x 10..110 and y 10..60. A clip at 20..30 lies fully inside and touches no
        // edge.
        Assert.False(HelperClasses.areRectLinesPartiallyContained(new Rectangle(20, 20, 10, 10), cell));
        // A clip spanning x 105..115 crosses the right edge at 110.
        Assert.True(HelperClasses.areRectLinesPartiallyContained(new Rectangle(105, 20, 10, 10), cell));
        Assert.True(HelperClasses.areRectLinesPartiallyContained(new Rectangle(0, 0, 200, 200), cell));
        Assert.False(HelperClasses.areRectLinesPartiallyContained(new Rectangle(200, 200, 10, 10), cell));
    }

    [Fact]
    public void WeeksAndMonthsStartOnAMonday()
    {
        // 15 Nov 2020 is a Sunday, so the result is Monday 9 Nov; the time of day, 15:00, is kept.
        Assert.Equal(new DateTime(2020, 11, 9, 15, 0, 0), HelperClasses.getPrevMonday(new DateTime(2020, 11, 15, 15, 0, 0)));
        Assert.Equal(new DateTime(2020, 11, 9), HelperClasses.getPrevMonday(new DateTime(2020, 11, 9)));
        // 1 Nov 2020 is a Sunday, so the month's first week begins on Monday 26 Oct.
        Assert.Equal(new DateTime(2020, 10, 26), RenderMonth.getMondayOfFirstWeek(new DateTime(2020, 11, 20)));
    }

    [Fact]
    public void CellsButtonsAndHeadersAreFoundByTheirKeys()
    {
        List<DateCellBounds> cells = new List<DateCellBounds>
        {
            new DateCellBounds(new Rectangle(), new Rectangle(), "Mon", DateTime.MinValue, new Ellipse(), new Ellipse()),
            new DateCellBounds(new Rectangle(), new Rectangle(), "9", new DateTime(2020, 11, 9, 8, 0, 0), new Ellipse(), new Ellipse()),
        };
        Assert.Same(cells[0], HelperClasses.getDayOfWeekCell(cells, "Mon"));
        // The lookup ignores time, so the cell dated 8:00 is found by midnight.
        Assert.Same(cells[1], HelperClasses.getCellRecord(cells, new DateTime(2020, 11, 9)));
        // The day-name cell is not returned even though it carries MinValue.
        Assert.Null(HelperClasses.getCellRecord(cells, DateTime.MinValue));
        List<ButtonCellBounds> buttons = new List<ButtonCellBounds> { new ButtonCellBounds(new Rectangle(), "<-", ButtonId.lastmonth), new ButtonCellBounds(new Rectangle(), "v", ButtonId.version) };
        Assert.Same(buttons[1], HelperClasses.getButtonFromID(buttons, ButtonId.version));
        Rectangle warn = HelperClasses.createWarnEllipse(new Rectangle(10, 10, 100, 50)).Rect;
        // The warning ellipse lies inside the cell, in its right half (the centre is at x 60).
        Assert.True(new Rectangle(10, 10, 100, 50).Contains(warn) && warn.X > 60);
    }

    [Fact]
    public void EventsSortByStartTime()
    {
        List<DbaseReadEvent> events = new List<DbaseReadEvent> { threedays, new DbaseReadEvent(1, new DateTime(2020, 11, 7), new DateTime(2020, 11, 7), "", "", 0, 0, 0) };
        // Sort goes by start time, so event 1 (7 Nov) comes before event 9 (10 Nov).
        events.Sort();
        Assert.Equal(new[] { 1, 9 }, events.ConvertAll(e => e.Eventid));
    }
}
