/*
 * Paints a month calendar onto a control and, while doing so, builds the static hit-box lists that
 * other code reads for hovering and clicking. showMonthViewFrame first derives every layout
 * rectangle from the control's location and size. It then fills or repositions the weekday header
 * cells, the 42 date cells and the header buttons, gathers each visible day's database events,
 * places the holiday markers, and finally draws all of it. The lists persist between paints: cells
 * and buttons are created once and only moved afterwards, while event and holiday records are
 * reused when their key matches. Event lines are assigned columns so that lines within one day do
 * not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace TorlaTor
{
    /// <summary>
    /// All state is static, so the whole program shares one layout and one set of hit-box lists;
    /// each paint overwrites the layout fields before anything reads them.
    /// </summary>
    class RenderMonth
    {
        /// <summary>
        /// Copied from the control, so every rectangle below is offset by the control's location
        /// rather than starting at zero.
        /// </summary>
        static Point location;
        static Size size;       // Width and height in pixels.
        static Size rectsize;
        /// <summary>
        /// The frame is 30 px narrower and 30 px shorter than the control.
        /// </summary>
        static Rectangle framerect;
        static Rectangle headerrect;
        /// <summary>
        /// Spans the full frame width and is 33 px tall, which is the header's 3 px top offset plus
        /// its 30 px height; the month arrow buttons take their height from it.
        /// </summary>
        static Rectangle fullheaderrect;
        static Rectangle boundbuttonlastmonth;
        static Rectangle boundbuttonnextmonth;
        static Rectangle boundbuttonplus;
        static Rectangle boundbuttonversion;
        static Rectangle boundbuttonday;
        static Rectangle boundbuttonweek;
        static int calendarviewbuttonwidth;
        static int topcornerbuttonwidth;
        static int dayofweekframeheight;
        /// <summary>
        /// The top-left corner of the weekday header strip, directly under the header.
        /// </summary>
        static Point bodycorner;
        /// <summary>
        /// The top-left corner of the first date row, 25 px below the body corner.
        /// </summary>
        static Point datebodycorner;
        static int bodyheight;                      // Height of the body where days are displayed.
        static int cellheight;
        static int bodywidth;                       // Width of the body where days are stored.
        static int cellwidth;
        static Rectangle body;
        public static List<Rectangle> toinvalidate = new List<Rectangle>();
        // Invalidate these areas.
        public static List<DateCellBounds> monthdaybounds = new List<DateCellBounds>();
        /// <summary>
        /// Holds the six header buttons after the first paint; later paints only change their
        /// bounds.
        /// </summary>
        public static List<ButtonCellBounds> buttons = new List<ButtonCellBounds>();
        /// <summary>
        /// Hit boxes of drawn event lines, matched to database events by id and kept across paints
        /// so their Hover state survives.
        /// </summary>
        public static List<DbaseEventBounds> calevents = new List<DbaseEventBounds>();
        /// <summary>
        /// Holiday marker boxes, matched by holiday text.
        /// </summary>
        public static List<HolidayBounds> calholidays = new List<HolidayBounds>();
        /// <summary>
        /// The date of the grid's first cell, a Monday on or before the 1st of the shown month.
        /// </summary>
        public static DateTime firstmondaydate;
        /// <summary>
        /// Holds the last measured header text size; getLineFromDbaseItem uses its height to start
        /// event lines below the date number.
        /// </summary>
        public static Size sizetext;
        /// <summary>
        /// A one-shot flag: it is set through Selected and cleared by the first date cell that
        /// takes the selection.
        /// </summary>
        static bool selected;
        /// <summary>
        /// Kept so createMonthDays can pass the control to new CalendarMonthDay records.
        /// </summary>
        static StickCalendar stickcalendar;

        /// <summary>
        /// startdate chooses the cell to select, and month chooses the grid. As a worked example, a
        /// 730x530 control gives a 700x500 frame, bodyheight 500-3-30=467, cellheight (467-25)/6=73
        /// and cellwidth 700/7=100.
        /// </summary>
        public static void showMonthViewFrame(StickCalendar scal, DateTime startdate, DateTime month, PaintEventArgs e)
        {
            stickcalendar = scal;
            location = scal.Location;
            size = scal.Size;
            rectsize = new Size(size.Width - 30, size.Height - 30);
            framerect = new Rectangle(location.X, location.Y, size.Width - 30, size.Height - 30);
            topcornerbuttonwidth = 35;
            // The header leaves 35 px on the left for the previous-month button and ends 65 px
            // short of the control's right side, which leaves exactly 35 px before the frame's
            // right edge.
            headerrect = new Rectangle(location.X + topcornerbuttonwidth, location.Y + 3, size.Width - 100, 30);
            fullheaderrect = new Rectangle(location.X, location.Y, size.Width - 30, 33);
            dayofweekframeheight = 25;
            bodycorner = new Point(framerect.X, headerrect.Y + headerrect.Height);
            datebodycorner = new Point(framerect.X, headerrect.Y + headerrect.Height + dayofweekframeheight);
            // The frame height minus the 33 px header strip.
            bodyheight = framerect.Height - 3 - headerrect.Height;
            // The six date rows share what remains after the weekday strip; integer division can
            // leave up to 5 px unused at the bottom.
            cellheight = (bodyheight - dayofweekframeheight) / 6;
            bodywidth = framerect.Width;
            // The remainder of the division, up to 6 px, stays empty on the right.
            cellwidth = bodywidth / 7;
            body = new Rectangle(bodycorner.X, bodycorner.Y, bodywidth, bodyheight);

            int addbuttonwidth = 30;
            boundbuttonlastmonth = new Rectangle(framerect.X, framerect.Y, topcornerbuttonwidth, fullheaderrect.Height);
            // Starts at the header's right edge and, being 35 px wide, ends exactly on the frame's
            // right edge.
            boundbuttonnextmonth = new Rectangle(headerrect.X + headerrect.Width, framerect.Y, topcornerbuttonwidth, fullheaderrect.Height);
            calendarviewbuttonwidth = 70;
            boundbuttonday = new Rectangle(framerect.X + topcornerbuttonwidth, headerrect.Y, calendarviewbuttonwidth, headerrect.Height);
            // The week button sits flush with the header's right end, the plus button sits just
            // left of it, and the version button sits just right of the day button.
            boundbuttonweek = new Rectangle(headerrect.X + headerrect.Width - calendarviewbuttonwidth, headerrect.Y, calendarviewbuttonwidth, headerrect.Height);
            boundbuttonplus = new Rectangle(headerrect.X + headerrect.Width - calendarviewbuttonwidth - addbuttonwidth, headerrect.Y, addbuttonwidth, headerrect.Height);
            boundbuttonversion = new Rectangle(framerect.X + topcornerbuttonwidth + calendarviewbuttonwidth, headerrect.Y, addbuttonwidth, headerrect.Height);

            // A control too small for a body returns here after the layout fields are set, so no
            // list is touched and nothing is drawn.
            if (bodyheight <= 0)
                return;

            if (bodywidth <= 0)
                return;

            // A grid of 42 days always covers the month, because the 1st sits at most 6 cells in
            // and a month has at most 31 days (6+31=37).
            firstmondaydate = getMondayOfFirstWeek(month);

            // The order matters. The weekday cells must be the first seven entries of
            // monthdaybounds, because the drawing loop treats the first seven as headers. The date
            // cells must exist before createMonthDays and createMonthDayHolidays look dates up in
            // them.
            createBoundsForDayofweekCells(monthdaybounds, scal, startdate, e);
            createBoundsForDateCells(monthdaybounds, scal, startdate, e);
            createButtons(buttons, scal, startdate, e);
            createMonthDays(scal, e);
            createMonthDayHolidays(scal, e);

            using SolidBrush myBrushBlack = new SolidBrush(Color.Black);
            using SolidBrush myBrushGrey = new SolidBrush(Color.Gray);
            using SolidBrush myBrushLightGrey = new SolidBrush(Color.LightGray);
            using SolidBrush myBrushRed = new SolidBrush(Color.Red);
            using Pen myPenRed = new Pen(Color.Red);
            using Font font = new Font("Arial", 14);
            using (Pen myPen = new Pen(Color.Black))
            {
                // Rendering of main window frame.
                if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, framerect))
                    e.Graphics.DrawRectangle(myPen, framerect);

                // Rendering of months text.
                if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, headerrect)) {
                    e.Graphics.DrawRectangle(myPen, headerrect);
                    // "MMMM" yields the full month name in the current culture.
                    var headertext = month.ToString("MMMM") + " " + month.Year.ToString();
                    // Only measured when the header intersects the clip area, so later steps may
                    // see a size from an earlier paint.
                    sizetext = TextRenderer.MeasureText(headertext, font);
                    // Centres the text horizontally in the header.
                    e.Graphics.DrawString(headertext, font, myBrushBlack, headerrect.X + headerrect.Width / 2 - sizetext.Width / 2, headerrect.Y + 2);
                }

                // Rendering of buttons.
                if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, boundbuttonplus))
                    e.Graphics.DrawRectangle(myPen, boundbuttonplus);

                if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, boundbuttonversion))
                    e.Graphics.DrawRectangle(myPen, boundbuttonversion);
            }
            using (Pen myPen = new Pen(Color.Black))
            {
                // Counts the position in monthdaybounds; positions 0 to 6 are the weekday headers.
                int count = 0;
                foreach (DateCellBounds dcb in monthdaybounds)
                {
                    // Reset on every paint, so the warning marker only shows when an event failed
                    // to fit during this paint.
                    dcb.Warning = false;
                    e.Graphics.DrawRectangle(myPen, dcb.Bounds);
                    if (dcb.Selected)
                    {
                        dcb.Ellipse.DrawEllipse(e.Graphics);
                    }
                    if (dcb.Hover)
                        e.Graphics.FillRectangle(myBrushGrey, dcb.BoundsText);
                    // Header labels are drawn 5 px in at the top edge; date numbers are drawn 10
                    // px in and 2 px down.
                    if (count < 7)
                        e.Graphics.DrawString(dcb.Text, font, myBrushBlack, dcb.Bounds.X + 5, dcb.Bounds.Y);
                    else
                        e.Graphics.DrawString(dcb.Text, font, myBrushBlack, dcb.Bounds.X + 10, dcb.Bounds.Y + 2);
                    count++;
                    // Render event if there is one.

                    CalendarMonthDay cmd = CalendarMonthDay.getThisDate(dcb.Datetime);
                    if (cmd == null)
                    { 
                    }
                    else
                        {
                        using Pen myPenEvent = new Pen(Color.Black, 2);
                        // Sorting first makes columns follow the items' sort order, so repeated
                        // paints put the same events in the same columns.
                        cmd.DbaseReadItem.Sort();
                        // A starting value only; every successful placement overwrites it before
                        // it is stored.
                        int lastcolumn = -1;
                        // Emptying this day's old hit boxes stops getLineFromDbaseItem from
                        // colliding with positions from the previous paint. A zero rectangle at
                        // the origin never intersects a candidate box, whose X is always at least
                        // 3.
                        removeDay(calevents, cmd);
                        foreach (DbaseReadEvent dbri in cmd.DbaseReadItem)
                        {
                            Line l = getLineFromDbaseItem(dbri, ref lastcolumn, dcb.Bounds);
                            // Null means no free column, an area too small to draw in, or an end
                            // before the start; the event is skipped and the day gets the warning
                            // ellipse.
                            if (l == null)
                            {
                                dcb.Warning = true;
                                continue;
                            }
                            e.Graphics.DrawLine(myPenEvent, l.Point1, l.Point2);
                            HelperClasses.DrawCrossesOnLine(myPenEvent, l.Point1, l.Point2, e);
                            // The hit box is 6 px wide and centred on the line, reaching 1 px
                            // above and below it.
                            Rectangle rEvent = new Rectangle(l.Point1.X - 3, l.Point1.Y - 1, 6, l.Point2.Y - l.Point1.Y + 2);
                            // An existing record is reused by database id, so its Hover flag
                            // carries over and only its position and column change.
                            DbaseEventBounds de = HelperClasses.getCaleventFromDbaseId(dbri, calevents);
                            if (de == null)
                                calevents.Add(new DbaseEventBounds(rEvent, "dbase item event", dbri.Eventid, dbri.StartDate, lastcolumn));
                            else
                            {
                                de.Bounds = rEvent;
                                de.Column = lastcolumn;
                            }
                        }
                        if (dcb.Warning)
                            dcb.WarnEllipse.DrawEllipse(e.Graphics);
                    }
                }
                // Only the day and week buttons get a border here; the plus and version buttons
                // got theirs above, and the month arrows sit in the frame corners.
                foreach (ButtonCellBounds bcb in buttons)
                {
                    if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, bcb.Bounds))
                    {
                        if (bcb.Hover)
                            e.Graphics.FillRectangle(myBrushGrey, bcb.Bounds);
                        if (bcb.buttonId == ButtonId.dayview || bcb.buttonId == ButtonId.weekview)
                            e.Graphics.DrawRectangle(myPen, bcb.Bounds);
                        e.Graphics.DrawString(bcb.Text, font, myBrushBlack, bcb.Bounds.X + 10, bcb.Bounds.Y + 2);
                    }
                }
                // Render holidays
                foreach (HolidayBounds h in calholidays)
                {
                    if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, h.Bounds))
                    {
                        // The H box is drawn only if it lies wholly inside its day cell, so cells
                        // too narrow for the 45 px offset show no marker.
                        if (h.DayBound.Contains(h.Bounds))
                        {
                            if (h.Hover)
                                e.Graphics.FillRectangle(myBrushLightGrey, h.Bounds);
                            e.Graphics.DrawRectangle(myPen, h.Bounds);
                            e.Graphics.DrawString("H", font, myBrushBlack, h.Bounds.X + 2, h.Bounds.Y + 2);
                        }
                    }
                }
                // Render events
                foreach (DbaseEventBounds ce in calevents)
                {
                    // Event boxes are filled only while hovered; the line itself was already drawn
                    // in the cell loop.
                    if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, ce.Bounds))
                    {
                        if (ce.Hover)
                            e.Graphics.FillRectangle(myBrushRed, ce.Bounds);
                    }
                }
            }
        }
        /// <summary>
        /// Days are compared by their yyyy-MM-dd text, which ignores the time of day. The records
        /// stay in the list with their ids so they can be reused; only their bounds are emptied.
        /// </summary>
        static void removeDay(List<DbaseEventBounds> calevents, CalendarMonthDay cmd)
        {
            for (int i = calevents.Count - 1; i >= 0; i--)
            {
                DbaseEventBounds db = calevents[i];
                if (db.Datetime.ToString("yyyy-MM-dd") == cmd.Datetime.ToString("yyyy-MM-dd"))
                {
                    db.Bounds = new Rectangle(0, 0, 0, 0);
                }
            }
        }
        /// <summary>
        /// Tries columns from left to right and returns the first line whose padded box meets no
        /// other event of the same date. Its vertical span comes from the start hour and duration,
        /// and column receives the chosen index.
        /// </summary>
        static Line getLineFromDbaseItem(DbaseReadEvent dbri, ref int column, Rectangle bounds)
        {
            Line l = null;
            // Columns are 10 px apart. The right-edge test usually ends the loop first: with an
            // inner width of 94, offsets 0 to 90 fit and column 10 at 100 returns null.
            for (int lineincrement = 0; lineincrement < 200; lineincrement++)
            {
                Point point1 = new Point();
                Point point2 = new Point();
                // The drawable area starts 6 px in and below the date text. For example, a 100x73
                // cell with a text height of 22 gives an area at (+6, +25) of size 94x45.
                Rectangle boundsdevlatedbytextheight = new Rectangle(bounds.X + 6, bounds.Y + sizetext.Height + 3, bounds.Width - 6, bounds.Height - sizetext.Height - 6);
                if (boundsdevlatedbytextheight.X < 0)
                    return null;
                if (boundsdevlatedbytextheight.Y < 0)
                    return null;
                if (boundsdevlatedbytextheight.Width < 0)
                    return null;
                if (boundsdevlatedbytextheight.Height < 0)
                    return null;
                point1.X = boundsdevlatedbytextheight.X + lineincrement * 10;
                point2.X = boundsdevlatedbytextheight.X + lineincrement * 10;
                if (point1.X > boundsdevlatedbytextheight.X + boundsdevlatedbytextheight.Width)
                    return null;
                if (dbri.EndDate < dbri.StartDate)
                    return null;
                // The height is split into ten slots; starts from 8 to 17 o'clock each get their
                // own slot, so 45 px gives fullday 4.
                int fullday = (boundsdevlatedbytextheight.Height) /10;
                int lowestpoint = boundsdevlatedbytextheight.Y + boundsdevlatedbytextheight.Height;

                // A day after the first of a multi-day event starts at the top of the area. Middle
                // days fill the whole height, and the last day ends after the remaining duration,
                // clamped to the bottom edge like a daytime event.
                if (dbri.StartDate.Hour == 0 && HelperClasses.notFirstOfMultiDay(dbri, calevents))
                {
                    point1.Y = boundsdevlatedbytextheight.Y;
                    if (HelperClasses.middletOfMultiDay(dbri, calevents))
                        point2.Y = boundsdevlatedbytextheight.Y + boundsdevlatedbytextheight.Height;
                    else
                    {
                        TimeSpan ts = dbri.EndDate - dbri.StartDate;
                        double hours = ts.TotalMinutes / 60;
                        point2.Y = Math.Min(point1.Y + (int)(fullday * hours), lowestpoint);
                    }
                    l = new Line(point1, point2);
                }
                else if (dbri.StartDate.Hour < 8)
                {
                    point1.Y = boundsdevlatedbytextheight.Y;
                    point2.Y = boundsdevlatedbytextheight.Y + fullday;
                    l = new Line(point1, point2);
                }
                else if (dbri.StartDate.Hour > 18)
                {
                    // Starts after 18 o'clock run from the tenth slot to the bottom edge.
                    point1.Y = boundsdevlatedbytextheight.Y + fullday * 9;
                    point2.Y = lowestpoint;
                    l = new Line(point1, point2);
                }
                else
                {
                    // Only the whole start hour counts. With fullday 4, a start at 10:30 gives
                    // top+8, and 1.5 hours adds (int)(4*1.5)=6, ending at top+14.
                    point1.Y = boundsdevlatedbytextheight.Y + fullday * (dbri.StartDate.Hour-8);
                    TimeSpan ts = dbri.EndDate - dbri.StartDate;
                    double hours = ts.TotalMinutes / 60;
                    int testpoint = point1.Y + (int)(fullday * hours);
                    if (testpoint > lowestpoint)
                        point2.Y = lowestpoint;
                    else
                        point2.Y = testpoint;
                    l = new Line(point1, point2);
                }
                bool collission = false;
                // This box pads by 3 px, while stored boxes pad by 1 px. Lines in the same column
                // therefore need a vertical gap of at least 4 px, and neighbouring columns 10 px
                // apart never touch.
                Rectangle rEvent = new Rectangle(l.Point1.X - 3, l.Point1.Y - 3, 6, l.Point2.Y - l.Point1.Y + 6);
                foreach (DbaseEventBounds db in calevents)
                {
                    // Only records of the same date are compared, and the event's own id is
                    // skipped so redrawing it cannot collide with itself.
                    if (db.Datetime.ToString("yyyy-MM-dd") == dbri.StartDate.ToString("yyyy-MM-dd"))
                    {
                        if (db.eventId == dbri.Eventid)
                            continue;
                        if (db.Bounds.IntersectsWith(rEvent))
                        {
                            collission = true;
                            break;
                        }
                    }
                }
                if (collission)
                    continue;
                // Reported to the caller, which stores it in the event's record.
                column = lineincrement;
                return l;
            }
            return null;
        }
        /// <summary>
        /// For every day with a holiday, it places an H box in the top area of that day's cell and
        /// adds or moves the matching record.
        /// </summary>
        static void createMonthDayHolidays(StickCalendar scal, PaintEventArgs e)
        {
            using Font font = new Font("Arial", 14);
            // Measured here for the box size, independent of the header measurement.
            Size sizetext = TextRenderer.MeasureText("H", font);
            foreach (CalendarMonthDay cmd in CalendarMonthDay.calendarmonthdaylist)
            {
                if (cmd.Holiday != "")
                {
                    HolidayBounds hb = null;
                    // Without a break, the last record with the same text wins; a day whose
                    // holiday text matches an existing record moves that record instead of adding
                    // one.
                    foreach (HolidayBounds h in calholidays)
                    {
                        if (h.Text == cmd.Holiday)
                        {
                            hb = h;
                        }
                    }
                    CellBounds cb = null;
                    // The weekday header cells hold DateTime.MinValue, so in practice only date
                    // cells match; the first match is taken.
                    foreach (CellBounds cbtemp in monthdaybounds)
                    {
                        if (cbtemp.Datetime.ToString("yyyy-MM-dd") == cmd.Datetime.ToString("yyyy-MM-dd"))
                        {
                            cb = cbtemp;
                            break;
                        }
                    }

                    // The box sits 45 px right of the cell's left edge, at its top, padded 6 px
                    // around the letter.
                    Rectangle rEvent = new Rectangle(cb.Bounds.X + 45, cb.Bounds.Y, sizetext.Width + 6, sizetext.Height + 6);
                    if (hb == null)
                        calholidays.Add(new HolidayBounds(rEvent, cmd.Holiday, cmd.Datetime, cb.Bounds));
                    else {
                        hb.Bounds = rEvent;
                        hb.DayBound = cb.Bounds;
                    }
                }
            }
        }
        /// <summary>
        /// Brings the day list in line with the 42 grid dates using a mark-and-sweep Found flag,
        /// then gathers each date's events from the database list.
        /// </summary>
        static void createMonthDays(StickCalendar scal, PaintEventArgs e)
        {
            // Initialize list.
            foreach (CalendarMonthDay cmd in CalendarMonthDay.calendarmonthdaylist)
                cmd.Found = false;

            // Every grid date is marked, creating a record where getThisDate finds none.
            for (int i = 0; i < 42; i++)
            {
                DateTime ddate = firstmondaydate.AddDays(i);
                CalendarMonthDay cmd = CalendarMonthDay.getThisDate(ddate);
                if (cmd == null) {
                    cmd = new CalendarMonthDay(stickcalendar, ddate);
                    cmd.Found = true;
                }
                else
                {
                    cmd.Found = true;
                }
            }
            // Remove items that are no longer in the month range.
            for (int i = CalendarMonthDay.calendarmonthdaylist.Count - 1; i >= 0; i--)
            {
                if (!CalendarMonthDay.calendarmonthdaylist[i].Found)
                    CalendarMonthDay.calendarmonthdaylist.RemoveAt(i);
            }

            // Go through day database and add only relavent items for this day.
            foreach (CellBounds cb in monthdaybounds)
            {
                int count = 0;
                // Cost grows as cells times database events, since every pair is tested.
                foreach (DbaseReadEvent dbri in scal.dbaseeventlist)
                {
                    // Skips the seven weekday header cells, which carry no date.
                    if (cb.Datetime != DateTime.MinValue)
                    {
                        if (cb.Datetime.InDateRange(dbri.StartDate, dbri.EndDate))
                        {
                            CalendarMonthDay cmd = CalendarMonthDay.getThisDate(cb.Datetime);
                            // The event is handed to addNecessaryDbri with this cell's date, and
                            // the day's items are re-sorted after each addition.
                            HelperClasses.addNecessaryDbri(cb.Datetime, dbri, cmd.DbaseReadItem);
                            cmd.SortDbaseReadItem();
                        }
                    }
                    count++;
                }
            }
        }
        /// <summary>
        /// On the first call it adds seven header cells with no date and an empty text area. Later
        /// calls find each cell by its label and only move it.
        /// </summary>
        static void createBoundsForDayofweekCells(List<DateCellBounds> bounds, StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            string[] dayofweekstrings = new string[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
            if (bounds.Count < 7)
            {
                for (int i = 0; i < 7; i++)
                {
                    string s = dayofweekstrings[i];
                    bounds.Add(new DateCellBounds(new Rectangle(bodycorner.X + cellwidth * i, bodycorner.Y, cellwidth, dayofweekframeheight), new Rectangle(), s, DateTime.MinValue, new Ellipse(), new Ellipse()));
                }
            }
            else
            {
                for (int i = 0; i < 7; i++)
                {
                    string dayofweek = dayofweekstrings[i];
                    Rectangle r1 = new Rectangle(bodycorner.X + cellwidth * i, bodycorner.Y, cellwidth, dayofweekframeheight);
                    DateCellBounds cb = HelperClasses.getDayOfWeekCell(bounds, dayofweek);
                    cb.Bounds = r1;
                }
            }
        }
        /// <summary>
        /// On the first call it builds 42 date cells, six weeks of seven days from firstmondaydate.
        /// Later calls find cells by date and refresh only their geometry and ellipses.
        /// </summary>
        static void createBoundsForDateCells(List<DateCellBounds> monthdaybounds, StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            // Seven header cells plus 42 date cells make 49, so fewer means the date cells have
            // not been built yet.
            if (monthdaybounds.Count < 49)
            { 
                for (int j = 0; j < 6; j++)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        DateTime ddate = firstmondaydate.AddDays(j*7+i);
                        string s = ddate.Day.ToString();
                        Rectangle r1 = new Rectangle(datebodycorner.X + cellwidth * i, datebodycorner.Y + cellheight * j, cellwidth, cellheight);

                        // The text area is 30 px wide when the cell is wider than 40 px, otherwise
                        // the cell width minus 10, and 0 below 11. For example, widths 100, 25 and
                        // 8 give 30, 15 and 0; the height follows the same pattern with 20 and 2.
                        int textwidth = cellwidth > 40 ? 30 : cellwidth > 10 ? cellwidth - 10 : 0;
                        int textheight = cellheight > 30 ? 20 : cellheight > 2 ? cellheight - 2 : 0;

                        Rectangle textrect = new Rectangle(r1.X + 7, r1.Y + 2, textwidth, textheight);
                        // A 5x5 red dot near the cell's top-left corner marks the selection.
                        Ellipse e1 = new Ellipse(new Rectangle(r1.X+2, r1.Y+2, 5, 5), Color.Red);
                        Ellipse we1 = HelperClasses.createWarnEllipse(r1);
                        DateCellBounds dcb = new DateCellBounds(r1, textrect, s, ddate, e1, we1);
                        // The selection is only applied while cells are being created, and
                        // clearing the flag lets just one cell take it.
                        if (ddate.Date == startdate.Date)
                        {
                            if (selected)
                            {
                                dcb.Selected = true;
                                selected = false;
                            }
                        }
                        monthdaybounds.Add(dcb);
                    }
                }
            }
            else
            {
                for (int j = 0; j < 6; j++)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        DateTime ddate = firstmondaydate.AddDays(j * 7 + i);
                        string s = ddate.Day.ToString();
                        Rectangle r1 = new Rectangle(datebodycorner.X + cellwidth * i, datebodycorner.Y + cellheight * j, cellwidth, cellheight);

                        int textwidth = cellwidth > 40 ? 30 : cellwidth > 10 ? cellwidth - 10 : 0;
                        int textheight = cellheight > 30 ? 20 : cellheight > 2 ? cellheight - 2 : 0;

                        Rectangle textrect = new Rectangle(r1.X + 7, r1.Y + 2, textwidth, textheight);
                        Ellipse e1 = new Ellipse(new Rectangle(r1.X + 2, r1.Y + 2, 5, 5), Color.Red);
                        Ellipse we1 = HelperClasses.createWarnEllipse(r1);
                        // Cells are matched by date, so a grid date with no existing record is
                        // left without geometry.
                        var dcb = HelperClasses.getCellRecord(monthdaybounds, ddate);
                        if (dcb != null)
                        {
                            dcb.Bounds = r1;
                            dcb.BoundsText = textrect;
                            dcb.Ellipse = e1;
                            dcb.WarnEllipse = we1;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// On the first call it adds six buttons; afterwards each is found by its id and only
        /// repositioned.
        /// </summary>
        static void createButtons(List<ButtonCellBounds> buttons, StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            if (buttons.Count < 5)
            {
                buttons.Add(new ButtonCellBounds(boundbuttonlastmonth, "<-", ButtonId.lastmonth));
                buttons.Add(new ButtonCellBounds(boundbuttonnextmonth, "->", ButtonId.nextmonth));
                buttons.Add(new ButtonCellBounds(boundbuttonday, "Day", ButtonId.dayview));
                buttons.Add(new ButtonCellBounds(boundbuttonweek, "Week", ButtonId.weekview));
                buttons.Add(new ButtonCellBounds(boundbuttonplus, "+", ButtonId.plusitem));
                buttons.Add(new ButtonCellBounds(boundbuttonversion, "v", ButtonId.version));
            }
            else
            {
                HelperClasses.getButtonFromID(buttons, ButtonId.lastmonth).Bounds = boundbuttonlastmonth;
                HelperClasses.getButtonFromID(buttons, ButtonId.nextmonth).Bounds = boundbuttonnextmonth;
                HelperClasses.getButtonFromID(buttons, ButtonId.dayview).Bounds = boundbuttonday;
                HelperClasses.getButtonFromID(buttons, ButtonId.weekview).Bounds = boundbuttonweek;
                HelperClasses.getButtonFromID(buttons, ButtonId.plusitem).Bounds = boundbuttonplus;
                HelperClasses.getButtonFromID(buttons, ButtonId.version).Bounds = boundbuttonversion;
            }
        }
        /// <summary>
        /// Returns the date itself when it is a Monday, otherwise it steps back day by day. A
        /// Sunday is reached at i=6, a Wednesday at i=2.
        /// </summary>
        internal static DateTime getPrevMonday(DateTime startdate)
        {
            if (startdate.DayOfWeek == DayOfWeek.Monday)
                return startdate;
            else
            {
                for (int i = 0; i < 7; i++)
                {
                    DateTime d = startdate.AddDays(-i);
                    if (d.DayOfWeek == DayOfWeek.Monday)
                        return d;
                }
            }
            // Reached only if the loop finds no Monday.
            return DateTime.MinValue;
        }
        /// <summary>
        /// Builds the 1st of the given month at midnight and returns the Monday on or before it.
        /// </summary>
        public static DateTime getMondayOfFirstWeek(DateTime startdate)
        {
            int mth = startdate.Month;
            int yr = startdate.Year;
            DateTime d = DateTime.MinValue;
            try {
                // The text is parsed with the current culture. If parsing fails, d stays
                // DateTime.MinValue, which is itself a Monday, so getPrevMonday returns it
                // unchanged.
                d = Convert.ToDateTime(yr.ToString() + "/" + mth.ToString() + "/1");
            } catch { }
            return getPrevMonday(d);
        }
        /// <summary>
        /// Write-only: it arms the one-shot selection that createBoundsForDateCells uses when it
        /// builds date cells.
        /// </summary>
        public static bool Selected
        {
            set { selected = value; }
        }

        public static void showWeekViewFrame(StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
        }
        public static void showDayViewFrame(StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
        }
        /// <summary>
        /// Drops the event hit boxes of every view, so none from the view or dates just left stays
        /// to be hovered or clicked.
        /// </summary>
        public static void ClearCanvas()
        {
            calevents.Clear();
            RenderWeek.calevents.Clear();
            RenderDay.calevents.Clear();
        }
    }
}
