/*
 * Selectable text item whose Bounds is the size its text takes in Courier New at size 10, measured
 * each time Bounds is read rather than stored.
 */
using System;
using System.Drawing;

namespace TorlaTor
{
    class CalendarTextItem : ISelect
    {
        private String _text;
        private StickCalendar _stickcalander;
        private bool _selected = false;

        public CalendarTextItem(StickCalendar stickcalander,string text)
        {
            _text = text;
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
        public Rectangle Bounds
        {
            get { return getTextSize(_text); }
        }
        private Rectangle getTextSize(string text)
        {
            using Font font = new Font("Courier New", 10);
            using Image img = new Bitmap(1, 1);
            using Graphics drawing = Graphics.FromImage(img);

            SizeF textSize = drawing.MeasureString(text, font);
            // Sizes are rounded up, so a measured width of 40.2 becomes 41 and the rectangle is
            // never smaller than the measured text.
            return new Rectangle(0, 0, (int)Math.Ceiling(textSize.Width), (int)Math.Ceiling(textSize.Height));
        }
    }
}
