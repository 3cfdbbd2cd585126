/*
 * Keeps a list of items in memory and answers filter searches over it through reflection. The
 * constructor copies the items and indexes T's properties by name. Search walks the filter tree,
 * reads the named property of each item, turns it into text and compares it, and SearchAsync runs
 * that as a task. The typed subclasses add ways to replace the list, which later searches then
 * see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace communityhealth
{
	/// <summary>
	/// In-memory store searched by filters on the items' property values, as
	/// ParticipantMemoryService does for participants.
	/// </summary>
	public class MemoryService<T> : IDisposable
	{
		protected List<T> items;
		/// <summary>
		/// Built once from T. A filter's PropertyName must be one of these names.
		/// </summary>
		readonly Dictionary<string, PropertyInfo> properties;

		public MemoryService(IEnumerable<T> items)
		{
			// ToList takes a copy, so later changes to the caller's sequence are not seen.
			this.items = items.ToList();
			properties = typeof(T).GetRuntimeProperties().ToDictionary(p => p.Name);
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Keeps the very list given, not a copy, so changes the caller makes to it later show up
		/// in searches.
		/// </summary>
		protected void SetItems(List<T> items)
		{
			this.items = items;
		}

		public Task<IList<T>> SearchAsync(Filter filter, int sizeLimit, CancellationToken cancellationToken)
		{
			// ToList runs inside the task, so the matching happens there and not when the caller
			// reads the result. The token only stops the task if it is cancelled before the task
			// starts.
			return Task.Factory.StartNew(() => (IList<T>)Search(filter).ToList(), cancellationToken);
		}

		IEnumerable<T> Search(Filter filter)
		{
			if (filter is OrFilter orFilter)
				return orFilter.Filters.SelectMany(Search).Distinct();
			if (filter is EqualsFilter equalsFilter)
			{
				// Case-insensitive match of the whole value: "Smith" matches "SMITH" but not
				// "Smithson".
				var compareTo = equalsFilter.Value.ToUpperInvariant();
				return Matching(equalsFilter.PropertyName, v => v.ToUpperInvariant() == compareTo);
			}
			if (filter is ContainsFilter containsFilter)
			{
				// Regex.Escape turns each space into "\ ", and Replace makes that an alternation.
				// So "ann lee" becomes "ann|lee" and matches a value containing either word,
				// ignoring case, while other special characters still match literally. An empty
				// Value gives an empty pattern, which matches every non-null value.
				var re = new Regex(Regex.Escape(containsFilter.Value).Replace("\\ ", "|"), RegexOptions.IgnoreCase);
				return Matching(containsFilter.PropertyName, re.IsMatch);
			}
			// Thrown from inside SearchAsync's task, so that task faults instead of the caller
			// throwing.
			throw new NotSupportedException("Unsupported filter type: " + filter.GetType());
		}

		IEnumerable<T> Matching(string propertyName, Func<string, bool> match)
		{
			// An unknown property name throws KeyNotFoundException.
			var prop = properties[propertyName];
			// Items whose property is null never match. Other values are compared through
			// ToString, so dates and numbers are matched on their text form.
			return items.Where(i => prop.GetValue(i, null) is object v && match(v.ToString()));
		}
	}

	public class ProgramMemoryService : MemoryService<Program>, IProgramService
	{
		public ProgramMemoryService(IEnumerable<Program> programs) : base(programs) { }

		public void SetPrograms(List<Program> programs)
		{
			SetItems(programs);
		}

		public static ProgramMemoryService FromList(IEnumerable<Program> programs)
		{
			return new ProgramMemoryService(programs);
		}
	}

	public class SessionMemoryService : MemoryService<Session>, ISessionService
	{
		public SessionMemoryService(IEnumerable<Session> sessions) : base(sessions) { }

		public void SetSessions(List<Session> sessions)
		{
			SetItems(sessions);
		}

		public static SessionMemoryService FromList(IEnumerable<Session> sessions)
		{
			return new SessionMemoryService(sessions);
		}
	}

	public class InstructorMemoryService : MemoryService<Instructor>, IInstructorService
	{
		public InstructorMemoryService(IEnumerable<Instructor> instructors) : base(instructors) { }

		public void SetInstructors(List<Instructor> instructors)
		{
			SetItems(instructors);
		}

		/// <summary>
		/// Empties the store, so searches return nothing until SetInstructors supplies a list.
		/// </summary>
		public void ClearCache()
		{
			SetItems(new List<Instructor>());
		}

		public static InstructorMemoryService FromList(IEnumerable<Instructor> instructors)
		{
			return new InstructorMemoryService(instructors);
		}
	}
}
