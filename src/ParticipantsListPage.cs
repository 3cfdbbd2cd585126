/*
 * Builds the participants page in code: a spinner, a search box and a grouped list. Load fetches
 * the participants from the mobile service's Participant API. The first successful load creates
 * the shared in-memory ParticipantService, the search view model and its wiring; later loads,
 * started by the sync button, only swap in the new data. Typing runs a search through the view
 * model, and its SearchCompleted handler points the list at the new groups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin;
using Xamarin.Forms;

namespace communityhealth
{
	/// <summary>
	/// Grouped, searchable list of the participants of one session; for session 0 an admin gets
	/// every participant and anyone else their own. Tapping one opens the participant page.
	/// </summary>
	public class ParticipantsListPage : ContentPage
	{
		ParticipantSearch search;
		ParticipantsViewModel viewModel;
		ListView listView;
		int sessionID;
		MyEntry searchEntry;
		ActivityIndicator indicator;

		public ParticipantsListPage(int sessionID)
		{
			// The page pushed on top of this one shows a back button with no text.
			NavigationPage.SetBackButtonTitle(this, string.Empty);
			this.sessionID = sessionID;
			// Starts running and visible, so the page shows loading until the first Load ends.
			indicator = new ActivityIndicator { IsEnabled = true, Color = Color.White, IsRunning = true, IsVisible = true };
			searchEntry = new MyEntry
			{
				Placeholder = "Search for participant",
				TextColor = Helpers.Color.DarkTeal.ToFormsColor(),
			};
			// Binds to SearchText of whatever BindingContext is set. That is the view model only
			// after the first successful Load.
			searchEntry.SetBinding(Entry.TextProperty, "SearchText");

			var header = new StackLayout
			{
				Padding = new Thickness(15, 0, 20, 0),
				Orientation = StackOrientation.Vertical,
				Spacing = -1,
				Children =
				{
					new StackLayout
					{
						Padding = new Thickness(0, 10, 0, 0),
						Orientation = StackOrientation.Horizontal,
						Spacing = 10,
						Children = { new Image { Source = "search.png", VerticalOptions = LayoutOptions.Center }, searchEntry },
					},
					new BoxView { Color = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 0.2 }
				}
			};

			listView = new ListView
			{
				IsGroupingEnabled = true,
				GroupHeaderTemplate = new DataTemplate(typeof(GroupHeaderTemplate)),
				ItemTemplate = new DataTemplate(typeof(ParticipantListItemTemplate)),
				HasUnevenRows = true,
				BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor()
			};
			// ItemTapped fires on every tap, even on a row that is already selected.
			listView.ItemTapped += OnItemSelected;

			Content = new StackLayout
			{
				BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor(),
				Children = { indicator, header, listView }
			};
			Title = "Participants";

			var syncItem = new ToolbarItem { Icon = "sync.png" };
			// Reruns the whole fetch. Because viewModel already exists, only the data is replaced.
			syncItem.Clicked += async (sender, e) => await Load();
			ToolbarItems.Add(syncItem);
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// viewModel is set only after a fetch succeeds, so after a failed first load the page
			// tries again each time it appears.
			if (viewModel == null)
				await Load();
		}

		async Task Load()
		{
			indicator.IsRunning = true;
			indicator.IsVisible = true;
			try
			{
				var user = App.Database.GetUserProfile();
				// For example, session 0 with a non-admin user whose id is "abc" sends
				// instructorID "abc"; any other session, or an admin, sends "0".
				var parameters = new Dictionary<string, string>
				{
					{ "sessionID", sessionID.ToString() },
					{ "instructorID", (sessionID == 0 && !user.isAdmin) ? user.id : "0" }
				};
				// A GET request with these values as query parameters, whose JSON body is read as
				// a participant list.
				var participants = await App.mobileService.InvokeApiAsync<List<Participant>>("Participant", HttpMethod.Get, parameters);
				if (viewModel == null)
				{
					App.ParticipantService = ParticipantMemoryService.FromList(participants);
					search = new ParticipantSearch(string.Empty);
					viewModel = new ParticipantsViewModel(App.ParticipantService, search);
					viewModel.SearchCompleted += OnSearchCompleted;
					viewModel.Error += (sender, e) => DisplayAlert("Help", e.Exception.Message, "OK");
					// Every change to the text starts a new search, which cancels the one before.
					searchEntry.TextChanged += (sender, e) => viewModel.Search();
					BindingContext = viewModel;
				}
				// Replaces the data inside the same service object whose SearchAsync the view
				// model captured, so later searches see the fresh list.
				App.ParticipantService.SetParticipants(participants);
				// The list shows every fetched participant grouped by last name, not the current
				// search results, until the next search completes.
				viewModel.Groups = ParticipantGroup.CreateGroups(new ObservableCollection<Participant>(participants), true);
				listView.ItemsSource = viewModel.Groups;
			}
			catch (MobileServiceInvalidOperationException ex) when (ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
			{
				// Only a 401 response lands here; other service errors go to the general handler
				// below.
				await DisplayAlert("Error", "Invalid credentials, please log out and back in", "OK");
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", "Check your connection and try again", "OK");
				// Other failures are also sent to Insights at Warning severity, tagged with the
				// action and the view.
				Insights.Report(ex, new Dictionary<string, string> { { "Action", "GetData" }, { "View", "ParticipantsListPage" } }, Insights.Severity.Warning);
			}
			// Reached after success and after either catch, since both catches handle the error.
			indicator.IsRunning = false;
			indicator.IsVisible = false;
		}

		void OnSearchCompleted(object sender, SearchCompletedEventArgs e)
		{
			// A search replaces viewModel.Groups with a new collection, so the list must be
			// pointed at it again.
			listView.ItemsSource = viewModel.Groups;
		}

		void OnItemSelected(object sender, ItemTappedEventArgs e)
		{
			// The tapped row's item is cast to Participant and opens its page.
			Navigation.PushAsync(new ParticipantPage((Participant)e.Item));
		}
	}
}
