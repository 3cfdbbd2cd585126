/*
 * Runs session searches for the view. Search cancels any earlier pending continuation, then
 * queries the session service with the current filter. Its continuation runs on the caller's
 * synchronization context, so calling Search where no such context exists throws. On success the
 * results are written back into the shared SessionSearch before Groups is rebuilt from them,
 * Sessions is replaced with a fresh collection, and SearchCompleted reports the text and property
 * captured when the search began. On failure only Error is raised.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace communityhealth
{
	public class SessionsViewModel : BaseViewModel
	{
		private ISessionService service;
		private SessionSearch search;
		private CancellationTokenSource lastCancelSource;

		public event EventHandler<ErrorEventArgs> Error;
		public event EventHandler<SearchCompletedEventArgs> SearchCompleted;
		
		public SessionsViewModel(ISessionService service, SessionSearch search)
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
			SetGroupedSessions();
		}

		/// <summary>
		/// Assigning Groups directly raises no change notification; SetGroupedSessions does.
		/// </summary>
		public ObservableCollection<SessionGroup> Groups 
		{ 
			get; 
			set;
		}
		public ObservableCollection<Session> Sessions { get; private set; }

		public SessionSearchProperty SearchProperty
		{
			get { return search.Property; }
			set { search.Property = value; }
		}
		public string SearchText
		{
			get { return search.Text; }
			// A null value is stored as an empty string.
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
		private async Task OnSearchCompleted(string searchText, SessionSearchProperty searchProperty, Task<IList<Session>> searchTask)
		{
			if(searchTask.IsFaulted)
			{
				if(Error != null)
				{
					// Task.Exception is an AggregateException wrapping the service's failures.
					Error(this, new ErrorEventArgs(searchTask.Exception));
				}
				return;
			}

			search.Results = new Collection<Session>(searchTask.Result);
			SetGroupedSessions();

			Sessions = new ObservableCollection<Session>(search.Results);
			OnPropertyChanged ("Sessions");
			
			if(SearchCompleted != null)
			{
				SearchCompleted(this, new SearchCompletedEventArgs { 
					SearchText = searchText,
					SessionSearchProperty = searchProperty 
				});
			}
		}

		private void SetGroupedSessions()
		{
			this.Groups = SessionGroup.CreateGroups(search.Results);
			OnPropertyChanged ("Groups");
		}
	}
}
