/*
 * Week-view controller that keeps the week's start date, moves it by seven days, hands painting to
 * RenderWeek.showWeekViewFrame and switches to day or month view. Before each move or switch it
 * clears CalendarWeekDay's static list and RenderWeek's holiday and bound lists. It then has the
 * StickCalendar change view and call Invalidate to repaint. New events come from FormEditEventItem
 * and are stored with DBaseCreateEvent only on an OK result.
 */
using System;
using System.Windows.Forms;

namespace TorlaTor
{
    class CalendarWeekView : IRunnable
    {
        private StickCalendar stickcalendar = null;
        private DateTime startDate = DateTime.Now;

        public CalendarWeekView(StickCalendar sc)
        {
            stickcalendar = sc;
        }

        public void run(DateTime startdate)
        {
        }
        public void stop()
        {
            RenderMonth.ClearCanvas();
        }

        public DateTime StartDate  // StartDate property
        {
            get
            {
                return startDate;
            }

            set
            {
                startDate = value;
            }
        }

        /// <summary>
        /// True when any cell in RenderWeek.weekdaybounds is selected. The setter only forwards the
        /// value to RenderWeek.Selected.
        /// </summary>
        public static bool Selected
        {
            get
            {
                foreach (var itembound in RenderWeek.weekdaybounds)
                {
                    if (itembound.Selected) return true;
                }
                return false;
            }
            set
            {
                RenderWeek.Selected = value;
            }
        }
        public void nextWeek()
        {
            CalendarWeekDay.ClearCalendarWeekDayList();
            RenderWeek.calholidays.Clear();
            RenderWeek.weekdaybounds.Clear();

            // Moves exactly seven days from startDate, keeping the weekday and time of day.
            // startDate is not aligned to a first day of the week here.
            startDate = startDate.AddDays(7);
            stickcalendar.changeview(StickCalendar.CalendarView.weekview, startDate);

            stickcalendar.Invalidate();
        }
        public void lastWeek()
        {
            CalendarWeekDay.ClearCalendarWeekDayList();
            RenderWeek.calholidays.Clear();
            RenderWeek.weekdaybounds.Clear();

            startDate = startDate.AddDays(-7);
            stickcalendar.changeview(StickCalendar.CalendarView.weekview, startDate);

            stickcalendar.Invalidate();
        }
        public void dayView()
        {
            // Read before weekdaybounds is cleared, because reading it after the clear would
            // always give false.
            CalendarDayView.Selected = Selected;
            CalendarWeekDay.ClearCalendarWeekDayList();
            RenderWeek.calholidays.Clear();
            RenderWeek.weekdaybounds.Clear();
            // When the calendar holds a chosen date (not DateTime.MinValue), the day view starts
            // there. changeview still receives this week's startDate.
            if (stickcalendar.CalendarDate != DateTime.MinValue)  stickcalendar.cdv.StartDate = stickcalendar.CalendarDate;

            stickcalendar.changeview(StickCalendar.CalendarView.dayview, startDate);

            stickcalendar.Invalidate();
        }
        public void monthView()
        {
            CalendarMonthView.Selected = Selected;
            CalendarWeekDay.ClearCalendarWeekDayList();
            RenderWeek.calholidays.Clear();
            RenderWeek.weekdaybounds.Clear();
            if (stickcalendar.CalendarDate != DateTime.MinValue) stickcalendar.cmv.StartDate = stickcalendar.CalendarDate;

            stickcalendar.changeview(StickCalendar.CalendarView.monthview, startDate);

            stickcalendar.Invalidate();
        }
        public void plusitem()
        {
            DbaseReadUserListType thisuserlisttype = null;

            // Uses the first user list type whose id equals the calendar's UserListType, or null
            // when none does.
            foreach (DbaseReadUserListType userlisttype in stickcalendar.dbaseuserlisttype)
            {
                if (stickcalendar.UserListType == userlisttype.UserListId)
                {
                    thisuserlisttype = userlisttype;
                    break;
                }
            }

            FormEditEventItem form = new FormEditEventItem(stickcalendar, stickcalendar.user, thisuserlisttype);
            form.StartPosition = FormStartPosition.CenterParent;
            DialogResult dialogResult = form.ShowDialog(stickcalendar);
            if (dialogResult == DialogResult.OK)
                stickcalendar.DBaseCreateEvent(form.Start, form.End, form.Subject, form.Description, form.UserID, form.UserListType);

            // Disposes the dialog if it has not already been disposed, since a form shown with
            // ShowDialog is not disposed when it closes.
            if (!form.IsDisposed)
                form.Dispose();

        }
        public void showversion()
        {
            MessageBox.Show(stickcalendar.versionstr);
        }

        public void render(PaintEventArgs e)
        {
            RenderWeek.showWeekViewFrame(stickcalendar, startDate,e);
        }
    }
}
