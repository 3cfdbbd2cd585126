/*
 * Holds instructor records and groups them into lettered sections for a grouped list. CreateGroups
 * sorts the instructors by last name and files each under the upper-cased first letter of the
 * chosen name. It returns the sections sorted by that letter, and each section enumerates its own
 * list so it can act as one group of a list view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace communityhealth
{
	public class Instructor
	{
		public string Id { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
		public string PhoneNumber { get; set; }
		public DateTime? NextClass { get; set; }

		/// <summary>
		/// A null first or last name counts as empty in the concatenation, which leaves a leading
		/// or trailing space.
		/// </summary>
		public string FullName
		{
			get { return FirstName + " " + LastName; }
		}

		public string NextClassLabel
		{
			get
			{
				// Gives the abbreviated weekday, the abbreviated month, the day and the four-digit
				// year, with names from the current culture.
				if (NextClass.HasValue)
					return "Next Class: " + string.Format("{0:ddd, MMM d, yyyy}", NextClass.Value);
				return "Next Class: None";
			}
		}
	}

	/// <summary>
	/// A section of instructors under a one-letter title, built like ParticipantGroup.
	/// </summary>
	public class InstructorGroup : IEnumerable<Instructor>
	{
		public InstructorGroup(string title)
		{
			Title = title;
			Instructors = new List<Instructor>();
		}

		public string Title { get; private set; }
		public List<Instructor> Instructors { get; private set; }

		public static ObservableCollection<InstructorGroup> CreateGroups(IEnumerable<Instructor> instructors, bool groupByLastName)
		{
			var headers = new Dictionary<string, InstructorGroup>();
			// Sorting before grouping keeps each section in last-name order, even when sections
			// are keyed by first name.
			foreach (var instructor in instructors.OrderBy(x => x.LastName))
			{
				// The chosen name must be non-empty, since Substring(0, 1) takes its first
				// character. For example, groupByLastName false with first name "maria" gives
				// section "M", and "Mark" joins the same section.
				var title = (groupByLastName ? instructor.LastName : instructor.FirstName).Substring(0, 1).ToUpperInvariant();
				InstructorGroup header;
				if (!headers.TryGetValue(title, out header))
				{
					header = new InstructorGroup(title);
					headers.Add(title, header);
				}
				header.Instructors.Add(instructor);
			}
			// The dictionary has one section per letter, and they are sorted by title with the
			// default string comparison. Empty input gives an empty collection.
			return new ObservableCollection<InstructorGroup>(headers.Values.OrderBy(x => x.Title));
		}

		/// <summary>
		/// Enumerating a section yields its instructors, which is what a grouped list reads as the
		/// rows under the header.
		/// </summary>
		IEnumerator<Instructor> IEnumerable<Instructor>.GetEnumerator()
		{
			return Instructors.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return Instructors.GetEnumerator();
		}
	}
}
