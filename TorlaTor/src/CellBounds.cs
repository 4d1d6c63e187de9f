using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorlaTor
{
    public enum ButtonId { lastmonth, nextmonth, lastweek, nextweek, daybefore, dayafter, dayview, weekview, monthview, plusitem, version }

    /// <summary>
    /// What the views hand to StickCalendar: they run at a date, stop before another view runs,
    /// and paint the control.
    /// </summary>
    interface IRunnable
    {
        void run(DateTime startdate);
        void stop();
        void render(PaintEventArgs e);
    }

    interface ISelect
    {
        StickCalendar StickCalendar { get; set; }
        bool Selected { get; set; }
        Rectangle Bounds { get; }
    }

    class Line
    {
        public Line(Point point1, Point point2)
        {
            Point1 = point1;
            Point2 = point2;
        }
        public Point Point1 { get; }
        public Point Point2 { get; }
    }

    /// <summary>
    /// A filled dot; the empty one has no size and draws nothing.
    /// </summary>
    public class Ellipse
    {
        private readonly Color color;
        public Ellipse() { }
        public Ellipse(Rectangle rect, Color color)
        {
            Rect = rect;
            this.color = color;
        }
        public Rectangle Rect { get; }
        public void DrawEllipse(Graphics g)
        {
            using (SolidBrush brush = new SolidBrush(color))
                g.FillEllipse(brush, Rect);
        }
    }

    /// <summary>
    /// A hit-tested area of a view, kept between paints so its hover state stays.
    /// </summary>
    public class CellBounds
    {
        public CellBounds(Rectangle bounds, string text, DateTime datetime)
        {
            Bounds = bounds;
            Text = text;
            Datetime = datetime;
        }
        public Rectangle Bounds { get; set; }
        public string Text { get; set; }
        public DateTime Datetime { get; }
        public bool Hover { get; set; }
    }

    /// <summary>
    /// A date cell, or with DateTime.MinValue a weekday header cell.
    /// </summary>
    public class DateCellBounds : CellBounds
    {
        public DateCellBounds(Rectangle bounds, Rectangle boundstext, string text, DateTime datetime, Ellipse ellipse, Ellipse warnellipse) : base(bounds, text, datetime)
        {
            BoundsText = boundstext;
            Ellipse = ellipse;
            WarnEllipse = warnellipse;
        }
        public Rectangle BoundsText { get; set; }
        public bool Selected { get; set; }
        public bool Warning { get; set; }
        public Ellipse Ellipse { get; set; }
        public Ellipse WarnEllipse { get; set; }
    }

    public class ButtonCellBounds : CellBounds
    {
        public ButtonCellBounds(Rectangle bounds, string text, ButtonId buttonid) : base(bounds, text, DateTime.MinValue)
        {
            buttonId = buttonid;
        }
        public ButtonId buttonId { get; }
    }

    /// <summary>
    /// One day's part of an event; an event over several days has a part for each day.
    /// </summary>
    public class DbaseEventBounds : CellBounds
    {
        public DbaseEventBounds(Rectangle bounds, string text, int eventid, DateTime datetime, int column) : base(bounds, text, datetime)
        {
            eventId = eventid;
            Column = column;
        }
        public int eventId { get; }
        public int Column { get; set; }
    }

    public class HolidayBounds : CellBounds
    {
        public HolidayBounds(Rectangle bounds, string text, DateTime datetime, Rectangle daybound) : base(bounds, text, datetime)
        {
            DayBound = daybound;
        }
        public Rectangle DayBound { get; set; }
    }
}
