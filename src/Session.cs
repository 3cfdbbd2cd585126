/*
 * Holds one session's display data, with label properties that format its dates and percentages.
 * SessionGroup gathers sessions by program name into alphabetically ordered, titled groups that
 * enumerate as their sessions for grouped list binding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace communityhealth
{
	public class Session
	{

		// sessions data
		public int id { get; set; }
		public string ProgramName { get; set; }
		public string Days { get; set; }
		public string StartDate { get; set; }
		public string EndDate { get; set; }
		public string Times { get; set; }
		public string Location { get; set; }
		public bool Past{ get; set; }
		public bool Current{ get; set; }
		public bool Upcoming{ get; set; }
		public decimal WeightLoss{ get; set; }
		public decimal Attendance{ get; set; }

		public string DaysLabel
		{
			get {
				// StartDate and EndDate are parsed with Convert.ToDateTime under the current
				// culture and shown with the month-day pattern, so no year appears; unparseable
				// text throws FormatException.
				return Days + ": " + Convert.ToDateTime (StartDate).ToString ("M") + " - " + Convert.ToDateTime (EndDate).ToString ("M");
			}
		}

		public string DaysLabelWithYear
		{
			get {
				// Uses the short date pattern, which includes the year.
				return Days + ": " + Convert.ToDateTime (StartDate).ToString ("d") + " - " + Convert.ToDateTime (EndDate).ToString ("d");
			}
		}

		public string WeightLossLabel
		{
			get {
				// Zero would format as an empty string under "#" digits, hence the explicit 0%
				// branch; 12.34 shows as 12.3%, and Attendance 87.6 below shows as 88%.
				return (WeightLoss != 0) ? "Weight Loss: " + WeightLoss.ToString("#.#") + "%" : "Weight Loss: 0%" ;
			}
		}

		public string AttendanceLabel
		{
			get {
				return (Attendance != 0) ? "Attendance: " + Attendance.ToString("#") + "%" : "Attendance: 0%";
			}
		}
	}

	public class SessionGroup : IEnumerable<Session>
	{
		public SessionGroup(string title)
		{
			this.Title = title;
			this.Sessions = new List<Session>();
		}
		public string Title { get; private set; }
		public List<Session> Sessions { get; private set; }

		public static ObservableCollection<SessionGroup> CreateGroups(IEnumerable<Session> sessions)
		{
			var d = new Dictionary<string, SessionGroup>();
			// Sessions with the same ProgramName share one group and keep their input order; a
			// null ProgramName throws, since dictionary keys cannot be null.
			foreach(var session in sessions.OrderBy(x => x.ProgramName))
			{
				var key = session.ProgramName;

				SessionGroup g;
				if(!d.TryGetValue(key, out g))
				{
					g = new SessionGroup(key);
					d.Add(key, g);
				}
				g.Sessions.Add(session);
			}

			return new ObservableCollection<SessionGroup>(d.Values.OrderBy(x => x.Title));
		}

		IEnumerator<Session> IEnumerable<Session>.GetEnumerator()
		{
			return Sessions.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Sessions.GetEnumerator();
		}
	}
}
