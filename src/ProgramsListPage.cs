/*
 * Shows programs grouped by first letter, fetched from the mobile service "Program" API with an Id
 * of "0" for admins or the user's id otherwise. The first OnAppearing loads the data, installs an
 * in-memory program service on App, builds the view model and wires search and error events. The
 * sync toolbar button refetches and rebuilds the groups, falling back to OnAppearing if no load
 * has succeeded yet. Tapping a program opens its sessions page.
 */
using System;
using Xamarin.Forms;
using Microsoft.WindowsAzure.MobileServices;
using System.Collections.ObjectModel;
using Xamarin;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace communityhealth
{
	public class ProgramsListPage : ContentPage
	{
		ProgramSearch search;
		ProgramsViewModel viewModel;
		ListView listView;
		MyEntry searchEntry;
		ActivityIndicator indicator;

		public ProgramsListPage()
		{
			NavigationPage.SetBackButtonTitle (this, string.Empty);
			indicator = new ActivityIndicator {
				IsEnabled = true,
				Color = Color.White,
				IsRunning = true,
				IsVisible = true,
			};
			var icon = new Image { Source = "search.png", VerticalOptions = LayoutOptions.Center };
			searchEntry = new MyEntry { 
				Placeholder = "Search for program",
				TextColor = Helpers.Color.DarkTeal.ToFormsColor(),
			};
			// Binds to SearchText on the BindingContext, which becomes the view model only once
			// OnAppearing has loaded data.
			searchEntry.SetBinding(Entry.TextProperty, "SearchText");			
			var entryLayout = new StackLayout {
				Padding = new Thickness (0, 10, 0, 0),
				Orientation = StackOrientation.Horizontal,
				Spacing = 10,
				Children = { icon, searchEntry },
			};
			var entryUnderline = new BoxView {
				Color = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = .2,
			};
			var header = new StackLayout {
				Padding = new Thickness (15, 0, 20, 0),
				Orientation = StackOrientation.Vertical,
				Spacing = -1,
				Children = { entryLayout, entryUnderline },
			};

			listView = new ListView {
				IsGroupingEnabled = true,
				GroupHeaderTemplate = new DataTemplate (typeof (GroupHeaderTemplate)),
				ItemTemplate = new DataTemplate (typeof(ProgramListItemTemplate)),
				HasUnevenRows = true,
				BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor(),
			};
			listView.ItemTapped += OnItemSelected;

			Content = new StackLayout { 
				BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor(),
				Children = {
					indicator,
					header,
					listView,
				}
			};

			Title = "Programs";

			var syncItem = new ToolbarItem { Icon = new FileImageSource { File = "sync.png" } };
			syncItem.Clicked += async (sender, e) =>
			{
				indicator.IsRunning = true;
				indicator.IsVisible = true;
				// A null view model means the first load has not succeeded, so the full
				// OnAppearing path runs instead, including event wiring.
				if (viewModel == null)
				{
					OnAppearing();
					return;
				}
				try
				{
					var user_profile = App.Database.GetUserProfile();
					Dictionary<string, string> parameters;
					// Admins send Id "0"; other users send their own profile id.
					if(user_profile.isAdmin){
						parameters = new Dictionary<string, string> {
							{ "Id", "0" },
						};
					} else {
						parameters = new Dictionary<string, string> {
							{ "Id", user_profile.id },
						};
					}
					var programs = await App.mobileService.InvokeApiAsync<List<Program>>("Program", HttpMethod.Get, parameters);
					App.ProgramService.SetPrograms(programs);
					// The groups collection is replaced, not updated, so ItemsSource must be
					// reassigned to show it.
					viewModel.Groups = ProgramGroup.CreateGroups(new ObservableCollection<Program>(programs));
					listView.ItemsSource = viewModel.Groups;
					indicator.IsRunning = false;
					indicator.IsVisible = false;
				}
				catch (MobileServiceInvalidOperationException error)
				{
					Console.WriteLine(error);
					// A 401 asks the user to sign in again and is not reported to Insights; other
					// service errors are reported as warnings.
					if (error.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						indicator.IsRunning = false;
						indicator.IsVisible = false;
						await DisplayAlert("Error", "Invalid credentials, please log out and back in", "OK");
					}
					else
					{
						indicator.IsRunning = false;
						indicator.IsVisible = false;
						await DisplayAlert("Error", "Check your connection and try again", "OK");
						Xamarin.Insights.Report(error, new Dictionary<string, string>{{"Action", "GetData"}, {"View", "ProgramsListPage"}}, Xamarin.Insights.Severity.Warning);
					}
				}
				catch (Exception error) {
					indicator.IsRunning = false;
					indicator.IsVisible = false;
					await DisplayAlert("Error", "Check your connection and try again", "OK");
					Xamarin.Insights.Report(error, new Dictionary<string, string>{{"Action", "GetData"}, {"View", "ProgramsListPage"}}, Xamarin.Insights.Severity.Warning);
				}
			};
			ToolbarItems.Add (syncItem);
		}

		protected async override void OnAppearing ()
		{
			base.OnAppearing ();

			// Once loaded, returning to the page does not refetch; refresh goes through the sync
			// button. After a failed load the view model stays null, so the next appearance tries
			// again.
			if (viewModel != null)
				return;

			try
			{
				var user_profile = App.Database.GetUserProfile();
				Dictionary<string, string> parameters;
				if(user_profile.isAdmin){
					parameters = new Dictionary<string, string> {
						{ "Id", "0" },
					};
				} else {
					parameters = new Dictionary<string, string> {
						{ "Id", user_profile.id },
					};
				}
				var programs = await App.mobileService.InvokeApiAsync<ObservableCollection<Program>>("Program", HttpMethod.Get, parameters);
				// Replaces the app-wide program service with one built from this fetch; the view
				// model below searches through it.
				App.ProgramService =  ProgramMemoryService.FromList(programs);

				search = new ProgramSearch (string.Empty);

				viewModel = new ProgramsViewModel (App.ProgramService, search);
				listView.ItemsSource = viewModel.Groups;
				viewModel.SearchCompleted += OnSearchCompleted;
				viewModel.Error += (sender, e) =>
				{
					DisplayAlert ("Help", e.Exception.Message, "OK");
				};

				// Each text change runs a view-model search; the null guard above keeps this
				// handler from being added more than once.
				searchEntry.TextChanged += OnValueChanged;
				BindingContext = viewModel;

				// Copies the fetched collection into a List to hand to SetPrograms and to group.
				List<Program> mem = new List<Program>();
				foreach(var program in programs)
				{
					mem.Add(program);
				}
				App.ProgramService.SetPrograms(mem);

				viewModel.Groups = ProgramGroup.CreateGroups(new ObservableCollection<Program>(mem));
				listView.ItemsSource = viewModel.Groups;
				indicator.IsRunning = false;
				indicator.IsVisible = false;
			}
			catch (MobileServiceInvalidOperationException error)
			{
				Console.WriteLine(error);
				if (error.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					indicator.IsRunning = false;
					indicator.IsVisible = false;
					await DisplayAlert("Error", "Invalid credentials, please log out and back in", "OK");
				}
				else
				{
					indicator.IsRunning = false;
					indicator.IsVisible = false;
					await DisplayAlert("Error", "Check your connection and try again", "OK");
					Xamarin.Insights.Report(error, new Dictionary<string, string>{{"Action", "GetData"}, {"View", "ProgramsListPage"}}, Xamarin.Insights.Severity.Warning);
				}
			}
			catch (Exception error) {
				indicator.IsRunning = false;
				indicator.IsVisible = false;
				await DisplayAlert("Error", "Check your connection and try again", "OK");
				Xamarin.Insights.Report(error, new Dictionary<string, string>{{"Action", "GetData"}, {"View", "ProgramsListPage"}}, Xamarin.Insights.Severity.Warning);
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing ();
		}

		void OnSearchCompleted (object sender, SearchCompletedEventArgs e)
		{
			if (viewModel.Groups == null) {
				// With no groups, a one-element array is used as the source instead of the
				// previous groups.
				listView.ItemsSource = new string[1];
			} else {
				listView.ItemsSource = viewModel.Groups;
			}
		}

		void OnValueChanged (System.Object sender, TextChangedEventArgs e)
		{
			viewModel.Search ();
		}

		void OnItemSelected (object sender, ItemTappedEventArgs e)
		{
			// The tapped item is cast to Program, and its id selects the sessions to list.
			var program = e.Item as Program;
			Navigation.PushAsync(new SessionsListPage(program.id, "0"));
		}
	}
}
