/*
 * Paints a one-week calendar view during a control's paint event and keeps static hit-area lists
 * for its cells, buttons, holiday markers and event lines. showWeekViewFrame recomputes every
 * layout rectangle from the control's location and size on each paint. It then calls the create
 * methods, which fill the shared lists on the first paint and afterwards only move the existing
 * entries. weekdaybounds holds seven day-name cells followed by seven date cells, and the count
 * checks and the paint loop depend on that order. Event lines are laid out per date cell in
 * columns, so that events of one day whose lines would overlap sit side by side, and their hit
 * areas are stored in calevents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace TorlaTor
{
    class RenderWeek
    {
        public static List<Rectangle> toinvalidate = new List<Rectangle>();
        /// <summary>
        /// Day-name cells come first (seven entries dated DateTime.MinValue), then the seven date
        /// cells; the paint loop tells them apart only by position.
        /// </summary>
        public static List<DateCellBounds> weekdaybounds = new List<DateCellBounds>();
        public static List<ButtonCellBounds> buttons = new List<ButtonCellBounds>();
        /// <summary>
        /// Hit areas of drawn event lines; getLineFromDbaseItem reads them so that a new line is
        /// not placed on top of another event's line of the same day.
        /// </summary>
        public static List<DbaseEventBounds> calevents = new List<DbaseEventBounds>();
        /// <summary>
        /// Holiday markers, each holding the bounds of the day cell it belongs to so the marker can
        /// be hidden when it does not fit inside that cell.
        /// </summary>
        public static List<HolidayBounds> calholidays = new List<HolidayBounds>();
        /// <summary>
        /// The layout values below are static and rewritten on every call to showWeekViewFrame, so
        /// the create methods always read the geometry of the current paint.
        /// </summary>
        private static Point location;
        private static System.Drawing.Size size;
        private static System.Drawing.Size rectsize;
        private static Rectangle framerect;
        private static Rectangle headerrect;
        private static Rectangle fullheaderrect;
        private static Rectangle boundbuttonlastweek;
        private static Rectangle boundbuttonnextweek;
        private static Rectangle boundbuttonplus;
        private static Rectangle boundbuttonversion;
        private static Rectangle boundbuttonday;
        private static Rectangle boundbuttonmonth;
        private static int calendarviewbuttonwidth;
        private static int topcornerbuttonwidth;
        private static int dayofweekframeheight;
        private static Point bodycorner;
        private static Point datebodycorner;
        private static int bodyheight;
        private static int cellheight;
        private static int bodywidth;
        private static int cellwidth;
        private static Rectangle body;

        /// <summary>
        /// Monday of the displayed week, set by createBoundsForDateCells and read afterwards by
        /// createWeekDays.
        /// </summary>
        public static DateTime firstmondaydate;
        /// <summary>
        /// Holds the last measured header text size; getLineFromDbaseItem uses its height as the
        /// top margin inside a date cell, so it carries whatever the header last measured, or an
        /// empty size before the header is first drawn.
        /// </summary>
        public static System.Drawing.Size sizetext;
        /// <summary>
        /// One-shot flag: when the date cells are first built, the cell matching startdate is
        /// marked selected and the flag is cleared.
        /// </summary>
        private static bool selected = false;
        private static StickCalendar stickcalendar;
        public RenderWeek()
        {

        }

        public static void showWeekViewFrame(StickCalendar scal, System.DateTime startdate, PaintEventArgs e)
        {
            stickcalendar = scal;
            location = scal.Location;
            size = scal.Size;
            // Example: a 730 by 530 control at (0,0) gives a 700 by 500 frame, a header of 630 by
            // 30 at (35,3), a body starting at y 33 and 467 high, date cells starting at y 58 and
            // 442 high, and seven columns each 100 wide.
            rectsize = new System.Drawing.Size(size.Width - 30, size.Height - 30);
            framerect = new Rectangle(location.X, location.Y, rectsize.Width, rectsize.Height);
            topcornerbuttonwidth = 35;

            headerrect = new System.Drawing.Rectangle(
                location.X + topcornerbuttonwidth,
                location.Y + 3,
                size.Width - 100,
                30);
            // The full header band is the frame's width and 33 high, which covers the header's
            // 3-pixel top offset plus its 30-pixel height; the week arrow buttons take this
            // height.
            fullheaderrect = new Rectangle(location.X, location.Y, size.Width - 30, 33);
            dayofweekframeheight = 25;
            bodycorner = new Point(
                framerect.X,
                headerrect.Y + headerrect.Height
            );
            datebodycorner = new Point(framerect.X, headerrect.Y + headerrect.Height + dayofweekframeheight);
            bodyheight = framerect.Height - 3 - headerrect.Height;
            cellheight = bodyheight - dayofweekframeheight;
            bodywidth = framerect.Width;
            // Integer division can leave up to six pixels at the right of the frame outside every
            // column.
            cellwidth = bodywidth / 7;

            body = new Rectangle(bodycorner.X, bodycorner.Y, bodywidth, bodyheight);
            int plusbuttonwidth = 30;
            boundbuttonlastweek = new System.Drawing.Rectangle(framerect.X, framerect.Y, topcornerbuttonwidth, fullheaderrect.Height);
            // The header ends 65 pixels before the control's right side, so this 35-wide button
            // ends flush with the frame's right edge (665 to 700 in the example).
            boundbuttonnextweek = new System.Drawing.Rectangle(
                headerrect.X + headerrect.Width, framerect.Y,
                topcornerbuttonwidth,
                fullheaderrect.Height);
            calendarviewbuttonwidth = 70;
            boundbuttonday = new System.Drawing.Rectangle(
                framerect.X + topcornerbuttonwidth,
                headerrect.Y,
                calendarviewbuttonwidth,
                headerrect.Height);
            // The month button sits at the header's right end, the plus button directly to its
            // left and the version button directly right of the day button; in the example these
            // start at x 595, 565 and 105.
            boundbuttonmonth = new System.Drawing.Rectangle(
                headerrect.X + headerrect.Width - calendarviewbuttonwidth,
                headerrect.Y,
                calendarviewbuttonwidth,
                headerrect.Height);
            boundbuttonplus = new System.Drawing.Rectangle(headerrect.X + headerrect.Width - calendarviewbuttonwidth - plusbuttonwidth,
                                                                          headerrect.Y,
                                                                          plusbuttonwidth,
                                                                          headerrect.Height);
            boundbuttonversion = new System.Drawing.Rectangle(
                framerect.X + topcornerbuttonwidth + calendarviewbuttonwidth,
                headerrect.Y,
                plusbuttonwidth,
                headerrect.Height);
          
            // A control too small to have a body gets only its layout fields updated, with no
            // cells created or drawn.
            if (bodyheight > 0 && bodywidth > 0)
            {// ladda dba event ,ladda holidays 

                // Order matters: day-name cells must exist before date cells, because
                // createBoundsForDateCells uses a count of 14 to tell whether its cells exist and
                // the paint loop treats the first seven entries as day names.
                // createBoundsForDateCells also sets firstmondaydate, which createWeekDays needs,
                // and the holiday pass needs the date cells' bounds.
                RenderWeek.createBoundsForDayofweekCells(weekdaybounds, scal, startdate, e);
                RenderWeek.createBoundsForDateCells(weekdaybounds, scal, startdate, e);
                RenderWeek.createButtons(buttons, scal, startdate, e);
                RenderWeek.createWeekDays(scal, e);
                RenderWeek.createWeekDayHolidays(scal, e);

                using SolidBrush mainfontbrush = new SolidBrush(Color.Black);
                using SolidBrush gray = new SolidBrush(Color.Gray);
                using SolidBrush lightgray = new SolidBrush(Color.LightGray);
                using SolidBrush red = new SolidBrush(Color.Red);
                using SolidBrush blue = new SolidBrush(Color.Blue);

                using Pen red2 = new Pen(Color.Red);
                 using Font font = new Font("Arial", 14.0f);
                using (Pen headerpen = new Pen(Color.Black))
                {
                    if (HelperClasses.areRectLinesPartiallyContained(
                        e.ClipRectangle,
                        framerect
                          ))
                        e.Graphics.DrawRectangle(headerpen, framerect);

                    if (HelperClasses.areRectLinesPartiallyContained(
                        e.ClipRectangle,
                        headerrect
                          ))
                    {
                        e.Graphics.DrawRectangle(headerpen, headerrect);





                        // Header text is the full month name and year of startdate in the current
                        // culture, centered: with the header at x 35, 630 wide, and text 150 wide,
                        // drawing starts at 35 + 315 - 75 = 275.
                        string headertext = startdate.ToString("MMMM") + " " + startdate.Year.ToString();
                        // This measurement also feeds sizetext, which the event layout below uses
                        // as the date text height.
                        sizetext = TextRenderer.MeasureText(headertext, font);
                        e.Graphics.DrawString(headertext, font, mainfontbrush,
                            headerrect.X + (headerrect.Width / 2) - (sizetext.Width / 2),
                            headerrect.Y + 2);


                    }
                    if (HelperClasses.areRectLinesPartiallyContained(
                        e.ClipRectangle,
                        boundbuttonplus
                          ))
                        e.Graphics.DrawRectangle(headerpen, boundbuttonplus);
                    if (HelperClasses.areRectLinesPartiallyContained(
                        e.ClipRectangle,
                        boundbuttonversion
                          ))
                        e.Graphics.DrawRectangle(headerpen, boundbuttonversion);
                }

                using (Pen datepen = new Pen(Color.Black))
                {
                    int index = 0;
                    foreach (DateCellBounds cell in weekdaybounds)
                    {
                        // Warning is cleared on each paint and set again only when some event of
                        // this date cannot be placed.
                        cell.Warning = false;
                        //calendarweekdays
                        e.Graphics.DrawRectangle(datepen, cell.Bounds);

                        if (cell.Selected == true)
                        {
                            cell.Ellipse.DrawEllipse(e.Graphics);
                        }
                        if (cell.Hover == true)
                            e.Graphics.FillRectangle(gray, cell.BoundsText);
                        // The first seven entries are day-name cells, drawn 5 pixels in; date
                        // numbers are drawn 10 pixels in and 2 pixels down.
                        if (index < 7)
                            e.Graphics.DrawString(cell.Text, font, mainfontbrush, cell.Bounds.X + 5, cell.Bounds.Y);
                        else
                        {
                            e.Graphics.DrawString(cell.Text, font, mainfontbrush, cell.Bounds.X + 10,
                            cell.Bounds.Y + 2);
                        }
                        index++;


                        // Day-name cells carry DateTime.MinValue, so this lookup is done with that
                        // date for them as well.
                        CalendarWeekDay cwd = CalendarWeekDay.getThisDate(cell.Datetime);
                        if (cwd != null)
                        {
                            using Pen pen = new Pen(Color.Black, 2);
                            // Sorting fixes the order in which events claim columns, so the same
                            // set of events lays out the same way on each paint.
                            cwd.DbaseReadItem.Sort();
                            // column is passed by reference and receives the index chosen by
                            // getLineFromDbaseItem for each placed event.
                            int column = -1;
                            // reset the bounds of all events on cwd's date
                            removeDay(calevents, cwd);
                        // Because this day's old hit areas were just emptied, only events placed
                        // earlier in this pass block a column, so each event takes the leftmost
                        // column free of those.
                        foreach (DbaseReadEvent dbri in cwd.DbaseReadItem)
                            {
                                Line line = getLineFromDbaseItem(dbri, ref column, cell);
                                // A null line means the inner cell area has negative size, the
                                // event ends before it starts, or no column within the cell's
                                // width was free; the event is skipped and the warning ellipse is
                                // drawn.
                                if (line == null)
                                {
                                    cell.Warning = true;
                                    continue;
                                }
                                e.Graphics.DrawLine(pen,
                                    line.Point1,
                                    line.Point2);
                                HelperClasses.DrawCrossesOnLine(pen, line.Point1, line.Point2, e);

                                // The stored hit area is 6 pixels wide, centered on the line, and
                                // 1 pixel past each end; a line from (106,236) to (106,278) gives
                                // (103,235,6,44).
                                Rectangle rectcalevent = new Rectangle(
                                    line.Point1.X - 3,
                                    line.Point1.Y - 1,
                                    6,
                                    line.Point2.Y - line.Point1.Y + 2);
                                // When an entry is found for this event it is reused and its
                                // bounds and column are overwritten; otherwise a new entry is
                                // added.
                                DbaseEventBounds existingevent = HelperClasses.getCaleventFromDbaseId(dbri, calevents);
                                if (existingevent == null)
                                {
                                    // The entry is stamped with the event's start date, which
                                    // removeDay and the overlap test in getLineFromDbaseItem
                                    // compare by day.
                                    calevents.Add(new DbaseEventBounds(
                                        rectcalevent,
                                        "dbase item event",
                                        dbri.Eventid,
                                        dbri.StartDate,
                                        column));
                                }
                                else
                                {
                                    existingevent.Bounds = rectcalevent;
                                    existingevent.Column = column;
                                }

                            }

                            if (cell.Warning)
                                cell.WarnEllipse.DrawEllipse(e.Graphics);

                            
                        }

                    }                  



                    // The hover fill is drawn before the label so the text stays on top.
                    foreach (ButtonCellBounds cell in buttons)
                    {
                        if (HelperClasses.areRectLinesPartiallyContained(
                            e.ClipRectangle,
                            cell.Bounds
                              ))
                        {
                            if (cell.Hover == true)
                                e.Graphics.FillRectangle(gray, cell.Bounds);
                            // In this loop only the day and week view buttons get an outline.
                            if (cell.buttonId == ButtonId.dayview || cell.buttonId == ButtonId.weekview)
                                e.Graphics.DrawRectangle(datepen, cell.Bounds);

                            e.Graphics.DrawString(cell.Text, font, mainfontbrush, cell.Bounds.X + 10,
                                cell.Bounds.Y + 2);
                        }
                    }

                    foreach (HolidayBounds cell in calholidays)
                    {
                        if (HelperClasses.areRectLinesPartiallyContained(
                            e.ClipRectangle,
                            cell.Bounds
                              ))
                        {
                            // The marker is drawn only when it lies wholly inside its day cell, so
                            // in narrow columns the "H" is hidden instead of spilling into the
                            // next day.
                            if (cell.DayBound.Contains(cell.Bounds))
                            {
                                if (cell.Hover == true)
                                    e.Graphics.FillRectangle(lightgray, cell.Bounds);

                                e.Graphics.DrawRectangle(datepen, cell.Bounds);


                                e.Graphics.DrawString("H", font, mainfontbrush, cell.Bounds.X + 2,
                                cell.Bounds.Y + 2);
                            }
                        }
                    }

                    // Hovered event hit areas are filled red after all lines are drawn, so the
                    // fill covers the line.
                    foreach (DbaseEventBounds cell in calevents)
                    {
                        if (cell.Hover == true)
                            e.Graphics.FillRectangle(red, cell.Bounds);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the bounds of every entry whose stored date falls on cwd's day, comparing
        /// yyyy-MM-dd strings so the time of day is ignored. A zero-size rectangle at the origin
        /// does not intersect rectangles at positive coordinates, so these entries stop blocking
        /// columns until they are redrawn. The entries themselves stay in the list.
        /// </summary>
        private static void removeDay(List<DbaseEventBounds> calevents, CalendarWeekDay cwd)
        {
            for (int i = calevents.Count - 1; i >= 0; i--)
            {
                DbaseEventBounds eventbounds = calevents[i];
                if (eventbounds.Datetime.ToString("yyyy-MM-dd") == cwd.Datetime.ToString("yyyy-MM-dd"))
                {
                    eventbounds.Bounds = new Rectangle(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Write-only; it arms the one-shot selection applied when the date cells are first built.
        /// </summary>
        public static bool Selected { set => selected = value; }

        public static DateTime getMondayOfThisWeek(DateTime startdate)
        {
            return HelperClasses.getPrevMonday(startdate);
        }

        /// <summary>
        /// Builds or refreshes the seven date cells for the week containing startdate and sets
        /// firstmondaydate.
        /// </summary>
        private static void createBoundsForDateCells(List<DateCellBounds> weekdaybounds, StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            firstmondaydate = getMondayOfThisWeek(startdate);

            // With fewer than 14 entries the seven date cells are appended after the day-name
            // cells; otherwise existing cells are looked up by date and only their geometry is
            // replaced, so their text, date and selection stay as first built.
            if (weekdaybounds.Count < 14)
            {
                for (int i = 0; i < 7; i++)
                {
                    // only change the dateday cells never the dayofweek cells
                    DateTime date = firstmondaydate.AddDays(i);
                    string datetext = date.Day.ToString();
                    Rectangle boundsdate = new Rectangle(datebodycorner.X + cellwidth * i, datebodycorner.Y, cellwidth, cellheight);

                    // The date text hit area is capped: width 30 when the cell is over 40 wide,
                    // cellwidth - 10 when over 10, else 0; height 20 when over 30, else cellheight
                    // - 2 down to 0. A 100 by 442 cell gives 30 by 20, and a 25-wide cell gives
                    // width 15.
                    int datewidthmod = cellwidth > 40 ? 30 : (cellwidth > 10 ? cellwidth - 10 : 0);
                    int dateheightmod = cellheight > 30 ? 20 : (cellheight > 2 ? cellheight - 2 : 0);
                    Rectangle boundsdatetext = new Rectangle(boundsdate.X + 7, boundsdate.Y + 2,
                        datewidthmod, dateheightmod);

                    // The 5 by 5 red ellipse at the cell's top-left corner is drawn when the cell
                    // is selected.
                    Ellipse ellipse = new Ellipse(new System.Drawing.Rectangle(boundsdate.X + 2, boundsdate.Y + 2, 5, 5), Color.Red);
                    Ellipse warnellipse = HelperClasses.createWarnEllipse(boundsdate);
                    DateCellBounds cellbounds = new DateCellBounds(boundsdate, boundsdatetext, datetext, date, ellipse, warnellipse);
                    // Only the calendar day is compared, so the time part of startdate does not
                    // matter.
                    if (date.Date == startdate.Date && RenderWeek.selected == true)
                    {
                        cellbounds.Selected = true;
                        RenderWeek.selected = false;
                    }
                    weekdaybounds.Add(cellbounds);
                }
            }
            else
            {
                for (int i = 0; i < 7; i++)
                {
                    // only change the dateday cells never the dayofweek cells
                    DateTime date = firstmondaydate.AddDays(i);
                    string datetext = date.Day.ToString();
                    Rectangle boundsdate = new Rectangle(datebodycorner.X + cellwidth * i, datebodycorner.Y, cellwidth, cellheight);

                    int datewidthmod = cellwidth > 40 ? 30 : (cellwidth > 10 ? cellwidth - 10 : 0);
                    int dateheightmod = cellheight > 30 ? 20 : (cellheight > 2 ? cellheight - 2 : 0);
                    Rectangle boundsdatetext = new Rectangle(boundsdate.X + 7, boundsdate.Y + 2,
                        datewidthmod, dateheightmod);

                    Ellipse ellipse = new Ellipse(new System.Drawing.Rectangle(boundsdate.X + 2, boundsdate.Y + 2, 5, 5), Color.Red);
                    Ellipse warnellipse = HelperClasses.createWarnEllipse(boundsdate);

                    DateCellBounds cellbounds = HelperClasses.getCellRecord(weekdaybounds, date);

                    // A date that has no cell in the list is left unchanged here.
                    if (cellbounds != null)
                    {
                        cellbounds.Bounds = boundsdate;
                        cellbounds.BoundsText = boundsdatetext;
                        cellbounds.Ellipse = ellipse;
                        cellbounds.WarnEllipse = warnellipse;
                    }

                }
            }
            
        }

        /// <summary>
        /// Finds a vertical line for an event inside a date cell by trying columns 10 pixels apart
        /// from the left and returning the first whose overlap rectangle meets no other event's hit
        /// area of the same start day; column receives the chosen index. It returns null when the
        /// inner area has negative size, the column passes the right edge, the end precedes the
        /// start, or all 200 tries collide.
        /// </summary>
        private static Line getLineFromDbaseItem(DbaseReadEvent dbri, ref int column, DateCellBounds bound)
        {
            Line line = null;
            for (int d = 0; d < 200; d++)
            {
                Point p1 = new Point();
                Point p2 = new Point();

                // Inner area: 6 pixels in from the left, starting 3 pixels below the date text
                // height, and ending 3 pixels above the cell bottom. A cell (100,58,100,442) with
                // text height 22 gives (106,83,94,414).
                System.Drawing.Rectangle boundscopy =
                    new System.Drawing.Rectangle(
                        bound.Bounds.X + 6, bound.Bounds.Y + sizetext.Height+3,
                        bound.Bounds.Width - 6, bound.Bounds.Height - sizetext.Height - 6);

                if (boundscopy.X < 0 || boundscopy.Y < 0 || boundscopy.Width < 0 || boundscopy.Height < 0)
                    return null;
                
                p1.X = boundscopy.X + d * 10;
                p2.X = boundscopy.X + d * 10;
                
                // With an inner width of 94, columns 0 to 9 fit (x up to 196) and column 10 at x
                // 206 returns null.
                if (p1.X > boundscopy.X + boundscopy.Width)
                    return null;
                
                if (dbri.EndDate < dbri.StartDate)
                    return null;

                // Integer division: 414 / 24 gives 17, so a full day covers 408 pixels and the
                // rest of the inner area below stays unused.
                int hourheight = boundscopy.Height / 24;
                
                int boundsExtX2 = boundscopy.Y + boundscopy.Height;
                // Only the start hour places the top of the line; minutes are dropped. For 09:00
                // to 11:30 the top is 83 + 17 * 9 = 236, the length 17 * 2.5 = 42.5 truncates to
                // 42, and the bottom is 278; ends past the inner bottom (497) are clamped to it.
                p1.Y = boundscopy.Y + hourheight * dbri.StartDate.Hour;
                bool linesameevent;
                linesameevent = false;
                Rectangle rectcalevent;
                

                TimeSpan tsmins;
                tsmins = dbri.EndDate - dbri.StartDate;
                double hoursbetween = tsmins.TotalMinutes / 60;
                int tempy2 = p1.Y + (int)(hourheight * hoursbetween);
                if (tempy2 > boundsExtX2)
                    p2.Y = boundsExtX2;
                else
                    p2.Y = tempy2;

                line = new Line(p1, p2);
                    // check if linesameevent
                    
                rectcalevent = new Rectangle(line.Point1.X - 3,
                                                line.Point1.Y - 3,
                                                6,
                                                line.Point2.Y - line.Point1.Y + 6);
         
                foreach(DbaseEventBounds ev in calevents)
                {
                    // Only other events with the same start day count, so an event never collides
                    // with its own earlier entry.
                    if(ev.Datetime.ToString("yyyy-MM-dd") == dbri.StartDate.ToString("yyyy-MM-dd")
                        && ev.eventId != dbri.Eventid)
                    {
                        if(ev.Bounds.IntersectsWith(rectcalevent))
                        {
                            linesameevent = true;
                            break;
                        }
                    }
                    
                }
                
                if(linesameevent)
                {
                    continue;
                }
                else
                {
                    column = d;
                    return line;
                }
                
            }
            return null;
        }


        private void getCellBoundsFromDate(DateTime datetime)
        {

        }

        /// <summary>
        /// Places an "H" marker for every known calendar day with a non-empty Holiday that has a
        /// date cell on screen. The marker sits 45 pixels from the cell's left edge at its top and
        /// is sized to the measured "H" plus 6 pixels. Existing markers are matched by holiday
        /// text, so a name seen before moves its single marker instead of adding another.
        /// </summary>
        private static void createWeekDayHolidays(StickCalendar scal, PaintEventArgs e)
        {
            using Font font = new Font("Arial", 14.0f);
            Size sizeh = TextRenderer.MeasureText("H", font);
            foreach (CalendarWeekDay cd in CalendarWeekDay.calendarweekdaylist)
            {

                if (cd.Holiday != "")
                {
                    HolidayBounds existcellcal = null;
                    foreach (HolidayBounds cell in calholidays)
                    {
                        // The loop does not stop at a match, so if several entries share the name
                        // the last one is used.
                        if (cell.Text == cd.Holiday)
                        {
                            existcellcal = cell;
                        }
                    }

                    CellBounds cellbound = null;
                    foreach (CellBounds cell in weekdaybounds)
                    {
                        // Day-name cells hold DateTime.MinValue, so only date cells can match a
                        // real calendar day here.
                        if (cell.Datetime.ToString("yyyy-MM-dd") == cd.Datetime.ToString("yyyy-MM-dd"))
                        {
                            cellbound = cell;
                            break;
                        }
                    }
                    // Only holidays on a shown date get a marker.
                    if (cellbound == null)
                        continue;
                    Rectangle hol = new Rectangle(
                        cellbound.Bounds.X + 45,
                        cellbound.Bounds.Y,
                        sizeh.Width + 6,
                        sizeh.Height + 6);
                    if (existcellcal == null)
                        calholidays.Add(new HolidayBounds(hol, cd.Holiday, cd.Datetime, cellbound.Bounds));
                    else
                    {
                        existcellcal.Bounds = hol;
                        existcellcal.DayBound = cellbound.Bounds;
                    }

                }

            }

        }

        /// <summary>
        /// Makes sure a CalendarWeekDay exists for each of the seven dates from firstmondaydate.
        /// Then, for every date cell and every event in scal.dbaseeventlist whose range includes
        /// that date, it hands the event to HelperClasses.addNecessaryDbri for that day's list and
        /// sorts the list again.
        /// </summary>
        private static void createWeekDays(StickCalendar scal, PaintEventArgs e)
        {
            for (int i = 0; i < 7; i++)
            {
                DateTime date = firstmondaydate.AddDays(i);
                CalendarWeekDay cwd = CalendarWeekDay.getThisDate(date);
                if (cwd == null)
                {
                    // The new object is not kept here; the loop below calls getThisDate for these
                    // dates and uses the result without a null check.
                    new CalendarWeekDay(stickcalendar, date);
                }
            }

            // load each dba for loop it

            foreach (CellBounds cell in weekdaybounds)
            {
                int index = 0;
                foreach (DbaseReadEvent dbr in scal.dbaseeventlist)
                {
                    // The MinValue check skips the day-name cells.
                    if (cell.Datetime != DateTime.MinValue && cell.Datetime.InDateRange(dbr.StartDate, dbr.EndDate))
                    {
                        CalendarWeekDay cwd = CalendarWeekDay.getThisDate(cell.Datetime);
                        HelperClasses.addNecessaryDbri(cell.Datetime, dbr, cwd.DbaseReadItem);
                        cwd.SortDbaseReadItem();
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Builds the seven Mon to Sun cells across the top band of the body, each cellwidth wide
        /// and 25 high. Once seven or more entries exist, it instead finds each cell by its name
        /// text and moves it to the current column.
        /// </summary>
        private static void createBoundsForDayofweekCells(List<DateCellBounds> bounds, StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {

            string[] weekday = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

            if (bounds.Count < 7)
            {// only change the dayofweek cells never the dateday cells
                for (int i = 0; i < 7; i++)
                {
                    string day = weekday[i];
                    Rectangle boundsdayofweek = new Rectangle(bodycorner.X + cellwidth * i, bodycorner.Y, cellwidth, dayofweekframeheight);
                    // An empty text rectangle and default ellipses are used, and DateTime.MinValue
                    // marks these as non-date cells for the other methods.
                    bounds.Add(new DateCellBounds(boundsdayofweek, new Rectangle(), day, DateTime.MinValue, new Ellipse(), new Ellipse()));
                }
            }
            else
            {
                for (int i = 0; i < 7; i++)
                {
                    string day = weekday[i];
                    Rectangle boundsdayofweek = new Rectangle(bodycorner.X + cellwidth * i, bodycorner.Y, cellwidth, dayofweekframeheight);
                    DateCellBounds cellbounds = HelperClasses.getDayOfWeekCell(bounds, day);
                    cellbounds.Bounds = boundsdayofweek;

                }
            }
        }
        /// <summary>
        /// Adds the six header buttons with their labels and ButtonIds on the first paint. Later
        /// paints look each one up by id and assign the bounds just computed in showWeekViewFrame,
        /// so the buttons follow any change in size.
        /// </summary>
        private static void createButtons(List<ButtonCellBounds> buttons, StickCalendar scal, DateTime startdate, PaintEventArgs e)
        {
            if (buttons.Count < 5)
            {
                buttons.Add(new ButtonCellBounds(boundbuttonlastweek, "<-", ButtonId.lastweek));
                buttons.Add(new ButtonCellBounds(boundbuttonnextweek, "->", ButtonId.nextweek));
                buttons.Add(new ButtonCellBounds(boundbuttonday, "Day", ButtonId.dayview));
                buttons.Add(new ButtonCellBounds(boundbuttonmonth, "Month", ButtonId.monthview));
                buttons.Add(new ButtonCellBounds(boundbuttonplus, "+", ButtonId.plusitem));
                buttons.Add(new ButtonCellBounds(boundbuttonversion, "v", ButtonId.version));

            }
            else
            {
                ButtonCellBounds thisnextweek = HelperClasses.getButtonFromID(buttons,ButtonId.lastweek);
                thisnextweek.Bounds = boundbuttonlastweek;
                ButtonCellBounds thislastweek = HelperClasses.getButtonFromID(buttons, ButtonId.nextweek);
                thislastweek.Bounds = boundbuttonnextweek;
                ButtonCellBounds thisday = HelperClasses.getButtonFromID(buttons, ButtonId.dayview);
                thisday.Bounds = boundbuttonday;
                ButtonCellBounds thismonth = HelperClasses.getButtonFromID(buttons, ButtonId.monthview);
                thismonth.Bounds = boundbuttonmonth;
                ButtonCellBounds thisplus = HelperClasses.getButtonFromID(buttons, ButtonId.plusitem);
                thisplus.Bounds = boundbuttonplus;
                ButtonCellBounds thisversion = HelperClasses.getButtonFromID(buttons, ButtonId.version);
                thisversion.Bounds = boundbuttonversion;
            }
        }
    }
}
