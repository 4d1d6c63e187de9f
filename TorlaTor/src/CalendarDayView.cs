/*
 * Day-view controller that holds the day being shown. On each navigation it clears the shared
 * day-view state in CalendarDayDay and RenderDay, then asks the owning StickCalendar to switch
 * views and repaint. Painting is handed to RenderDay.showDayViewFrame with the current start date.
 * Switching to week or month view carries the day view's selection flag over and, when the
 * calendar has a chosen date, sets the target view's start date to it. New events are entered
 * through FormEditEventItem and stored through StickCalendar.DBaseCreateEvent only when the dialog
 * returns OK.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TorlaTor
{
    class CalendarDayView : IRunnable
    {
        private StickCalendar stickcalendar = null;
        private DateTime startDate = DateTime.Now;
        
        public CalendarDayView(StickCalendar sc)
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
        
        /// <summary>
        /// The month and week views set this from outside before switching to the day view, so
        /// navigation continues from the date they chose.
        /// </summary>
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
        /// Reads as true when any cell bound in RenderDay.daydaybounds is selected. Writing only
        /// forwards the value to RenderDay.Selected, so a later read still depends on the bounds.
        /// </summary>
        public static bool Selected
        {
            get
            {
                foreach (var itembound in RenderDay.daydaybounds)
                {
                    if (itembound.Selected) return true;
                }
                return false;
            }
            set
            {
                RenderDay.Selected = value;
            }
        }

        public void nextday()
        {
            // Clearing first matters because every CalendarDayDay constructor appends to the
            // static list. Without it, getThisDate could return the day object built for the
            // previous date.
            CalendarDayDay.ClearCalendarDayDayList();
            RenderDay.calholidays.Clear();
            RenderDay.daydaybounds.Clear();
            startDate = startDate.AddDays(1);
            stickcalendar.changeview(StickCalendar.CalendarView.dayview, startDate);

            stickcalendar.Invalidate();
        }
        public void lastday()
        {
            CalendarDayDay.ClearCalendarDayDayList();
            RenderDay.calholidays.Clear();
            RenderDay.daydaybounds.Clear();
            startDate = startDate.AddDays(-1);

            stickcalendar.changeview(StickCalendar.CalendarView.dayview, startDate);

            stickcalendar.Invalidate();
        }
        public void WeekView()
        {
            // The selection is read before daydaybounds is cleared below. Read afterwards,
            // Selected would find no bounds and always pass false.
            CalendarWeekView.Selected = Selected;
            CalendarDayDay.ClearCalendarDayDayList();
            RenderDay.calholidays.Clear();
            RenderDay.daydaybounds.Clear();
            // DateTime.MinValue stands for no chosen date; in that case the week view keeps its
            // own start date. changeview still receives this day view's startDate.
            if (stickcalendar.CalendarDate != DateTime.MinValue) stickcalendar.cwv.StartDate = stickcalendar.CalendarDate;
            stickcalendar.changeview(StickCalendar.CalendarView.weekview, startDate);

            stickcalendar.Invalidate();
        }
        public void monthView()
        {
            CalendarMonthView.Selected = Selected;
            CalendarDayDay.ClearCalendarDayDayList();
            RenderDay.calholidays.Clear();
            RenderDay.daydaybounds.Clear();
            if (stickcalendar.CalendarDate != DateTime.MinValue) stickcalendar.cmv.StartDate = stickcalendar.CalendarDate;
            stickcalendar.changeview(StickCalendar.CalendarView.monthview, startDate);

            stickcalendar.Invalidate();
        }
        public void plusitem()
        {
            DbaseReadUserListType thisuserlisttype = null;

            // Picks the first user list type whose id equals the calendar's current UserListType.
            // If none matches, the form receives null.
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
            // The event is created only on OK; any other dialog result discards the entered
            // values.
            DialogResult dialogResult = form.ShowDialog(stickcalendar);
            if (dialogResult == DialogResult.OK)
                stickcalendar.DBaseCreateEvent(form.Start, form.End, form.Subject, form.Description, form.UserID, form.UserListType);

            if (!form.IsDisposed)
                form.Dispose();

        }
        public void showversion()
        {
            MessageBox.Show(stickcalendar.versionstr);
        }
        public void render(PaintEventArgs e)
        {
            RenderDay.showDayViewFrame(stickcalendar, startDate, e);
        }
    }
}
