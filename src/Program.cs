/*
 * Defines a program record with a display label for its session count, and a group type that
 * buckets programs by the upper-cased first letter of their name. CreateGroups returns the buckets
 * in title order with each bucket's programs in name order.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Microsoft.WindowsAzure.MobileServices;

namespace communityhealth
{
	public class Program
	{
		public Program ()
		{
		}

		public int id {get;set;}
		public string ProgramName {get;set;}
		public string UpcomingSessions {get;set;}
		public string UpcomingSessionsLabel {
			// "3" gives "Active/Upcoming Sessions: 3" and "0" gives "None"; a null count is not
			// "0", so it yields the prefix with nothing after it.
			get { return UpcomingSessions != "0" ? "Active/Upcoming Sessions: " + UpcomingSessions : "Active/Upcoming Sessions: None"; }
		}
	}

	public class ProgramGroup : IEnumerable<Program>
	{
		public ProgramGroup (string title)
		{
			Title = title;
			Programs = new List<Program> ();
		}

		public string Title { get; private set; }
		public List<Program> Programs { get; private set; }

		public static ObservableCollection<ProgramGroup> CreateGroups (IEnumerable<Program> programs)
		{
			var groupData = new Dictionary<string, ProgramGroup> ();
			// Sorting before bucketing leaves each group's Programs list in name order.
			foreach (var program in programs.OrderBy(x => x.ProgramName)) {
				// "apple" and "Art" share key "A"; an empty or null name throws here.
				var key = program.ProgramName.Substring (0, 1).ToUpperInvariant ();
				ProgramGroup group;
				if (!groupData.TryGetValue (key, out group)) {
					group = new ProgramGroup (key);
					groupData.Add (key, group);
				}
				group.Programs.Add (program);
			}
			// Groups are ordered by Title here rather than taken in dictionary order.
			return new ObservableCollection<ProgramGroup> (groupData.Values.OrderBy (x => x.Title));
		}

		/// <summary>
		/// Enumerating a group yields its programs, which is what lets a grouped ListView use a
		/// group as its item collection.
		/// </summary>
		IEnumerator<Program> IEnumerable<Program>.GetEnumerator ()
		{
			return Programs.GetEnumerator ();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
			return Programs.GetEnumerator ();
		}
	}
}
