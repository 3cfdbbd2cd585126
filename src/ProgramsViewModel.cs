/*
 * Drives a program search screen. Search starts an asynchronous service query, and
 * OnSearchCompleted runs back on the caller's synchronization context. It stores the results in
 * the shared ProgramSearch, rebuilds the grouped view and the flat Programs list, then raises
 * SearchCompleted. A fault raises Error instead and leaves the previous results in place. Only the
 * latest search can report, because each new call cancels the token that the previous continuation
 * was registered with.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace communityhealth
{
	public class ProgramsViewModel : BaseViewModel
	{
		private IProgramService service;
		private ProgramSearch search;
		private CancellationTokenSource lastCancelSource;

		public event EventHandler<ErrorEventArgs> Error;
		public event EventHandler<SearchCompletedEventArgs> SearchCompleted;
		
		public ProgramsViewModel(IProgramService service, ProgramSearch search)
		{
			if(service == null)
			{
				throw new ArgumentNullException("service");
			}
			this.service = service;
			
			if(search == null)
			{
				throw new ArgumentNullException("search");
			}

			this.search = search;
			// Groups reflects any results already held by search before the first query, while
			// Programs stays null until a search completes.
			SetGroupedPrograms();
		}

		public ObservableCollection<ProgramGroup> Groups 
		{ 
			get; 
			set;
		}
		public ObservableCollection<Program> Programs { get; private set; }

		public ProgramSearchProperty SearchProperty
		{
			get { return search.Property; }
			set { search.Property = value; }
		}
		public string SearchText
		{
			get { return search.Text; }
			set { search.Text = value ?? string.Empty; }
		}

		public void Search()
		{
			if(lastCancelSource != null)
			{
				lastCancelSource.Cancel();
			}
			lastCancelSource = new CancellationTokenSource();
			var token = lastCancelSource.Token;
			// Capturing these now lets SearchCompleted report what produced the results, even if
			// the user edits the text or property while the query runs.
			var searchText = SearchText;
			var searchProperty = SearchProperty;

			service
				.SearchAsync(search.Filter, 200, token)
				.ContinueWith(
					t => OnSearchCompleted(searchText, searchProperty, t),
					token, 
					TaskContinuationOptions.None, 
					TaskScheduler.FromCurrentSynchronizationContext()
				);
		}
		private async Task OnSearchCompleted(string searchText, ProgramSearchProperty searchProperty, Task<IList<Program>> searchTask)
		{
			if(searchTask.IsFaulted)
			{
				if(Error != null)
				{
					Error(this, new ErrorEventArgs(searchTask.Exception));
				}
				return;
			}

			// Results must be stored first, because SetGroupedPrograms reads them back from
			// search.
			search.Results = new Collection<Program>(searchTask.Result);
			SetGroupedPrograms();

			Programs = new ObservableCollection<Program>(search.Results);
			OnPropertyChanged ("Programs");
			
			if(SearchCompleted != null)
			{
				SearchCompleted(this, new SearchCompletedEventArgs { 
					SearchText = searchText,
					ProgramSearchProperty = searchProperty 
				});
			}
		}

		private void SetGroupedPrograms()
		{
			this.Groups = ProgramGroup.CreateGroups(search.Results);
			OnPropertyChanged ("Groups");
		}
	}
}
