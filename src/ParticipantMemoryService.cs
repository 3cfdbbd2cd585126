/*
 * Keeps participants in memory and answers filter searches against them, reading Participant
 * properties by reflection. SearchAsync runs Search on a task. Search recurses through OrFilter
 * trees and compares each participant's property value as a string, either case-insensitively
 * equal or by a case-insensitive regex. SetParticipants swaps the list that later searches read.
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
	public class ParticipantMemoryService : IParticipantService
	{
		List<Participant> participants;
		/// <summary>
		/// Participant properties keyed by name, built once in the constructor; a filter naming an
		/// absent property throws KeyNotFoundException at lookup.
		/// </summary>
		Dictionary<string, PropertyInfo> properties;

		public ParticipantMemoryService (IEnumerable<Participant> participants)
		{
			// ToList copies the sequence, so later changes to the caller's enumerable do not reach
			// searches.
			this.participants = participants.ToList ();
			this.properties = typeof (Participant).GetRuntimeProperties ().ToDictionary (p => p.Name);
		}

		public void Dispose ()
		{
		}

		public Task LoginAsync (string username, string password, CancellationToken cancellationToken)
		{
			return Task.Factory.StartNew (() => {
				// do nothing
			});
		}

		public void SetParticipants(List<Participant> participants)
		{
			// Stores the caller's list itself, so the caller's later edits show up in searches.
			this.participants = participants;
		}

		public Task<IList<Participant>> SearchAsync (Filter filter, int sizeLimit, CancellationToken cancellationToken)
		{
			return Task.Factory.StartNew (() => {
				var filteredParticipants = Search(filter);
				// Search returns lazy LINQ queries; ToList runs them inside the task instead of on
				// the caller's thread.
				return (IList<Participant>)filteredParticipants.ToList();
			}, cancellationToken);
		}

		IEnumerable<Participant> Search (Filter filter)
		{
			// Or-filters take the union: each sub-filter's matches are concatenated and Distinct
			// drops a participant matched by several. An empty Filters list yields no
			// participants.
			if (filter is OrFilter) {
				var orFilter = (OrFilter)filter;
				var output = Enumerable.Empty<Participant>();
				foreach (var f in orFilter.Filters) {
					output = output.Concat (Search (f));
				}
				return output.Distinct ();
			} else if (filter is AndFilter) {
				throw new NotImplementedException ();
			} else if (filter is NotFilter) {
				throw new NotImplementedException ();
			} else if (filter is EqualsFilter) {
				var equalsFilter = (EqualsFilter)filter;
				// Both sides are upper-cased, so "smith" matches "Smith"; a null Value throws
				// here.
				var compareTo = equalsFilter.Value.ToUpperInvariant ();
				var prop = properties [equalsFilter.PropertyName];
				return participants.Select (p => new { p, v = prop.GetValue (p, null) })
				                   .Where (a => a.v != null && a.v.ToString ().ToUpperInvariant () == compareTo)
				                   .Select (a => a.p);
			} else if (filter is ContainsFilter) {
				var filt = (ContainsFilter)filter;
				// Regex.Escape turns a space into "\ ", which becomes "|", so "john smith" matches
				// values containing either word anywhere, ignoring case.
				var re = new Regex (Regex.Escape (filt.Value).Replace ("\\ ", "|"), RegexOptions.IgnoreCase);
				var prop = properties [filt.PropertyName];
				return participants.Select (p => new { p, v = prop.GetValue (p, null) })
				                   .Where (a => a.v != null && re.IsMatch (a.v.ToString ()))
				                   .Select (a => a.p);
			} else {
					throw new NotSupportedException ("Unsupported filter type: " + filter.GetType());
			}
		}

		public static ParticipantMemoryService FromList (IEnumerable<Participant> participants)
		{
			return new ParticipantMemoryService (participants);
		}
	}
}
