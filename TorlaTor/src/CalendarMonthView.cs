/*
 * Month-view controller for a StickCalendar. It tracks the displayed month, moves it forward or
 * back, hands painting to RenderMonth.showMonthViewFrame, and switches to day or week view. Each
 * navigation or switch first empties CalendarMonthDay's static list and RenderMonth's holiday and
 * bound lists, then calls changeview and Invalidate so the calendar repaints. It also shows hover
 * tooltips for events and buttons. It opens FormEditEventItem both to add a new event and to edit
 * a clicked one, writing to the database through StickCalendar only when the dialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TorlaTor
{
    class CalendarMonthView : IRunnable
    {
        private StickCalendar stickcalendar = null;
        private DateTime startDate = DateTime.Now;
        /// <summary>
        /// Month navigation steps this field, not startDate, and overwrites startDate from it on
        /// each step. A start date set from outside through StartDate is therefore replaced on the
        /// next or previous move.
        /// </summary>
        private DateTime month = DateTime.Now;

        public CalendarMonthView(StickCalendar sc)
        {
            stickcalendar = sc;
        }

        public void run(DateTime startdate)
        {
            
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

        public static bool Selected
        {
            get
            {
                foreach (var itembound in RenderMonth.monthdaybounds) { 
                    if (itembound.Selected) return true;
                }
                return false;
            }
            set
            {
                RenderMonth.Selected = value;
            }
        }

        public void stop()
        {
            RenderMonth.ClearCanvas();
        }
        public void nextMonth()
        {
            CalendarMonthDay.ClearCalendarMonthDayList();
            RenderMonth.calholidays.Clear();
            RenderMonth.monthdaybounds.Clear();

            // AddMonths keeps the day of the month where it exists and otherwise uses the last
            // day. For example, the 31st followed by a 30-day month becomes the 30th, and later
            // steps continue from that 30th.
            month = month.AddMonths(1);
            startDate = month;
            stickcalendar.changeview(StickCalendar.CalendarView.monthview,startDate);

            stickcalendar.Invalidate();
        }
        public void lastMonth()
        {
            CalendarMonthDay.ClearCalendarMonthDayList();
            RenderMonth.calholidays.Clear();
            RenderMonth.monthdaybounds.Clear();

            month = month.AddMonths(-1);
            startDate = month;
            stickcalendar.changeview(StickCalendar.CalendarView.monthview, startDate);

            stickcalendar.Invalidate();
        }
        public void dayView()
        {
            // Selected is read here while monthdaybounds still holds the current cells. After the
            // clear below it would always be false.
            CalendarDayView.Selected = Selected;
            CalendarMonthDay.ClearCalendarMonthDayList();
            RenderMonth.calholidays.Clear();
            RenderMonth.monthdaybounds.Clear();
            // A chosen calendar date (not DateTime.MinValue) becomes the day view's start date.
            // changeview itself still receives this month view's startDate.
            if (stickcalendar.CalendarDate != DateTime.MinValue) stickcalendar.cdv.StartDate = stickcalendar.CalendarDate;

            stickcalendar.changeview(StickCalendar.CalendarView.dayview, startDate);

            stickcalendar.Invalidate();
        }
        public void weekView()
        {
            CalendarWeekView.Selected = Selected;
            CalendarMonthDay.ClearCalendarMonthDayList();
            RenderMonth.calholidays.Clear();
            RenderMonth.monthdaybounds.Clear();
            if (stickcalendar.CalendarDate != DateTime.MinValue) stickcalendar.cwv.StartDate = stickcalendar.CalendarDate;

            stickcalendar.changeview(StickCalendar.CalendarView.weekview, startDate);

            stickcalendar.Invalidate();
        }
        public void plusitem()
        {
            DbaseReadUserListType thisuserlisttype = null;

            // Takes the first user list type whose id matches the calendar's current UserListType,
            // or null if none does. The new-event dialog starts from it.
            foreach(DbaseReadUserListType userlisttype in stickcalendar.dbaseuserlisttype)
            {
                if(stickcalendar.UserListType == userlisttype.UserListId)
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

            if (!form.IsDisposed)
                form.Dispose();

        }
        public void showversion()
        {
            MessageBox.Show(stickcalendar.versionstr);
        }
        public void render(PaintEventArgs e)
        {
            // Both the start date and the month field are passed, because after StartDate is set
            // from outside the two can differ.
            RenderMonth.showMonthViewFrame(stickcalendar, startDate, month, e);
        }
        /// <summary>
        /// A negative eventid hides the tooltip, showing empty text first and then hiding it.
        /// Otherwise the tooltip describes the first event in dbaseeventlist with that id. If no
        /// event has that id, the tooltip is left unchanged.
        /// </summary>
        public void setToolTip(Point location, int eventid, DbaseEventBounds eventbound)
        {
            if (eventid < 0)
            {
                stickcalendar.tooltip.Show("", stickcalendar, 0, 0);
                stickcalendar.tooltip.Hide(stickcalendar);
            }
            else
            {
                // Places the tooltip 20 pixels to the right of the pointer and keeps the pointer's
                // y.
                Point newlocation = new Point(location.X + 20, location.Y);
                foreach (DbaseReadEvent tmpdbaseevent in stickcalendar.dbaseeventlist)
                {
                    if (tmpdbaseevent.Eventid == eventid)
                    {
                        // Fallback text used when no user matches. A user matches only when both
                        // its Userid and its UserList equal the event's.
                        string username = "Unkown";
                        foreach (DbaseReadUser tmpuser in stickcalendar.dbaseuserlist)
                        {
                            if (tmpdbaseevent.Userid == tmpuser.Userid && tmpdbaseevent.UserList == tmpuser.UserList)
                            {
                                username = tmpuser.Username + " - " + tmpuser.Usercompany;
                                break;
                            }
                        }

                        string userlistname = "";
                        DbaseReadUserListType selectuserlisttype = null;
                        foreach (DbaseReadUserListType userlisttype in stickcalendar.dbaseuserlisttype)
                        {
                            if (userlisttype.UserListId == tmpdbaseevent.UserList)
                            {
                                userlistname = userlisttype.UserListName;
                                selectuserlisttype = userlisttype;
                                break;
                            }
                        }


                        // With no matching user list type, every field is shown: the user list
                        // name (empty here), user, start and end with times, subject and
                        // description.
                        if (selectuserlisttype == null)
                        {
                            stickcalendar.tooltip.Show("Event ID: " + eventid.ToString() + " \nUserList: " + userlistname + " \nUser: " + username + " \nStart: " + tmpdbaseevent.StartDate.ToString("yyyy/MM/dd HH:mm") + " \nEnd: " + tmpdbaseevent.EndDate.ToString("yyyy/MM/dd HH:mm") + " \nSubject: " + tmpdbaseevent.Subject + " \nDescription: " + tmpdbaseevent.Description, stickcalendar, newlocation);
                        }
                        else
                        {
                            // Each line depends on the list type's settings. Subject appears only
                            // when SubjectMode is Show. Start and end with times appear only for
                            // showdateandtime; otherwise only the start date is shown. The user
                            // list line appears only when ListTypeMode is Show. Event ID, user and
                            // description always appear.
                            string subject_string = (selectuserlisttype.SubjectMode == CalendarType.CalendarMode.Show) ? " \nSubject: " + tmpdbaseevent.Subject : "";
                            string date_string = (selectuserlisttype.DateMode == DateMode.showdateandtime) ? (" \nStart: " + tmpdbaseevent.StartDate.ToString("yyyy/MM/dd HH:mm") + " \nEnd: " + tmpdbaseevent.EndDate.ToString("yyyy/MM/dd HH:mm")) : (" \nDate: " + tmpdbaseevent.StartDate.ToString("yyyy/MM/dd"));
                            string userlisttype_string = (selectuserlisttype.ListTypeMode == CalendarType.CalendarMode.Show) ? (" \nUserList: " + userlistname) : "";
                            stickcalendar.tooltip.Show("Event ID: " + eventid.ToString() + userlisttype_string + " \nUser: " + username + date_string + subject_string + " \nDescription: " + tmpdbaseevent.Description, stickcalendar, newlocation);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the text only for the version button. Any other ButtonId leaves the tooltip as it
        /// is.
        /// </summary>
        public void setToolTip(Point location, ButtonId buttonid, string text)
        {
            Point newlocation = new Point(location.X + 20, location.Y);
            if(buttonid == ButtonId.version)
            {    
                stickcalendar.tooltip.Show(text, stickcalendar, newlocation);

            }
        }
        /// <summary>
        /// Shows any text at the same 20-pixel offset, with no button check.
        /// </summary>
        public void setToolTip(Point location, string text)
        {
            Point newlocation = new Point(location.X + 20, location.Y);
           stickcalendar.tooltip.Show(text, stickcalendar, newlocation); 
        }

        /// <summary>
        /// Finds the first event whose id equals the clicked bound's eventId and opens
        /// FormEditEventItem filled with its values and list type. On OK the edit is saved under
        /// the event's original id and user list, so this call cannot move the event to another
        /// list. If no event matches, no dialog opens.
        /// </summary>
        public void clickEventBound(Point location,DbaseEventBounds eventbound)
        {
            foreach (DbaseReadEvent tmpdbaseevent in stickcalendar.dbaseeventlist)
            {
                if(tmpdbaseevent.Eventid == eventbound.eventId)
                {
                    DbaseReadUserListType thisuserlisttype = null;

                    foreach (DbaseReadUserListType userlisttype in stickcalendar.dbaseuserlisttype)
                    {
                        if (tmpdbaseevent.UserList == userlisttype.UserListId)
                        {
                            thisuserlisttype = userlisttype;
                            break;
                        }
                    }

                    FormEditEventItem form = new FormEditEventItem(stickcalendar, tmpdbaseevent.Eventid, tmpdbaseevent.StartDate, tmpdbaseevent.EndDate, tmpdbaseevent.Subject, tmpdbaseevent.Description, tmpdbaseevent.Userid, tmpdbaseevent.ItemId, thisuserlisttype);
                    form.StartPosition = FormStartPosition.CenterParent;
                    DialogResult dialogResult = form.ShowDialog(stickcalendar);
                    if (dialogResult == DialogResult.OK)
                    {
                        stickcalendar.DBaseEditEvent(tmpdbaseevent.Eventid, form.Start, form.End, form.Subject, form.Description, tmpdbaseevent.UserList);
                    }
                    if (!form.IsDisposed)
                        form.Dispose();
                    break;
                }
            }
        }
    }
}
