/*
 * Paints the single-day view of a StickCalendar during a paint event and keeps the hit-test bounds
 * that the rest of the program reads from public static lists. showDayViewFrame first derives the
 * layout from the control's location and size into static fields. It then builds or refreshes the
 * cell, button, event and holiday bounds, and finally draws them, skipping most shapes that lie
 * outside the invalidated clip rectangle. Each stored event is drawn as a vertical line spanning
 * its hours, placed in the leftmost 10-pixel column not already taken by another event of the same
 * date. All state is static, so bounds and hover flags persist between paints and are updated in
 * place rather than recreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms; 

namespace TorlaTor
{
    /// <summary>
    /// Static painter for the day view; every field below is shared by all calls and overwritten on
    /// each paint, so only one day view can be laid out at a time.
    /// </summary>
    internal class RenderDay
    {
        /// <summary>
        /// Copied from the control on each paint; framerect is built from these.
        /// </summary>
        static Point location;
        static Size size;

        /// <summary>
        /// Control size minus 30 pixels in each direction, e.g. a 400x600 control gives a 370x570
        /// frame.
        /// </summary>
        static Size rectsize;
        static Rectangle framerect;

        static Rectangle headerrect; // location in window
        static Rectangle fullheaderrect;
        /// <summary>
        /// Hit areas for the header buttons; createButtons copies them into the ButtonCellBounds
        /// entries on every paint.
        /// </summary>
        static Rectangle boundbuttondaybefore;
        static Rectangle boundbuttondayafter;
        static Rectangle boundbuttonplus;
        static Rectangle boundbuttonversion;

        static Rectangle boundbuttonweek;
        static Rectangle boundbuttonmonth;

        static int calendarviewbuttonwidth;

        static int topcornerbuttonwidth;

        /// <summary>
        /// Height of the strip holding the abbreviated day name, between the header and the date
        /// cell.
        /// </summary>
        static int dayofweekframeheight;

        static Point bodycorner; // y = corner of header rect;
        static Point datebodycorner; // includes room for dow
        static int bodyheight; // extends to bottom of the frame
        static int cellheight; // bodyheight - dow height
        static int bodywidth;
        static int cellwidth;
        static Rectangle body; // rectangle including dow

        /// <summary>
        /// Public and not assigned anywhere in this class.
        /// </summary>
        public static DateTime firstmondaydate;

        public static List<Rectangle> toinvalidate = new List<Rectangle>();

        /// <summary>
        /// Size of the month-and-year header text; getLineFromDbaseItem uses its Height to start
        /// event lines below the day number. It is only re-measured when the header lies inside the
        /// clip rectangle.
        /// </summary>
        public static Size sizetext;

        /// <summary>
        /// Index 0 is the day-of-week strip (its Datetime is DateTime.MinValue) and index 1 is the
        /// date cell; the create methods rely on this order.
        /// </summary>
        public static List<DateCellBounds> daydaybounds = new List<DateCellBounds>();

        /// <summary>
        /// Pending selection flag set through Selected; it is consumed the first time the date cell
        /// is created and then cleared.
        /// </summary>
        static bool selected;

        /// <summary>
        /// Six header buttons, created once and afterwards only moved.
        /// </summary>
        public static List<ButtonCellBounds> buttons = new List<ButtonCellBounds>();

        /// <summary>
        /// One entry per drawn event, kept across paints for hover drawing and for the column
        /// collision test in getLineFromDbaseItem.
        /// </summary>
        public static List<DbaseEventBounds> calevents = new List<DbaseEventBounds>();

        /// <summary>
        /// One entry per holiday text, with the bounds of the "H" marker and of its day cell.
        /// </summary>
        public static List<HolidayBounds> calholidays = new List<HolidayBounds>();

        static StickCalendar stickcalendar;

        /// <summary>
        /// Layout must be computed before the create methods run, because they read the static
        /// rectangles and cell sizes set here; the draw loops then read what those methods built.
        /// </summary>
        public static void showDayViewFrame(StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            stickcalendar = scal;

            location = scal.Location;
            size = scal.Size;
            rectsize = new Size(size.Width - 30, size.Height - 30);

            framerect = new Rectangle(location.X, location.Y, rectsize.Width, rectsize.Height);

            topcornerbuttonwidth = 35;

            // Worked example for a control at (0,0) sized 400x600: header (35,3,300,30), full
            // header (0,0,370,33), body corner (0,33), date corner (0,58), body height 567-30=537,
            // cell height 512.
            headerrect = new Rectangle(location.X + topcornerbuttonwidth, location.Y + 3,
                size.Width - 100, 30);
            fullheaderrect = new Rectangle(location.X, location.Y,
                size.Width - 30, 33);

            dayofweekframeheight = 25;

            bodycorner = new Point(framerect.X, headerrect.Y + headerrect.Height);
            datebodycorner = new Point(framerect.X, headerrect.Y + headerrect.Height + dayofweekframeheight);
            bodyheight = (framerect.Height - 3) - headerrect.Height;
            cellheight = bodyheight - (dayofweekframeheight );
            bodywidth = framerect.Width;
            cellwidth = bodywidth;

            body = new Rectangle(bodycorner.X, bodycorner.Y, bodywidth, bodyheight);

            int extendwidth = 30;
            // For the 400x600 example the buttons land at: day before (0,0,35,33), day after
            // (335,0,35,33), week (35,3,70,30), month (265,3,70,30), plus (235,3,30,30), version
            // (105,3,30,30).
            boundbuttondaybefore = new Rectangle(framerect.X, 
                framerect.Y, topcornerbuttonwidth, 
                fullheaderrect.Height);

            boundbuttondayafter = new Rectangle(headerrect.X + headerrect.Width, 
                framerect.Y, topcornerbuttonwidth, 
                fullheaderrect.Height);

            calendarviewbuttonwidth = 70;
            boundbuttonweek = new Rectangle(framerect.X + topcornerbuttonwidth, 
                headerrect.Y,                 
                calendarviewbuttonwidth,
                headerrect.Height);

            boundbuttonmonth = new Rectangle(headerrect.X + headerrect.Width - calendarviewbuttonwidth,
                headerrect.Y, calendarviewbuttonwidth, 
                headerrect.Height);

            boundbuttonplus = new Rectangle(headerrect.X + headerrect.Width - calendarviewbuttonwidth - extendwidth, 
                headerrect.Y, extendwidth,
                headerrect.Height);

            boundbuttonversion = new Rectangle(framerect.X + topcornerbuttonwidth + calendarviewbuttonwidth,
                headerrect.Y, extendwidth,
                headerrect.Height);

            // A too-small control skips both building and drawing, so the lists keep the bounds
            // from the last paint that fit.
            if (bodyheight <= 0 || !(bodywidth > 0))
            {
                return;
            }

            // Order matters: the day-of-week cell must be added first so it takes index 0 and the
            // date cell takes index 1.
            createBoundsForDayofweekCells(daydaybounds, scal, startdate, e);

            createBoundsForDateCells(daydaybounds, scal, startdate, e);
            createButtons(buttons, scal, startdate, e);
            // Attaches the events to the day entries before the draw loop below reads them.
            createDayDays(scal, startdate, e);
            createWeekDayHolidays(scal, e);

            using SolidBrush textbrush = new SolidBrush(Color.Black);
            using SolidBrush textbrushunselected = new SolidBrush(Color.Gray);
            using SolidBrush textbrushunselectedholiday = new SolidBrush(Color.LightGray);

            using SolidBrush eventbrush = new SolidBrush(Color.Red);
            using SolidBrush eventbrushhover = new SolidBrush(Color.Blue);
            using Pen eventpen = new Pen(Color.Red);

            using Font font = new Font("Arial", 14);

            using (Pen p = new Pen(Color.Black))
            {
                if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, framerect))
                    e.Graphics.DrawRectangle(p, framerect);

                if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, headerrect))
                {
                    e.Graphics.DrawRectangle(p, headerrect);

                    // Centred by subtracting half the measured text width from the header's
                    // midpoint.
                    string mystring = startdate.ToString("MMMM") + " " + startdate.Year.ToString();

                    sizetext = TextRenderer.MeasureText(mystring, font);

                    e.Graphics.DrawString(mystring,
                               font,
                               textbrush,
                               headerrect.X + (headerrect.Width / 2) - (sizetext.Width / 2),
                               headerrect.Y + 2);

                }

                if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, boundbuttonplus))
                    e.Graphics.DrawRectangle(p, boundbuttonplus);

                if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, boundbuttonversion))
                    e.Graphics.DrawRectangle(p, boundbuttonversion);

            }

            using (Pen p = new Pen(Color.Black))
            {
                // k counts cells; only the first one, the day-of-week strip, uses the smaller text
                // offset.
                int k = 0;
                foreach (DateCellBounds wd in daydaybounds)
                {
                    // Reset each paint; it is set again below when any event of the day cannot be
                    // placed.
                    wd.Warning = false;

                    e.Graphics.DrawRectangle(p, wd.Bounds);

                    if (wd.Selected)
                    {
                        wd.Ellipse.DrawEllipse(e.Graphics);
                    }

                    if (wd.Hover)
                        e.Graphics.FillRectangle(textbrushunselected, wd.BoundsText);

                    if (k < 1)
                        e.Graphics.DrawString(wd.Text,
                            font, textbrush, wd.Bounds.X + 5, wd.Bounds.Y);
                    else
                    {
                        e.Graphics.DrawString(wd.Text,
                            font, textbrush, wd.Bounds.X + 10, wd.Bounds.Y + 2);
                    }

                    CalendarDayDay cdd = CalendarDayDay.getThisDate(wd.Datetime);

                    if (cdd == null)
                        continue;

                    using Pen daypen = new Pen(Color.Black, 2);
                    // Sorting first gives the column assignment below a fixed order.
                    cdd.DbaseReadItem.Sort();
                    // Passed by ref; getLineFromDbaseItem overwrites it with the chosen column
                    // only when it returns a line.
                    int column = -1;

                    // Clearing this date's bounds first means the collision test only sees events
                    // already placed in this pass; a zero-sized rectangle at the origin does not
                    // intersect the probes.
                    removeDay(calevents, cdd);

                    foreach (DbaseReadEvent dbri in cdd.DbaseReadItem)
                    {
                        Line line = getLineFromDbaseItem(dbri, ref column, wd.Bounds, startdate);

                        if (line == null)
                        {
                            // An event with no room, bad times or a too-small cell is not drawn;
                            // the warning ellipse is shown for the cell instead.
                            wd.Warning = true;
                            continue;
                        }

                        e.Graphics.DrawLine(daypen, line.Point1.X, line.Point1.Y, line.Point2.X, line.Point2.Y);

                        HelperClasses.DrawCrossesOnLine(daypen, line.Point1, line.Point2, e);

                        // Hit rectangle 6 pixels wide centred on the line and 1 pixel beyond each
                        // end, e.g. a line from (106,296) to (106,343) gives (103,295,6,49).
                        Rectangle tmp = new Rectangle(line.Point1.X - 3, line.Point1.Y - 1, 6, (line.Point2.Y - line.Point1.Y + 2));

                        // Existing entries are matched by event id and moved, so hover state on
                        // the entry is kept.
                        DbaseEventBounds dbrieb = HelperClasses.getCaleventFromDbaseId(dbri, calevents);

                        if (dbrieb == null)
                        {
                            calevents.Add(new DbaseEventBounds(tmp, "dbase item event", dbri.Eventid, dbri.StartDate, column));
                        }
                        else
                        {
                            dbrieb.Bounds = tmp;
                            dbrieb.Column = column;
                        }
                    }

                    if (wd.Warning)
                        wd.WarnEllipse.DrawEllipse(e.Graphics);
                    k++;
                }

                foreach (ButtonCellBounds wd in buttons)
                {
                    if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, wd.Bounds))
                    {
                        if (wd.Hover)
                            e.Graphics.FillRectangle(textbrushunselected, wd.Bounds);

                        // Only buttons with these two ids get an outline here; the plus and
                        // version boxes were outlined above.
                        if (wd.buttonId == ButtonId.dayview ||
                            wd.buttonId == ButtonId.weekview)
                            e.Graphics.DrawRectangle(p, wd.Bounds);

                        e.Graphics.DrawString(wd.Text,
                                        font, textbrush, wd.Bounds.X + 10, wd.Bounds.Y + 2);
                    }
                }

                foreach (HolidayBounds wd in calholidays)
                {
                    if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, wd.Bounds))
                    {
                        // dont display if out of day bounds
                        if (wd.DayBound.Contains(wd.Bounds))
                        {
                            if (wd.Hover)
                                e.Graphics.FillRectangle(textbrushunselectedholiday, wd.Bounds);

                            e.Graphics.DrawRectangle(p, wd.Bounds);

                            e.Graphics.DrawString("H",
                                font, textbrush, wd.Bounds.X + 2, wd.Bounds.Y + 2);
                        }
                    }
                }

                // do this after cdd ellipses, since they may overlap the hover
                foreach (DbaseEventBounds dbeb in calevents)
                {
                    if (HelperClasses.areRectLinesPartiallyContained(e.ClipRectangle, dbeb.Bounds))
                    {
                        if (dbeb.Hover)
                            e.Graphics.FillRectangle(eventbrush, dbeb.Bounds);
                    }
                }

            }
        }

        /// <summary>
        /// Zeroes the bounds of every entry whose date string equals the day's date, keeping the
        /// entries and their flags; looping backwards does not matter since nothing is removed.
        /// </summary>
        private static void removeDay(List<DbaseEventBounds> calevents, CalendarDayDay cdd)
        {
            for (int i = calevents.Count -1; i >= 0; i--)
            {
                DbaseEventBounds dbeb = calevents[i];

                if (dbeb.Datetime.ToString("yyyy-MM-dd") == cdd.Datetime.ToString("yyyy-MM-dd"))
                {
                    // keep the item in the list, only clear its bounds
                    dbeb.Bounds = new Rectangle(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Write-only; the value is applied to the date cell when it is next created in
        /// createBoundsForDateCells.
        /// </summary>
        public static bool Selected
        {
            set
            {
                selected = value;
            }
        }

        /// <summary>
        /// Delegates to HelperClasses.getPrevMonday.
        /// </summary>
        public static DateTime getMondayOfThisWeek(DateTime startdate)
        {
            return HelperClasses.getPrevMonday(startdate);
        }

        /// <summary>
        /// Adds the date cell at index 1 when the list holds fewer than two entries, otherwise
        /// moves and retexts the existing one; the loops run once, so the cellwidth * i offset is
        /// always zero.
        /// </summary>
        private static void createBoundsForDateCells(
            List<DateCellBounds> weekdaybounds,
            StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            if (weekdaybounds.Count < 2)
            {
                for (int i = 0; i < 1; i++)
                {

                    string mydate = startdate.Day.ToString();

                    Rectangle bounds =
                            new Rectangle(datebodycorner.X + (cellwidth * i), datebodycorner.Y, cellwidth, cellheight);

                    // Text box is 30 wide for cells wider than 40, else 10 less than the cell,
                    // else 0; e.g. a 35-wide cell gives 25. The height rule works the same way
                    // with 20 and 2.
                    int boundswidthtext = cellwidth > 40 ? 30 : cellwidth > 10 ? cellwidth - 10 : 0;
                    int boundsheighttext = cellheight > 30 ? 20 : cellheight > 2 ? cellheight - 2 : 0;

                    Rectangle textbounds =
                        new Rectangle(bounds.X + 7, bounds.Y + 2, boundswidthtext, boundsheighttext);

                    Ellipse warnEllipse = HelperClasses.createWarnEllipse(bounds);
                    Ellipse ellipse = new Ellipse(new Rectangle(bounds.X + 2, bounds.Y + 2, 5, 5), Color.Red);

                    DateCellBounds wd = new DateCellBounds(bounds, 
                        textbounds, mydate, startdate, ellipse, warnEllipse);

                    // The pending selection is applied only on creation and then cleared, so it
                    // marks the first date cell made after it was set.
                    if (selected == true)
                    {
                        wd.Selected = true;
                        selected = false;
                    }
                    weekdaybounds.Add(wd);
                }
            }
            else
            {
                // Update path: only bounds, text bounds, ellipses and text are refreshed; flags
                // such as Selected and Hover stay on the existing object.
                for (int i = 0; i < 1; i++)
                {

                    string mydate = startdate.Day.ToString();

                    Rectangle bounds =
                            new Rectangle(datebodycorner.X + (cellwidth * i), datebodycorner.Y, cellwidth, cellheight);

                    int boundswidthtext = cellwidth > 40 ? 30 : cellwidth > 10 ? cellwidth - 10 : 0;
                    int boundsheighttext = cellheight > 30 ? 20 : cellheight > 2 ? cellheight - 2 : 0;

                    Rectangle textbounds =
                        new Rectangle(bounds.X + 7, bounds.Y + 2, boundswidthtext, boundsheighttext);

                    Ellipse ellipse = new Ellipse(new Rectangle(bounds.X + 2, bounds.Y + 2, 5, 5), Color.Red);
                    Ellipse warnEllipse = HelperClasses.createWarnEllipse(bounds);

                    DateCellBounds wd = weekdaybounds[1];
                    if (wd != null)
                    {
                        wd.Bounds = bounds;
                        wd.BoundsText = textbounds;
                        wd.Ellipse = ellipse;
                        wd.Text = mydate;
                        wd.WarnEllipse = warnEllipse;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the vertical line for one event inside a day cell, trying columns 10 pixels
        /// apart from the left until one does not intersect another event's stored bounds for the
        /// same start date; column receives the chosen index.
        /// </summary>
        private static Line getLineFromDbaseItem(DbaseReadEvent dbri, 
            ref int column, Rectangle bounds, DateTime startdate)
        {
            Line line = null;
            for (int i = 0; i < 200; i++)
            {
                Point point1 = new Point();
                Point point2 = new Point();

                // Event area sits 6 pixels in from the left and below the header text, e.g. bounds
                // (100,100,300,500) with text height 22 give (106,125,294,472).
                Rectangle rectEvent = new Rectangle(
                    bounds.X + 6,
                    bounds.Y + sizetext.Height + 3,
                    bounds.Width - 6,
                    bounds.Height - sizetext.Height - 6);

                // A cell too small to hold the event area yields no line.
                if (!(rectEvent.X >= 0 && rectEvent.Y >= 0 && rectEvent.Width >= 0 && rectEvent.Height >= 0))
                {
                    return null;
                }

                point1.X = rectEvent.X + (i * 10);
                point2.X = rectEvent.X + (i * 10);

                // Column limit follows the cell width: with X 106 and width 294, column 29 (x 396)
                // fits and column 30 (x 406) returns null.
                if (point1.X > rectEvent.X + rectEvent.Width)
                    return null; // by definition we can not allow more than X columns in calendar

                // Reversed times are rejected before any position is computed.
                if (dbri.EndDate < dbri.StartDate)
                {
                    return null;
                }

                // Integer division: a 472-pixel area gives 19 pixels per hour, so midnight to
                // midnight covers 456 pixels and lines are clamped to the area's bottom.
                int hourheight = rectEvent.Height / 24;
                int bottom = rectEvent.Y + rectEvent.Height;

                // On a later day of a multi-day event the line starts at the top; on a middle day
                // it fills the whole height, and on the end day it stops at the end time of day.
                if (afterFirstOfMultiDay(dbri, startdate))
                {
                    point1.Y = rectEvent.Y;

                    if (middletOfMultiDay(dbri, startdate))
                        point2.Y = rectEvent.Y + rectEvent.Height;
                    else
                    {
                        // Time of day of the end, e.g. 14:30 gives 14.5 hours, 19 * 14.5 = 275.5,
                        // truncated to 275 pixels below the top.
                        TimeSpan ts = dbri.EndDate - dbri.EndDate.Date;
                        double decodinghours = ts.TotalMinutes / 60;
                        int locationposition = point1.Y + (int)(hourheight * decodinghours);

                        if (locationposition > bottom)
                            point2.Y = bottom;
                        else
                            point2.Y = locationposition;
                    }

                    line = new Line(point1, point2);
                }
                else
                {
                    // Only the start hour is used, so 9:45 starts at the 9:00 position, while the
                    // length includes minutes: 9:00 to 11:30 with 19 pixels per hour runs from 296
                    // to 343 when the area starts at 125.
                    point1.Y = rectEvent.Y + (hourheight * dbri.StartDate.Hour);

                    TimeSpan ts = dbri.EndDate - dbri.StartDate;
                    double decodinghours = ts.TotalMinutes / 60;
                    int locationposition = point1.Y + (int)(hourheight * decodinghours);

                    if (locationposition > bottom)
                        point2.Y = bottom;
                    else
                        point2.Y = locationposition;

                    line = new Line(point1, point2);
                }


                // check for blank space for this event
                bool toused = false;
                // Collision probe has a 3-pixel vertical margin, 2 pixels more than the stored hit
                // rectangle, so lines in one column also keep a small gap.
                Rectangle tmp = new Rectangle(line.Point1.X - 3, line.Point1.Y - 3, 6, (line.Point2.Y - line.Point1.Y + 6));
                foreach (DbaseEventBounds dbeb in calevents)
                {
                    // Dates are compared through their yyyy-MM-dd strings, which ignores the time
                    // of day.
                    if (dbeb.Datetime.ToString("yyyy-MM-dd") == dbri.StartDate.ToString("yyyy-MM-dd"))
                    {
                        if (dbeb.eventId != dbri.Eventid)
                        {
                            if (dbeb.Bounds.IntersectsWith(tmp))
                            {
                                toused = true;
                                break;
                            }
                        }
                    }
                }

                // An occupied column leaves this branch empty so the loop tries the next column.
                if (toused == true)
                {

                }
                else
                {
                    column = i;
                    return line;
                }
            }

            // Reached only after all 200 columns collided.
            return null;
        }


        /// <summary>
        /// True only for a day strictly between the first and last date of a multi-day event; the
        /// event's own first and last dates and single-day events give false.
        /// </summary>
        static bool middletOfMultiDay(DbaseReadEvent dbri, DateTime startdate)
        {
            if (dbri.StartDate.Date == dbri.EndDate.Date) // 1
                return false;
            else if (dbri.StartDate.Date == startdate.Date) // 2
                return false;
            else if (dbri.EndDate.Date == startdate.Date)
                return false;
            else if (startdate.InDateRange(dbri.StartDate.Date, dbri.EndDate.Date)) // 3
                return true;
            return false;
        }

        /// <summary>
        /// True for any day after the first date of a multi-day event, including its last day, when
        /// startdate falls within the event's date range per InDateRange.
        /// </summary>
        static bool afterFirstOfMultiDay(DbaseReadEvent dbri, DateTime startdate)
        {
            if (dbri.StartDate.Date == dbri.EndDate.Date) // 1
                return false;
            else if (dbri.StartDate.Date == startdate.Date) // 2
                return false;
            else if (startdate.InDateRange(dbri.StartDate.Date, dbri.EndDate.Date)) // 3
                return true;
            return false;
        }

        /// <summary>
        /// Searches the stored bounds for an entry with this event id dated within the event's
        /// range, skipping entries dated on its first day; a single-day event gives false for every
        /// entry.
        /// </summary>
        static bool afterFirstOfMultiDay(DbaseReadEvent dbri, List<DbaseEventBounds> calevents)
        {
            foreach (DbaseEventBounds dbeb in calevents)
            {
                if (dbri.StartDate.Date == dbri.EndDate.Date) // 1
                    continue;
                else if (dbri.StartDate.Date == dbeb.Datetime.Date) // 2
                    continue;

                if (dbeb.eventId == dbri.Eventid)
                    if (dbeb.Datetime.InDateRange(dbri.StartDate.Date, dbri.EndDate.Date)) // 3
                        return true;
            }
            return false;
        }

        /// <summary>
        /// For each day entry with a holiday text, finds the matching cell by date and places an
        /// "H" marker box 45 pixels right of the cell's left edge, sized to the measured letter
        /// plus 6.
        /// </summary>
        static void createWeekDayHolidays(StickCalendar scal, PaintEventArgs e)
        {
            using Font font = new Font("Arial", 14);
            Size sizetext = TextRenderer.MeasureText("H", font);

            foreach (CalendarDayDay cwd in CalendarDayDay.calendardaydaylist)
            {
                if (cwd.Holiday != "")
                {
                    HolidayBounds hb = null;
                    // Existing entries are matched by holiday text only; without a break, the last
                    // matching entry wins.
                    foreach (HolidayBounds hbs in calholidays)
                    {
                        if (hbs.Text == cwd.Holiday)
                        {
                            hb = hbs;
                        }
                    }

                    CellBounds cc = null;
                    foreach (CellBounds cd in daydaybounds)
                    {
                        if (cd.Datetime.ToString("yyyy-MM-dd") == cwd.Datetime.ToString("yyyy-MM-dd"))
                        {
                            cc = cd;
                            break;
                        }
                    }

                    // Holidays on days with no cell in this view are skipped.
                    if (cc == null)
                        continue;

                    Rectangle tmpcr = new Rectangle(cc.Bounds.X + 45, cc.Bounds.Y, 
                        sizetext.Width + 6, sizetext.Height + 6);

                    if (hb == null)
                        calholidays.Add(new HolidayBounds(tmpcr, cwd.Holiday, cwd.Datetime, cc.Bounds));
                    else
                    {
                        hb.Bounds = tmpcr;
                        hb.DayBound = cc.Bounds;
                    }

                }
            }
        }

        /// <summary>
        /// Makes sure a day entry exists for startdate, then adds every stored event whose range
        /// covers a cell's date to that day's event list.
        /// </summary>
        static void createDayDays(StickCalendar scal,
            DateTime startdate, PaintEventArgs e)
        {

            for (int j = 0; j < 1; j++)
            {
                CalendarDayDay cdd = CalendarDayDay.getThisDate(startdate);

                if (cdd == null)
                {
                    // create cdd does not exist
                    new CalendarDayDay(stickcalendar, startdate);
                }
                else
                {
                    // cdd exists - no need to re-add
                }
            }

            foreach (CellBounds cell in daydaybounds)
            {
                foreach (DbaseReadEvent dbri in scal.dbaseeventlist)
                {
                    // Skips the day-of-week strip, whose date is DateTime.MinValue.
                    if (cell.Datetime != DateTime.MinValue) // this is due to dayview addition
                        if (cell.Datetime.InDateRange(dbri.StartDate, dbri.EndDate))
                        {
                            CalendarDayDay cdd = CalendarDayDay.getThisDate(cell.Datetime);

                            if (cdd != null)
                            {
                                
                                // Walks from the event's start one day at a time until its end
                                // date, at most 200 days; e.g. Monday 10:00 to Wednesday 09:00
                                // passes Monday, Tuesday and Wednesday, then stops.
                                for(int i = 0; i < 200; i++)
                                {
                                    DateTime dt = dbri.StartDate.AddDays(i);

                                    HelperClasses.addNecessaryDbri(dt, dbri, cdd.DbaseReadItem);

                                    if (dt.Date >= dbri.EndDate.Date)
                                    {
                                        break;
                                    }
                                }
                                cdd.SortDbaseReadItem();
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Keeps the day-of-week strip at index 0, created on the first call and afterwards moved
        /// and retexted with the abbreviated day name of startdate.
        /// </summary>
        private static void createBoundsForDayofweekCells(
            List<DateCellBounds> bounds,
            StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            string text = startdate.ToString("ddd");

            if (bounds.Count < 1)
            {
                for (int i = 0; i < 1; i++)
                {
                    Rectangle bd = new Rectangle(bodycorner.X + (cellwidth * i),
                        bodycorner.Y, cellwidth, dayofweekframeheight);

                    // Empty text bounds and default ellipses, with DateTime.MinValue marking this
                    // cell as having no date.
                    bounds.Add(new DateCellBounds(bd, new Rectangle(), text, DateTime.MinValue, new Ellipse(), new Ellipse()));
                }
            }
            else
            {
                for (int i = 0; i < 1; i++)
                {
                    Rectangle bd = new Rectangle(bodycorner.X + (cellwidth * i),
                        bodycorner.Y, cellwidth, dayofweekframeheight);

                    DateCellBounds dcb = bounds[0];
                    dcb.Bounds = bd;
                    dcb.Text = text;
                }
            }
        }

        /// <summary>
        /// With fewer than five buttons all six are added; after that the existing buttons are
        /// found by id and only their bounds are updated, keeping hover state.
        /// </summary>
        static void createButtons(
            List<ButtonCellBounds> buttons,
            StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            if (buttons.Count < 5)
            {
                buttons.Add(new ButtonCellBounds(boundbuttondaybefore, "<-", ButtonId.daybefore));
                buttons.Add(new ButtonCellBounds(boundbuttondayafter, "->", ButtonId.dayafter));
                buttons.Add(new ButtonCellBounds(boundbuttonweek, "Week", ButtonId.weekview));
                buttons.Add(new ButtonCellBounds(boundbuttonmonth, "Month", ButtonId.monthview));
                buttons.Add(new ButtonCellBounds(boundbuttonplus, "+", ButtonId.plusitem));
                buttons.Add(new ButtonCellBounds(boundbuttonversion, "v", ButtonId.version));
            }
            else
            {
                HelperClasses.getButtonFromID(buttons, ButtonId.daybefore).Bounds = boundbuttondaybefore;
                HelperClasses.getButtonFromID(buttons, ButtonId.dayafter).Bounds = boundbuttondayafter;
                HelperClasses.getButtonFromID(buttons, ButtonId.weekview).Bounds = boundbuttonweek;
                HelperClasses.getButtonFromID(buttons, ButtonId.monthview).Bounds = boundbuttonmonth;
                HelperClasses.getButtonFromID(buttons, ButtonId.plusitem).Bounds = boundbuttonplus;
                HelperClasses.getButtonFromID(buttons, ButtonId.version).Bounds = boundbuttonversion;
            }
        }

    }
}
