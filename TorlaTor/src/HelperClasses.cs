using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TorlaTor
{
    static class DateTimeExtensions
    {
        /// <summary>
        /// True when the day of datetime lies from the day of start to the day of end; times of
        /// day are ignored.
        /// </summary>
        public static bool InDateRange(this DateTime datetime, DateTime start, DateTime end)
        {
            return datetime.Date >= start.Date && datetime.Date <= end.Date;
        }
    }

    static class HelperClasses
    {
        /// <summary>
        /// True when some line of rect, as DrawRectangle draws it, lies in clip, so it must be
        /// painted again.
        /// </summary>
        public static bool areRectLinesPartiallyContained(Rectangle clip, Rectangle rect)
        {
            return clip.IntersectsWith(new Rectangle(rect.X, rect.Y, rect.Width + 1, 1))
                || clip.IntersectsWith(new Rectangle(rect.X, rect.Bottom, rect.Width + 1, 1))
                || clip.IntersectsWith(new Rectangle(rect.X, rect.Y, 1, rect.Height + 1))
                || clip.IntersectsWith(new Rectangle(rect.Right, rect.Y, 1, rect.Height + 1));
        }

        /// <summary>
        /// Marks the start and the end of an event line with a short cross bar.
        /// </summary>
        public static void DrawCrossesOnLine(Pen pen, Point point1, Point point2, PaintEventArgs e)
        {
            e.Graphics.DrawLine(pen, point1.X - 3, point1.Y, point1.X + 3, point1.Y);
            e.Graphics.DrawLine(pen, point2.X - 3, point2.Y, point2.X + 3, point2.Y);
        }

        /// <summary>
        /// The stored part of this event on the day the given event starts, or null.
        /// </summary>
        public static DbaseEventBounds getCaleventFromDbaseId(DbaseReadEvent dbri, List<DbaseEventBounds> calevents)
        {
            foreach (DbaseEventBounds deb in calevents)
            {
                if (deb.eventId == dbri.Eventid && deb.Datetime.Date == dbri.StartDate.Date)
                    return deb;
            }
            return null;
        }

        /// <summary>
        /// True when a part of the same event is stored on an earlier day.
        /// </summary>
        public static bool notFirstOfMultiDay(DbaseReadEvent dbri, List<DbaseEventBounds> calevents)
        {
            foreach (DbaseEventBounds deb in calevents)
            {
                if (deb.eventId == dbri.Eventid && deb.Datetime.Date < dbri.StartDate.Date)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for a day after the first that the event also runs past.
        /// </summary>
        public static bool middletOfMultiDay(DbaseReadEvent dbri, List<DbaseEventBounds> calevents)
        {
            return dbri.EndDate.Date > dbri.StartDate.Date && notFirstOfMultiDay(dbri, calevents);
        }

        /// <summary>
        /// Adds the event to a day's list unless the list holds it already. On its first day the
        /// event itself is added; on a later day, a copy that starts at that day's midnight.
        /// </summary>
        public static void addNecessaryDbri(DateTime date, DbaseReadEvent dbri, List<DbaseReadEvent> dbasereaditem)
        {
            foreach (DbaseReadEvent item in dbasereaditem)
            {
                if (item.Eventid == dbri.Eventid)
                    return;
            }
            if (date.Date == dbri.StartDate.Date)
                dbasereaditem.Add(dbri);
            else
                dbasereaditem.Add(new DbaseReadEvent(dbri.Eventid, date.Date, dbri.EndDate, dbri.Subject, dbri.Description, dbri.Userid, dbri.ItemId, dbri.UserList));
        }

        public static DateCellBounds getDayOfWeekCell(List<DateCellBounds> bounds, string dayofweek)
        {
            return bounds.Find(cb => cb.Datetime == DateTime.MinValue && cb.Text == dayofweek);
        }

        /// <summary>
        /// The warning dot sits in the top right corner, apart from the selection dot on the left.
        /// </summary>
        public static Ellipse createWarnEllipse(Rectangle cell)
        {
            return new Ellipse(new Rectangle(cell.Right - 7, cell.Y + 2, 5, 5), Color.Orange);
        }

        public static DateCellBounds getCellRecord(List<DateCellBounds> bounds, DateTime date)
        {
            return bounds.Find(cb => cb.Datetime != DateTime.MinValue && cb.Datetime.Date == date.Date);
        }

        public static ButtonCellBounds getButtonFromID(List<ButtonCellBounds> buttons, ButtonId buttonid)
        {
            return buttons.Find(b => b.buttonId == buttonid);
        }

        public static DateTime getPrevMonday(DateTime startdate)
        {
            return RenderMonth.getPrevMonday(startdate);
        }
    }
}
