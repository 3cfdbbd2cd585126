/*
 * Keeps the state of one list's search and turns it into a Filter for MemoryService. The view
 * model sets Text and Property, and Results holds the last matches. The subclasses fix the item
 * type and the property enum and choose the starting property.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace communityhealth
{
	/// <summary>
	/// The text typed into a list's search box, the property it is matched against, and the last
	/// results. All matches the text against every other property of the enum.
	/// </summary>
	public class Search<T, TProperty> where TProperty : struct, Enum
	{
		readonly TProperty all;

		protected Search(string text, TProperty property, TProperty all)
		{
			Text = text;
			Property = property;
			this.all = all;
			Results = new Collection<T>();
		}

		public string Text { get; set; }
		public TProperty Property { get; set; }
		public Collection<T> Results { get; set; }

		/// <summary>
		/// Property.ToString() gives the enum member's name, which must equal a property name of T
		/// for MemoryService to find it. For example, a ProgramSearch left on ProgramName with text
		/// "yoga" gives ContainsFilter("ProgramName", "yoga").
		/// </summary>
		public Filter Filter
		{
			get
			{
				if (!Property.Equals(all))
					return new ContainsFilter(Property.ToString(), Text);
				// Every member except All becomes a ContainsFilter on its own name, and these are
				// joined in an OrFilter. If All were the only member, the OrFilter would be empty
				// and match nothing.
				var properties = Enum.GetValues(typeof(TProperty)).Cast<TProperty>().Where(p => !p.Equals(all));
				return new OrFilter(properties.Select(p => new ContainsFilter(p.ToString(), Text)));
			}
		}
	}

	public class ProgramSearch : Search<Program, ProgramSearchProperty>
	{
		/// <summary>
		/// Program searches start on ProgramName, while the other three start on All.
		/// </summary>
		public ProgramSearch(string text) : base(text, ProgramSearchProperty.ProgramName, ProgramSearchProperty.All) { }
	}

	public class SessionSearch : Search<Session, SessionSearchProperty>
	{
		public SessionSearch(string text) : base(text, SessionSearchProperty.All, SessionSearchProperty.All) { }
	}

	public class InstructorSearch : Search<Instructor, InstructorSearchProperty>
	{
		public InstructorSearch(string text) : base(text, InstructorSearchProperty.All, InstructorSearchProperty.All) { }
	}

	public class ParticipantSearch : Search<Participant, ParticipantSearchProperty>
	{
		public ParticipantSearch(string text) : base(text, ParticipantSearchProperty.All, ParticipantSearchProperty.All) { }
	}
}
