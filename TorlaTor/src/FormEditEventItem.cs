/*
 * Builds the dialog that creates or edits one calendar event, and a small About dialog for the
 * calendar. The event dialog fills its fields from the constructor's arguments. Its Start, End,
 * Subject and Description properties read the controls directly, so after ShowDialog they hold
 * whatever the user last entered. UserID and UserListType are fixed when the dialog is built. The
 * About dialog shows the text StickCalendar.GallavoCalendarViewVersion returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorlaTor
{
    /// <summary>
    /// Dialog to create or edit one event. The values are read through its properties after it
    /// returns OK.
    /// </summary>
    public class FormEditEventItem : Form
    {
        /// <summary>
        /// The tests set these controls' text and press buttonOK directly while the dialog is
        /// modal.
        /// </summary>
        internal readonly TextBox textBoxSubject = new TextBox();
        internal readonly TextBox textBoxDescription = new TextBox();
        internal readonly DateTimePicker dateTimePickerStart = new DateTimePicker();
        internal readonly DateTimePicker dateTimePickerEnd = new DateTimePicker();
        internal readonly Button buttonOK = new Button();
        internal readonly Button buttonCancel = new Button();

        /// <summary>
        /// A new event for the user, starting now and lasting an hour.
        /// </summary>
        public FormEditEventItem(StickCalendar stickcalendar, int userid, DbaseReadUserListType userlisttype)
            : this(stickcalendar, -1, DateTime.Now, DateTime.Now.AddHours(1), "", "", userid, 0, userlisttype)
        {
        }

        public FormEditEventItem(StickCalendar stickcalendar, int eventid, DateTime start, DateTime end, string subject, string description, int userid, int itemid, DbaseReadUserListType userlisttype)
        {
            // The controls are laid out, and the pickers get their custom format, before the
            // arguments' values are written into them.
            InitializeComponent();
            // A negative id, as the new-event constructor passes with -1, gives the title "New
            // event"; any other id is shown in the title.
            Text = eventid < 0 ? "New event" : "Event " + eventid;
            textBoxSubject.Text = subject;
            textBoxDescription.Text = description;
            dateTimePickerStart.Value = start;
            dateTimePickerEnd.Value = end;
            UserID = userid;
            // Without a user list type, the calendar's own UserListType is used. stickcalendar is
            // read only here, so it may be null only when userlisttype is not.
            UserListType = userlisttype != null ? userlisttype.UserListId : stickcalendar.UserListType;
        }

        public DateTime Start => dateTimePickerStart.Value;
        public DateTime End => dateTimePickerEnd.Value;
        public string Subject => textBoxSubject.Text;
        public string Description => textBoxDescription.Text;
        public int UserID { get; }
        public int UserListType { get; }

        private void InitializeComponent()
        {
            string[] labels = { "Subject", "Description", "Start", "End" };
            Control[] fields = { textBoxSubject, textBoxDescription, dateTimePickerStart, dateTimePickerEnd };
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(12, 15 + i * 30), AutoSize = true });
                fields[i].Location = new Point(100, 12 + i * 30);
                fields[i].Width = 220;
                Controls.Add(fields[i]);
            }
            dateTimePickerStart.Format = DateTimePickerFormat.Custom;
            dateTimePickerStart.CustomFormat = "yyyy-MM-dd HH:mm";
            dateTimePickerEnd.Format = DateTimePickerFormat.Custom;
            dateTimePickerEnd.CustomFormat = "yyyy-MM-dd HH:mm";
            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(164, 135);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(245, 135);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(335, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
        }
    }

    /// <summary>
    /// Information about the calendar control: its version.
    /// </summary>
    public class FormHelp : Form
    {
        public FormHelp()
        {
            Text = "StickCalendar";
            Controls.Add(new Label { Text = StickCalendar.GallavoCalendarViewVersion(), Location = new Point(12, 15), AutoSize = true });
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(12, 45) };
            Controls.Add(ok);
            AcceptButton = ok;
            ClientSize = new Size(320, 80);
        }
    }
}
