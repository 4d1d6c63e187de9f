using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Nager.Date;

namespace TorlaTor
{
	public partial class StickCalendar : UserControl
	{
		#region declarations
		public enum CalendarView { monthview=0, weekview=1, dayview=2 };
		public readonly string versionstr;
		string compilermode = " release";
		internal CalendarMonthView cmv;
		internal CalendarDayView cdv;
		internal CalendarWeekView cwv;
		readonly ToolTip toolTip1 = new ToolTip();
		#region variables
		int userlisttype = 0;
		private Dictionary<CalendarView, IRunnable> runview = new Dictionary<CalendarView, IRunnable>();
		private CalendarView currentview = CalendarView.monthview;
		public ToolTip tooltip = new ToolTip();
		/// <summary>
		/// -1 means no user has been set.
		/// </summary>
		public int user = -1;
		/// <summary>
		/// List of event from the database
		/// </summary>
		public List<DbaseReadEvent> dbaseeventlist = new List<DbaseReadEvent>();
		/// <summary>
		/// List of all the users
		/// </summary>
		public List<DbaseReadUser> dbaseuserlist = new List<DbaseReadUser>();
		/// <summary>
		/// List of all the items
		/// </summary>
		public List<DbaseReadItem> dbaseitemlist = new List<DbaseReadItem>();
		/// <summary>
		/// List of all the user list types
		/// </summary>
		public List<DbaseReadUserListType> dbaseuserlisttype = new List<DbaseReadUserListType>();
		/// <summary>
		/// DateTime.MinValue means no date is selected.
		/// </summary>
		DateTime calendardate = DateTime.MinValue;
		private CountryCode countrycode = CountryCode.NZ;
		private int eventid = -1;
		#endregion
		#endregion
		#region construction
		public StickCalendar()
		{
			InitializeComponent();
			System.Version ver;
			System.DateTime vertime;
			string v;

			this.cmv = new CalendarMonthView(this);
			this.cwv = new CalendarWeekView(this);
			this.cdv = new CalendarDayView(this);

			// Without ResizeRedraw, resizing would repaint only the newly exposed area and leave
			// stale layout.
			this.SetStyle(ControlStyles.ResizeRedraw, true); //redraw on resize

			//setup the version string
#if DEBUG
			compilermode = " debug";
#endif
			v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			ver = Assembly.GetExecutingAssembly().GetName().Version;
			// Build counts days since 2000-01-01 and Revision counts 2-second steps, so Build 100
			// and Revision 1800 give 2000-04-10 01:00:00.
			vertime = new System.DateTime(2000, 1, 1).Add(new System.TimeSpan(TimeSpan.TicksPerDay * ver.Build + TimeSpan.TicksPerSecond * 2 * ver.Revision));
			this.versionstr = "Version " + vertime.ToString("yyyy-MM(MMM)-dd HH:mm:ss") + " " + v + this.compilermode;

			// These render lists are reached through their type names, so they are shared by every
			// calendar instance. They are cleared here so bounds from an earlier instance are not
			// hit-tested.
			RenderMonth.calevents.Clear();
			RenderMonth.calholidays.Clear();
			RenderMonth.monthdaybounds.Clear();
			RenderMonth.buttons.Clear();
			CalendarMonthDay.ClearCalendarMonthDayList();

			// Every CalendarView value must have an entry. OnPaint, changeview and CalendarDate
			// index this dictionary, and a missing key throws KeyNotFoundException.
			this.runview.Add(CalendarView.monthview, this.cmv);
			this.runview.Add(CalendarView.weekview, this.cwv);
			this.runview.Add(CalendarView.dayview, this.cdv);
		}
		#endregion

		#region delegate
		public delegate void DbaseReadEventHandler(object sender, List<DbaseReadEvent> dbaselist);
		/// <summary>
		/// <para>Delegate for the DbaseReadEvents event handler</para>
		/// <para>The sender is this calendar.</para>
		/// <para>output dbaselist, contains a list of events.</para>
		/// </summary>
		public event DbaseReadEventHandler DbaseReadEvent;
		public delegate void DbaseDeleteItemEventHandler(object sender, int eventid);
		/// <summary>
		/// <para>Delegate for the DbaseDeleteItem event handler</para>
		/// <para>The sender is this calendar.</para>
		/// <para>input eventid, id of the item which should be deleted.</para>
		/// </summary>
		public event DbaseDeleteItemEventHandler DbaseDeleteItem;

		public delegate void DbaseEditItemEventHandler(object sender, int eventid, string subject, string description, DateTime starttime, DateTime endtime, int userlist);
		/// <summary>
		/// <para>Delegate for the DbaseEditEvent event handler</para>
		/// <para>The sender is this calendar.</para>
		/// <para>input starttime, datetime of the start of the event</para>
		/// <para>input end, datetime of the end of the event</para>
		/// <para>input subject, the subject/name of the event</para>
		/// <para>input description, the description of the event</para>
		/// </summary>
		public event DbaseEditItemEventHandler DbaseEditEvent;


		public delegate void DbaseCreateItemEventHandler(object sender, string subject, string description, DateTime starttime, DateTime endtime, int useridindex, int userlisttypeindex);
		/// <summary>
		/// <para>Delegate for the DbaseCreateEvent event handler</para>
		/// <para>The sender is this calendar.</para>
		/// <para>input starttime, datetime of the start of the event</para>
		/// <para>input end, datetime of the end of the event</para>
		/// <para>input subject, the subject/name of the event</para>
		/// <para>input description, the description of the event</para>
		/// </summary>
		public event DbaseCreateItemEventHandler DbaseCreateEvent;

		public delegate void DbaseReadUsersEventHandler(object sender, List<DbaseReadUser> dbaseuserlist);
		/// <summary>
		/// <para>Delegate for the DbaseReadUsers event handler</para>
		/// <para>The sender is this calendar.</para>
		/// <para>output dbaseuserlist, a list of users filled by the event handler.</para>
		/// </summary>
		public event DbaseReadUsersEventHandler DbaseReadUser;

		public delegate void DbaseReadItemsEventHandler(object sender, List<DbaseReadItem> dbaseuserlist);
		/// <summary>
		/// <para>Delegate for the DbaseReadItems event handler</para>
		/// <para>The sender is this calendar.</para>
		/// <para>output dbaseuserlist, a list of items filled by the event handler.</para>
		/// </summary>
		public event DbaseReadItemsEventHandler DbaseReadItem;

		public delegate void DbaseReadUserListTypeEventHandler(object sender, List<DbaseReadUserListType> dbaseuserlisttype);
		/// <summary>
		/// <para>Delegate for the DbaseReadUserlistType event handler</para>
		/// <para>The sender is this calendar.</para>
		/// <para>output dbaseuserlisttype, a list of  userlist types filled by the event handler.</para>
		/// </summary>
		public event DbaseReadUserListTypeEventHandler DbaseReadUserListType;
		#endregion

		#region variables access
		[System.ComponentModel.Browsable(false)]
		public int User
		{
			get
			{
				return this.user;
			}
			set
			{
				this.user = value;
			}
		}
		[System.ComponentModel.Browsable(false)]
		public CountryCode CountryCode
		{
			get
			{
				return this.countrycode;
			}
			set
			{
				this.countrycode = value;
			}
		}
		[System.ComponentModel.Browsable(false)]
		public int UserListType
		{
			get
			{
				return this.userlisttype;
			}
			set
			{
				this.userlisttype = value;
			}
		}
		[System.ComponentModel.Browsable(false)]
		public DateTime CalendarDate
		{
			get
			{
				return this.calendardate;
			}
			set
			{
				calendardate = value;
				// Setting MinValue clears the selection but leaves the active view's start date
				// unchanged.
				if (calendardate != DateTime.MinValue)
				{
					if (this.runview[currentview] == this.cmv)
						this.cmv.StartDate = calendardate;
					else if (this.runview[currentview] == this.cwv)
						this.cwv.StartDate = calendardate;
					else if (this.runview[currentview] == this.cdv)
						this.cdv.StartDate = calendardate;
				}
			}
		}
		#endregion

		public void DeleteEvent(int tbid)
		{
			if (DbaseDeleteItem != null)
				DbaseDeleteItem(this, tbid);
		}

		#region event handler

		#region calendar event handler

		/// <summary>
		/// The host fills each list through its handler; a list stays empty when no handler is
		/// attached. List.Sort needs the element types to be comparable, otherwise it throws
		/// InvalidOperationException.
		/// </summary>
		private void StickCalendar_Load(object sender, EventArgs e)
		{
			currentview = CalendarView.monthview;
			this.runview[currentview].run(DateTime.Now);
			this.dbaseeventlist.Clear();
			if (DbaseReadEvent != null)
				this.DbaseReadEvent(this, dbaseeventlist);
			this.dbaseeventlist.Sort();
			this.dbaseuserlist.Clear();
			if (DbaseReadUser != null)
				DbaseReadUser(this, dbaseuserlist);
			this.dbaseuserlist.Sort();
			this.dbaseitemlist.Clear();
			if (DbaseReadItem != null)
				DbaseReadItem(this, dbaseitemlist);
			this.dbaseitemlist.Sort();
			this.dbaseuserlisttype.Clear();
			if (DbaseReadUserListType != null)
				DbaseReadUserListType(this, dbaseuserlisttype);
			this.dbaseuserlisttype.Sort();
		}
		/// <summary>
		/// Reloads only the event list; users, items and list types keep what Load read.
		/// </summary>
		private void reloadEventDBase()
		{
			this.dbaseeventlist.Clear();
			if (DbaseReadEvent != null)
				this.DbaseReadEvent(this, dbaseeventlist);
			this.dbaseeventlist.Sort();
		}
		/// <summary>
		/// The current view is stopped before switching. Passing the current view stops it and runs
		/// it again at starttime.
		/// </summary>
		public void changeview(CalendarView nextview, DateTime starttime)
		{
			this.runview[currentview].stop();
			//change the currentview
			currentview = nextview;
			//finally run the nextview at starttime
			this.runview[nextview].run(starttime);
		}
		/// <summary>
		/// Painting is delegated to the active view; base.OnPaint runs first so the Paint handlers
		/// are raised before the view draws.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			this.runview[currentview].render(e);
		}
		private void StickCalendar_MouseMove(object sender, MouseEventArgs e)
		{
			// Hit testing uses the bounds lists of the active view's renderer. If any of them is
			// null, the move is ignored.
			List <ButtonCellBounds> buttons = null;
			List<DbaseEventBounds> calevents = null;
			List<HolidayBounds> calholidays=null;
			List<DateCellBounds> daydaybounds=null;
			if (currentview == CalendarView.monthview)
			{
				buttons = RenderMonth.buttons;
				calevents = RenderMonth.calevents;
				calholidays = RenderMonth.calholidays;
				daydaybounds = RenderMonth.monthdaybounds;
			}
			else if (currentview == CalendarView.weekview)
			{
				buttons = RenderWeek.buttons;
				calevents = RenderWeek.calevents;
				calholidays = RenderWeek.calholidays;
				daydaybounds = RenderWeek.weekdaybounds;
			}
			else if (currentview == CalendarView.dayview)
			{
				buttons = RenderDay.buttons;
				calevents = RenderDay.calevents;
				calholidays = RenderDay.calholidays;
				daydaybounds = RenderDay.daydaybounds;
			}
			else
				return;
			if (buttons == null)
				return;
			if (calevents == null)
				return;
			if (calholidays == null)
				return;
			if (daydaybounds == null)
				return;

			// bredraw marks that a button gained hover in this move; redraw marks that any
			// rectangle needs repainting.
			bool redraw = false;
			bool bredraw = false;
			List<Rectangle> inval = new List<Rectangle>();

			foreach (ButtonCellBounds bcb in buttons)
			{
				if (bcb.Bounds.Contains(e.Location) && !bcb.Hover)
				{
					bcb.Hover = true;
					bredraw = true;
					redraw = true;
					inval.Add(bcb.Bounds);
				}
				else if (!bcb.Bounds.Contains(e.Location) && bcb.Hover)
				{
					bcb.Hover = false;
					bredraw = false;
					redraw = true;
					inval.Add(bcb.Bounds);
					this.cmv.setToolTip(e.Location, -1, null);
				}
				// The version tooltip is set only when the pointer newly enters the version
				// button, not on every move inside it.
				if ((bcb.buttonId == ButtonId.version && bcb.Hover)&&bredraw)
				{
					this.cmv.setToolTip(e.Location, ButtonId.version, this.versionstr);
				}
			}

			bool redrawev = false;
			foreach (DbaseEventBounds deb in calevents)
			{
				// When a multi-part event is already hovered, eventid holds its id, so moving
				// between its parts does not re-hover it or reset the tooltip.
				if (deb.Bounds.Contains(e.Location) && !deb.Hover && (this.eventid != deb.eventId))
				{
					redrawev = true;
					deb.Hover = true;
					this.setAllRelatedHovers(ref this.eventid, true, deb, calevents, inval);
					redraw = true;
					inval.Add(deb.Bounds);
					this.cmv.setToolTip(e.Location, deb.eventId, deb);
				}
				else if (!deb.Bounds.Contains(e.Location) && deb.Hover && !this.sameEvIdContains(deb, e.Location, calevents))
				{
					redrawev = false;
					deb.Hover = false;
					this.setAllRelatedHovers(ref this.eventid, false, deb, calevents, inval);
					// Clears the stored id so the next entry into this event is treated as a fresh
					// hover.
					this.eventid = -1;
					redraw = true;
					inval.Add(deb.Bounds);
					this.cmv.setToolTip(e.Location, -1, deb);
				}
			}
			foreach (DateCellBounds dcb in daydaybounds)
			{
				if (dcb.BoundsText.Contains(e.Location) && !dcb.Hover)
				{
					dcb.Hover = true;
					redraw = true;
					inval.Add(dcb.BoundsText);
				}
				else if (!dcb.BoundsText.Contains(e.Location) && dcb.Hover)
				{
					dcb.Hover = false;
					redraw = true;
					inval.Add(dcb.BoundsText);
				}
			}
			// Holidays are skipped when a button or event gained hover in this move, so the
			// holiday tooltip cannot replace the one just set.
			foreach (HolidayBounds hb in calholidays)
			{
				if (bredraw | redrawev)
					continue;
				if (hb.Bounds.Contains(e.Location) && !hb.Hover)
				{
					hb.Hover = true;
					redraw = true;
					inval.Add(hb.Bounds);
					this.cmv.setToolTip(e.Location, hb.Text);
				}
				else if (!hb.Bounds.Contains(e.Location) && hb.Hover)
				{
					hb.Hover = false;
					redraw = true;
					inval.Add(hb.Bounds);
					this.cmv.setToolTip(e.Location, -1, null);
				}
			}
			// Only the rectangles whose hover state changed are invalidated, not the whole
			// control.
			if (redraw)
			{
				foreach (Rectangle r in inval)
					this.Invalidate(r);
			}
		}
		private bool sameEvIdContains(DbaseEventBounds eventbound, Point location, List<DbaseEventBounds> listDbeb)
		{
			foreach (DbaseEventBounds deb in listDbeb)
			{
				if ((eventbound.eventId == deb.eventId) && deb.Bounds.Contains(location))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Sets hover on every part that shares the event id and queues each part's bounds for
		/// repaint. The id is stored only when hover is set and the event has more than one part;
		/// single-part events leave it unchanged.
		/// </summary>
		private void setAllRelatedHovers(ref int eventid, bool hover, DbaseEventBounds dbeb, List<DbaseEventBounds> listDbeb, List<Rectangle> listInval)
		{
			//set the hover of all parts of the same event when there are multiple
			int counteventid = 0;
			int eid = -1;
			foreach (DbaseEventBounds deb in listDbeb)
			{
				if (dbeb.eventId == deb.eventId)
				{
					deb.Hover = hover;
					counteventid++;
					eid = deb.eventId;
					listInval.Add(deb.Bounds);
				}
			}
			if ((counteventid > 1) & hover)
				eventid = eid;
		}
		private void StickCalendar_MouseUp(object sender, MouseEventArgs e)
		{
			List<ButtonCellBounds> buttons=null;
			List<DbaseEventBounds> calevents = null;
			List<HolidayBounds> calholidays =null;
			List<DateCellBounds> daydaybounds = null;
			if (currentview == CalendarView.monthview)
			{
				buttons = RenderMonth.buttons;
				calevents = RenderMonth.calevents;
				calholidays = RenderMonth.calholidays;
				daydaybounds = RenderMonth.monthdaybounds;
			}
			else if (currentview == CalendarView.weekview)
			{
				buttons = RenderWeek.buttons;
				calevents = RenderWeek.calevents;
				calholidays = RenderWeek.calholidays;
				daydaybounds = RenderWeek.weekdaybounds;
			}
			else if (currentview == CalendarView.dayview)
			{
				buttons = RenderDay.buttons;
				calevents = RenderDay.calevents;
				calholidays = RenderDay.calholidays;
				daydaybounds = RenderDay.daydaybounds;
			}
			else
				return;
			if (buttons == null)
				return;
			if (calevents == null)
				return;
			if (calholidays == null)
				return;
			if (buttons == null)
				return;

			foreach (ButtonCellBounds bcb in buttons)
			{
				if (currentview == CalendarView.monthview)
				{
					if (bcb.Bounds.Contains(e.Location))
					{
						if (bcb.buttonId == ButtonId.lastmonth)
							this.cmv.lastMonth();
						else if (bcb.buttonId == ButtonId.nextmonth)
							this.cmv.nextMonth();
						else if (bcb.buttonId == ButtonId.dayview)
							this.cmv.dayView();
						else if (bcb.buttonId == ButtonId.weekview)
							this.cmv.weekView();
						else if (bcb.buttonId == ButtonId.plusitem)
							this.cmv.plusitem();
						else if (bcb.buttonId == ButtonId.version)
							this.cmv.showversion();
					}
				}
				else if (currentview == CalendarView.weekview)
				{
					if (bcb.Bounds.Contains(e.Location))
					{
						if (bcb.buttonId == ButtonId.lastweek)
							this.cwv.lastWeek();
						else if (bcb.buttonId == ButtonId.nextweek)
							this.cwv.nextWeek();
						else if (bcb.buttonId == ButtonId.dayview)
							this.cwv.dayView();
						else if (bcb.buttonId == ButtonId.monthview)
							this.cwv.monthView();
						else if (bcb.buttonId == ButtonId.plusitem)
							this.cwv.plusitem();
						else if (bcb.buttonId == ButtonId.version)
							this.cwv.showversion();
					}
				}
				else if (currentview == CalendarView.dayview)
				{
					if (bcb.Bounds.Contains(e.Location))
					{
						if (bcb.buttonId == ButtonId.daybefore)
							this.cdv.lastday();
						else if (bcb.buttonId == ButtonId.dayafter)
							this.cdv.nextday();
						else if (bcb.buttonId == ButtonId.weekview)
							this.cdv.WeekView();
						else if (bcb.buttonId == ButtonId.monthview)
							this.cdv.monthView();
						else if (bcb.buttonId == ButtonId.plusitem)
							this.cdv.plusitem();
						else if (bcb.buttonId == ButtonId.version)
							this.cdv.showversion();
					}
				}
			}

			// The selection changes only when the click lands on a date cell's text, so clicks
			// elsewhere keep the current selection.
			bool found = false;
			foreach (DateCellBounds dcb in daydaybounds)
			{
				if (dcb.BoundsText.Contains(e.Location))
				{
					found = true;
				}
			}
			if (found)
			{
				//find the item which has the mouse over it
				foreach (DateCellBounds dcb in daydaybounds)
				{
					//select and deselect the mouseup and mousdown item
					if (dcb.BoundsText.Contains(e.Location))
					{
						// Clicking the selected cell deselects it and clears CalendarDate.
						// Clicking another cell selects it and deselects the rest, so at most one
						// cell stays selected.
						if (dcb.Selected)
						{
							dcb.Selected = false;
							this.CalendarDate = DateTime.MinValue;
						}
						else
						{
							dcb.Selected = true;
							this.CalendarDate = dcb.Datetime;
						}
						this.Invalidate(dcb.Ellipse.Rect);
					}
					else
					{
						if (dcb.Selected)
						{
							dcb.Selected = false;
							this.Invalidate(dcb.Ellipse.Rect);
						}
					}
				}
			}

			if (calevents == null)
				return;
			foreach (DbaseEventBounds deb in calevents)
			{
				if( deb.Bounds.Contains(e.Location))
				{
					this.cmv.clickEventBound(e.Location, deb);
				}
			}
		}

		#endregion
		#region subject event handler
		/// <summary>
		/// The event list is reloaded after the host handler runs, so the list reflects the host's
		/// change.
		/// </summary>
		public void DBaseEditEvent(int eventid, DateTime start, DateTime end, string subject, string description, int userlist)
		{
			if (DbaseEditEvent != null)
				DbaseEditEvent(this, eventid, subject, description, start, end, userlist);
			reloadEventDBase();
		}
		/// <summary>
		/// After the host creates the event, the list is reloaded and the whole control repainted
		/// so the new item appears.
		/// </summary>
		public void DBaseCreateEvent(DateTime start, DateTime end, string subject, string description, int userid, int userlisttype)
		{
			if (DbaseCreateEvent != null)
				DbaseCreateEvent(this, subject, description, start, end, userid, userlisttype);
			reloadEventDBase();
			this.Invalidate();
		}
		#endregion
		#endregion

		#region static function for calendar information
		public static string GallavoCalendarViewVersion()
		{
			System.Version ver;
			System.DateTime vertime;
			var v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			ver = Assembly.GetExecutingAssembly().GetName().Version;
			// Same date arithmetic as the constructor, but without the month name and without the
			// compiler mode suffix.
			vertime = new System.DateTime(2000, 1, 1).Add(new System.TimeSpan(TimeSpan.TicksPerDay * ver.Build + TimeSpan.TicksPerSecond * 2 * ver.Revision));
			return "Version " + vertime.ToString("yyyy-MM-dd HH:mm:ss") + " " + v;
		}
		/// <summary>
		/// A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
		/// </summary>
		public static void GallavoStickCalendarInfo()
		{
			var f = new FormHelp
			{
				StartPosition = FormStartPosition.CenterParent,
			};

			f.ShowDialog();
			f.Dispose();
		}
		#endregion

	}
}
