/*
 * Connects a search box to a service search. Search builds a filter from the Search object and
 * passes it to the service's SearchAsync. On the UI context it then either stores the results,
 * regroups them into Groups and raises SearchCompleted, or raises Error if the search faulted.
 * Subclasses choose how results are grouped and what the completed event carries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace communityhealth
{
	/// <summary>
	/// A grouped list searched through its service, as ProgramsViewModel and SessionsViewModel do
	/// for programs and sessions.
	/// </summary>
	public abstract class SearchViewModel<T, TGroup, TProperty> : BaseViewModel where TProperty : struct, Enum
	{
		/// <summary>
		/// The service's SearchAsync, which takes a filter, a size limit and a cancellation token.
		/// </summary>
		readonly Func<Filter, int, CancellationToken, Task<IList<T>>> searchAsync;
		readonly Search<T, TProperty> search;
		/// <summary>
		/// Source of the newest search's token; it is replaced on every Search.
		/// </summary>
		CancellationTokenSource lastCancelSource;

		public event EventHandler<ErrorEventArgs> Error;
		public event EventHandler<SearchCompletedEventArgs> SearchCompleted;

		protected SearchViewModel(Func<Filter, int, CancellationToken, Task<IList<T>>> searchAsync, Search<T, TProperty> search)
		{
			this.searchAsync = searchAsync;
			this.search = search ?? throw new ArgumentNullException("search");
			// Groups are built at once from the empty Results, so bindings find a collection
			// before any search.
			SetGroups();
		}

		public ObservableCollection<TGroup> Groups { get; set; }

		public TProperty SearchProperty
		{
			get { return search.Property; }
			set { search.Property = value; }
		}

		public string SearchText
		{
			get { return search.Text; }
			// Null becomes empty, because the text later goes through Regex.Escape, which rejects
			// null.
			set { search.Text = value ?? string.Empty; }
		}

		protected abstract ObservableCollection<TGroup> CreateGroups(IEnumerable<T> items);
		protected abstract SearchCompletedEventArgs Completed(string searchText, TProperty searchProperty);

		/// <summary>
		/// Each search cancels the one before, so only the latest one updates the groups.
		/// </summary>
		public void Search()
		{
			// Cancelling the older token cancels that search's continuation if it has not started
			// yet. A continuation already running still finishes.
			lastCancelSource?.Cancel();
			lastCancelSource = new CancellationTokenSource();
			var token = lastCancelSource.Token;
			// Text and property are captured now, so SearchCompleted reports what this search used
			// even if the user keeps typing.
			var searchText = SearchText;
			var searchProperty = SearchProperty;
			// FromCurrentSynchronizationContext throws InvalidOperationException where there is no
			// current context, so Search must be called on the UI thread. The continuation then
			// runs there, where changing Groups can update bound views.
			searchAsync(search.Filter, 200, token).ContinueWith(t =>
			{
				if (t.IsFaulted)
				{
					// t.Exception is the AggregateException that wraps the search's error.
					Error?.Invoke(this, new ErrorEventArgs(t.Exception));
					return;
				}
				// Results becomes a copy of the returned list.
				search.Results = new Collection<T>(t.Result);
				SetGroups();
				SearchCompleted?.Invoke(this, Completed(searchText, searchProperty));
			}, token, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Rebuilds Groups as a new collection and announces the change. Code that holds the old
		/// collection must fetch the new one.
		/// </summary>
		void SetGroups()
		{
			Groups = CreateGroups(search.Results);
			OnPropertyChanged("Groups");
		}
	}

	public class InstructorsViewModel : SearchViewModel<Instructor, InstructorGroup, InstructorSearchProperty>
	{
		/// <summary>
		/// Checks service first, so a null service gives ArgumentNullException instead of failing
		/// when its SearchAsync is taken.
		/// </summary>
		public InstructorsViewModel(IInstructorService service, InstructorSearch search)
			: base((service ?? throw new ArgumentNullException("service")).SearchAsync, search) { }

		/// <summary>
		/// Instructors are sectioned by first name.
		/// </summary>
		protected override ObservableCollection<InstructorGroup> CreateGroups(IEnumerable<Instructor> items) => InstructorGroup.CreateGroups(items, false);
		/// <summary>
		/// Fills only the event field for this list's property type.
		/// </summary>
		protected override SearchCompletedEventArgs Completed(string searchText, InstructorSearchProperty searchProperty) =>
			new SearchCompletedEventArgs { SearchText = searchText, InstructorSearchProperty = searchProperty };
	}

	public class ParticipantsViewModel : SearchViewModel<Participant, ParticipantGroup, ParticipantSearchProperty>
	{
		public ParticipantsViewModel(IParticipantService service, ParticipantSearch search)
			: base((service ?? throw new ArgumentNullException("service")).SearchAsync, search) { }

		/// <summary>
		/// Participants are sectioned by last name.
		/// </summary>
		protected override ObservableCollection<ParticipantGroup> CreateGroups(IEnumerable<Participant> items) => ParticipantGroup.CreateGroups(items, true);
		protected override SearchCompletedEventArgs Completed(string searchText, ParticipantSearchProperty searchProperty) =>
			new SearchCompletedEventArgs { SearchText = searchText, ParticipantSearchProperty = searchProperty };
	}
}
