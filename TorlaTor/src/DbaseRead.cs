using System;

namespace TorlaTor
{
    /// <summary>
    /// One calendar event as the host reads it from its storage. Lists of events sort by start
    /// time.
    /// </summary>
    public class DbaseReadEvent : IComparable<DbaseReadEvent>
    {
        public DbaseReadEvent(int eventid, DateTime startdate, DateTime enddate, string subject, string description, int userid, int itemid, int userlist)
        {
            Eventid = eventid;
            StartDate = startdate;
            EndDate = enddate;
            Subject = subject;
            Description = description;
            Userid = userid;
            ItemId = itemid;
            UserList = userlist;
        }
        public int Eventid { get; }
        public DateTime StartDate { get; }
        public DateTime EndDate { get; }
        public string Subject { get; }
        public string Description { get; }
        public int Userid { get; }
        public int ItemId { get; }
        public int UserList { get; }

        public int CompareTo(DbaseReadEvent other)
        {
            return StartDate.CompareTo(other.StartDate);
        }
    }

    /// <summary>
    /// A user; the same user id can stand in several user lists. Sorts by user id.
    /// </summary>
    public class DbaseReadUser : IComparable<DbaseReadUser>
    {
        public DbaseReadUser(int userid, int userlist, string username, string usercompany)
        {
            Userid = userid;
            UserList = userlist;
            Username = username;
            Usercompany = usercompany;
        }
        public int Userid { get; }
        public int UserList { get; }
        public string Username { get; }
        public string Usercompany { get; }

        public int CompareTo(DbaseReadUser other)
        {
            return Userid.CompareTo(other.Userid);
        }
    }

    /// <summary>
    /// An item that events can refer to by ItemId. Sorts by item id.
    /// </summary>
    public class DbaseReadItem : IComparable<DbaseReadItem>
    {
        public DbaseReadItem(int itemid)
        {
            ItemId = itemid;
        }
        public int ItemId { get; }

        public int CompareTo(DbaseReadItem other)
        {
            return ItemId.CompareTo(other.ItemId);
        }
    }

    public enum DateMode { showdateandtime, showdate }

    public class CalendarType
    {
        public enum CalendarMode { Show, Hide }
    }

    /// <summary>
    /// A user list type, whose modes decide what an event tooltip shows. Sorts by list id.
    /// </summary>
    public class DbaseReadUserListType : IComparable<DbaseReadUserListType>
    {
        public DbaseReadUserListType(int userlistid, string userlistname, CalendarType.CalendarMode subjectmode, CalendarType.CalendarMode listtypemode, DateMode datemode)
        {
            UserListId = userlistid;
            UserListName = userlistname;
            SubjectMode = subjectmode;
            ListTypeMode = listtypemode;
            DateMode = datemode;
        }
        public int UserListId { get; }
        public string UserListName { get; }
        public CalendarType.CalendarMode SubjectMode { get; }
        public CalendarType.CalendarMode ListTypeMode { get; }
        public DateMode DateMode { get; }

        public int CompareTo(DbaseReadUserListType other)
        {
            return UserListId.CompareTo(other.UserListId);
        }
    }
}
