/*
 * Selectable item for a span of time. Its Bounds is a bar 10 pixels high and as wide as the span's
 * duration in units of 1000 ticks. A span that ends on a later day than it starts is cut at
 * 23:59:59 on the start day, and Divided then reports that the cut happened.
 */
using System;
using System.Drawing;

namespace TorlaTor
{
    class CalendarStickItem : ISelect
    {
        private DateTime _start;
        private DateTime _end;
        private StickCalendar _stickcalander;
        private bool _selected = false;
        private bool _divided = false;

        public CalendarStickItem(StickCalendar stickcalander, DateTime start, DateTime end)
        {
            _start = start;
            _end = end;
            _stickcalander = stickcalander;
           
        }

        private String Text
        {
            get { return Text; }
            set { Text = value; }
        }

        public StickCalendar StickCalendar
        {
            get { return _stickcalander; }
            set { _stickcalander = value; }
        }
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }
        /// <summary>
        /// Set only while Bounds is computed and never reset, so it reads false until Bounds has
        /// been read at least once.
        /// </summary>
        public bool Divided
        {
            get { return _divided; }
        }
        public Rectangle Bounds
        {
            get { return getStickSize(); }
        }
        private Rectangle getStickSize()
        {
            DateTime _divend = DateTime.MaxValue;

            if (_start.ToString("yyyy-MM-dd") != _end.ToString("yyyy-MM-dd"))
            {
                //つづきの日付があるときはそっちを利用する
                try
                {
                    // Example: 22:00 to 02:00 the next day is cut at 23:59:59. That gives 7199
                    // seconds, or 71,990,000,000 ticks, and a width of 71,990,000.
                    _divend = Convert.ToDateTime(_start.ToString("yyyy-MM-dd") + " 23:59:59");
                    _divided = true;
                }
                catch
                {

                }
            }
            else _divend = _end;

            // End ticks minus start ticks, divided by 1000; only an end before the start gives a
            // negative length, and then the empty rectangle is returned.
            long day_diff = (_divend.Ticks - _start.Ticks) / 1000;

            if (day_diff >= 0)
            {
                return new Rectangle(0, 0, (int)day_diff, 10);
            }
            return new Rectangle(0, 0, 0, 0);
        }
    }
}
