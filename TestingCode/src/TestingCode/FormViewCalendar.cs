/*
 * Hosts a StickCalendar control and answers its database events. The read event is answered with
 * ten fixed events, and edit and create requests each open a FormEditEventItem dialog over this
 * form, given the calendar control and the item's values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TestingCode
{
    public partial class FormViewCalendar : Form
    {
        public FormViewCalendar()
        {
            InitializeComponent();
        }

        private void stickCalendar1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Adds to the list the control passes in, with ids 0 to 9 and the last three arguments all
        /// 0. Several events sit back to back, one ending at the hour the next starts, and id 9
        /// runs across several days.
        /// </summary>
        private void stickCalendar1_DbaseRead(object sender, List<TorlaTor.DbaseReadEvent> dbaselist)
        {
            dbaselist.Add(new TorlaTor.DbaseReadEvent(0, new DateTime(2020, 11, 7, 10, 00, 0), new DateTime(2020, 11, 7, 12, 00, 0), "test 0" , "discription 0",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(1, new DateTime(2020, 11, 7, 14, 00, 0), new DateTime(2020, 11, 7, 16, 00, 0), "test 1", "discription 1",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(2, new DateTime(2020, 11, 8, 9, 00, 0), new DateTime(2020, 11, 8, 11, 00, 0), "test 2", "discription 2",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(3, new DateTime(2020, 11, 8, 11, 00, 0), new DateTime(2020, 11, 8, 12, 00, 0), "test 3", "discription 3",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(4, new DateTime(2020, 11, 9, 13, 00, 0), new DateTime(2020, 11, 9, 14, 00, 0), "test 4", "discription 4",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(5, new DateTime(2020, 11, 9, 15, 00, 0), new DateTime(2020, 11, 9, 16, 00, 0), "test 5", "discription 5",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(6, new DateTime(2020, 11, 9, 16, 00, 0), new DateTime(2020, 11, 9, 17, 00, 0), "test 6", "discription 6",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(7, new DateTime(2020, 11, 9, 17, 00, 0), new DateTime(2020, 11, 9, 18, 00, 0), "test 7", "discription 7",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(8, new DateTime(2020, 11, 8, 14, 00, 0), new DateTime(2020, 11, 8, 16, 00, 0), "test 8", "discription 8",0,0,0));
            dbaselist.Add(new TorlaTor.DbaseReadEvent(9, new DateTime(2020, 11, 10, 14, 00, 0), new DateTime(2020, 11, 12, 12, 00, 0), "test 9", "discription 9",0,0,0));

        }

        private void stickCalendar1_DbaseDeleteItem(object sender, int itemid)
        {

        }

        private void stickCalendar1_DbaseEditItem(object sender, int itemid, string subject, string description, DateTime starttime, DateTime endtime, int userlist)
        {
            // The dialog gets the calendar control, the item's id and its current values; the
            // userlist argument is not passed on, and the last three arguments are fixed at 0, 0
            // and null.
            using (TorlaTor.FormEditEventItem formEditEventItem = new TorlaTor.FormEditEventItem(stickCalendar1, itemid, starttime, endtime, subject, description, 0,0,null))
            {
                formEditEventItem.StartPosition = FormStartPosition.CenterParent;
                // ShowDialog(this) makes this form the owner, so CenterParent centres the dialog
                // over it; using disposes it once it closes.
                formEditEventItem.ShowDialog(this);
            }
        }

        private void stickCalendar1_DbaseCreateItem(object sender, string subject, string description, DateTime starttime, DateTime endtime, int useridindex, int userlisttypeindex)
        {
            // Same dialog as for editing, but with -1 in the id position; useridindex and
            // userlisttypeindex are not passed on.
            using (TorlaTor.FormEditEventItem formEditEventItem = new TorlaTor.FormEditEventItem(stickCalendar1, -1, starttime, endtime, subject, description, 0, 0, null))
            {
                formEditEventItem.StartPosition = FormStartPosition.CenterParent;
                formEditEventItem.ShowDialog(this);
            }
        }


        private void FormViewCalendar_Load(object sender, EventArgs e)
        {

        }
    }
}
