/*
 * Shows a searchable, grouped list of instructors fetched from the mobile service's "Instructor"
 * API, and opens a sessions page for the instructor the user taps. The first OnAppearing with no
 * view model does the fetch and stores the result in App.InstructorService. It then builds the
 * view model over that service and a search, and only after that attaches the search, error and
 * text-change handlers. The sync toolbar button clears the service cache and refetches into the
 * same view model, or falls back to OnAppearing if no view model exists yet. Both loads handle
 * errors the same way: hide the spinner, show an alert and report to Insights.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Microsoft.WindowsAzure.MobileServices;

using Xamarin.Forms;
using Xamarin;

namespace communityhealth
{
	public class InstructorsListPage : ContentPage
	{
		InstructorSearch search;
		/// <summary>
		/// Null until the first load succeeds; OnAppearing and the sync button both test it to
		/// decide whether the full first load still has to run.
		/// </summary>
		InstructorsViewModel viewModel;
		ListView listView;
		MyEntry searchEntry;
		ActivityIndicator indicator;

		public InstructorsListPage()
		{
		    NavigationPage.SetBackButtonTitle(this, string.Empty);

		    // Starts running and visible so it spins during the first load; each load path hides
		    // it again on success and on failure.
		    indicator = new ActivityIndicator
            {
                IsEnabled = true,
                Color = Color.White,
                IsRunning = true,
                IsVisible = true
            };

			Image img1 = new Image {
		        Source = ImageSource.FromFile("search.png"),
		        VerticalOptions = LayoutOptions.Center
		    };		    
		
		    searchEntry = new MyEntry
            {
                Placeholder = "Search for instructor",
                TextColor = communityhealth.Helpers.Color.DarkTeal.ToFormsColor()
            };
            // Resolves against the page's BindingContext, which becomes the view model once the
            // first load finishes.
            searchEntry.SetBinding(MyEntry.TextProperty, "SearchText");
            

            StackLayout searchLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 10, 0, 0),
                Spacing = 10,
                Children = { img1, searchEntry },
            };
            
            BoxView line = new BoxView
            {
            	Color = Color.White,
            	HorizontalOptions = LayoutOptions.FillAndExpand,
            	HeightRequest = 0.2
            };
		    
		    StackLayout headerStack = new StackLayout
		    {
			   Orientation = StackOrientation.Vertical,
			   Padding = new Thickness(15, 0, 20, 0),
			   Spacing = -1,
			   Children = 
			   {
				   searchLayout,
				   line
			   }
		    };

            listView = new ListView();
            // With grouping on, ItemsSource must be a collection of groups: GroupHeaderTemplate
            // draws each group header and InstructorListItemTemplate draws each instructor row.
            listView.IsGroupingEnabled = true;
            listView.GroupHeaderTemplate = new DataTemplate(typeof (GroupHeaderTemplate));
            listView.ItemTemplate = new DataTemplate(typeof (InstructorListItemTemplate));
            listView.HasUnevenRows = true;
            listView.BackgroundColor = communityhealth.Helpers.Color.DarkTeal.ToFormsColor();
            listView.ItemTapped += OnItemSelected;

            Content = new StackLayout { 
		    	BackgroundColor = communityhealth.Helpers.Color.DarkTeal.ToFormsColor(),
		        Children = {
					indicator,
		            headerStack,
					listView
		        }
		    };
			
		    Title = "Instructors";
		    var tbi = new ToolbarItem{
        		Icon = "sync.png",
        	};
        	// If the first load failed, viewModel is still null and sync runs that load again.
        	tbi.Clicked += async (object sender, EventArgs e) =>
        	{
				if (viewModel == null)
				{
					OnAppearing();
					return;
				}
				// clear the local data
				App.InstructorService.ClearCache();
        		// The view model's groups are dropped before refetching, but the list view keeps
        		// its current ItemsSource until the new groups are assigned below.
        		viewModel.Groups = null;

				indicator.IsRunning = true;
            	indicator.IsVisible = true;

				try
				{
                    // Fetches from the remote API rather than the service that was just cleared,
                    // then writes the result back into the service before grouping it.
                    List<Instructor> instructors = await App.mobileService.InvokeApiAsync<List<Instructor>>("Instructor", HttpMethod.Get, null);
                     
                   
                	App.InstructorService.SetInstructors(instructors);

                    viewModel.Groups = InstructorGroup.CreateGroups(new ObservableCollection<Instructor>(instructors), false);
                    listView.ItemsSource = viewModel.Groups;

					indicator.IsRunning = false;
		            indicator.IsVisible = false;
				}
				catch (MobileServiceInvalidOperationException ex)
                {
                   Console.WriteLine(ex);
					// A 401 response gets its own message asking the user to sign in again, and
					// any other service status gets the generic connection message. Both branches
					// are then reported with the same Action and View tags.
					if (ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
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
					}

					var properties = new Dictionary<string, string>
                    {
                        { "Action", "GetData" },
                        { "View", "InstructorsListPage" }
                    };
                    Insights.Report(ex, properties);
                }
				catch (Exception ex)
				{
					indicator.IsRunning = false;
				    indicator.IsVisible = false;
				    await DisplayAlert("Error", "Check your connection and try again", "OK");

					var properties = new Dictionary<string, string>
                    {
                        { "Action", "GetData" },
                        { "View", "InstructorsListPage" }
                    };
                    Insights.Report(ex, properties);
				}
        	};
            ToolbarItems.Add(tbi);
		}
		
		/// <summary>
		/// Loads only while viewModel is null, so later visits reuse the loaded data and the
		/// handlers are attached just once. Because this is async void and nothing awaits it, every
		/// failure has to be caught inside.
		/// </summary>
		protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (viewModel == null)
            {
				try
				{
                    var instructors = await App.mobileService.InvokeApiAsync<ObservableCollection<Instructor>>("Instructor", HttpMethod.Get, null);
                   
                   
                	// The service has to be replaced before the view model is built, because the
                	// view model is constructed over App.InstructorService.
                	App.InstructorService = InstructorMemoryService.FromList(instructors);
				
					search = new InstructorSearch(string.Empty);
		            viewModel = new InstructorsViewModel (App.InstructorService, search);
		            listView.ItemsSource = viewModel.Groups;
		
		            viewModel.SearchCompleted += OnSearchCompleted;
		            viewModel.Error += OnViewModelError;
		
		            // Attached only after the view model exists, so OnValueChanged never calls
		            // Search on a null view model.
		            searchEntry.TextChanged += OnValueChanged;
		
		            this.BindingContext = viewModel;

                    // Copies the fetched collection into a plain List for SetInstructors, then
                    // wraps that list in a new ObservableCollection to build the groups shown.
                    var newList = new List<Instructor>();
                    foreach (var instructor in instructors)
                    {
                        newList.Add(instructor);
                    }

                	App.InstructorService.SetInstructors(newList);
                    viewModel.Groups = InstructorGroup.CreateGroups(new ObservableCollection<Instructor>(newList), false);
            		listView.ItemsSource = viewModel.Groups;
					
					indicator.IsRunning = false;
		            indicator.IsVisible = false;
				}
				catch (MobileServiceInvalidOperationException ex)
                {
                   Console.WriteLine(ex);
					if (ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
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
					}

					var properties = new Dictionary<string, string>
                    {
                        { "Action", "GetData" },
                        { "View", "InstructorsListPage" }
                    };
                    Insights.Report(ex, properties);
                }
				catch (Exception e)
				{
					indicator.IsRunning = false;
				    indicator.IsVisible = false;
				    await DisplayAlert("Error", "Check your connection and try again", "OK");

					var properties = new Dictionary<string, string>
                    {
                        { "Action", "GetData" },
                        { "View", "InstructorsListPage" }
                    };
                    Insights.Report(e, properties);
				}
				
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// With null Groups the list gets a one-element array holding a null string instead of a
        /// null source; otherwise it shows the current groups.
        /// </summary>
        void OnSearchCompleted(object sender, SearchCompletedEventArgs e)
        {
            // this is a group list, so it will just always use the ItemsSource after an empty search
            if (viewModel.Groups == null)
            	listView.ItemsSource = new string[1];
			else
				listView.ItemsSource = viewModel.Groups;
        }

        /// <summary>
        /// Runs on every keystroke; the query text itself reaches the view model through the
        /// SearchText binding.
        /// </summary>
        void OnValueChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.Search();
        }

        /// <summary>
        /// Handles taps rather than selection, so tapping the same row twice navigates twice.
        /// SessionsListPage receives 0 as its first argument and the tapped instructor's Id as its
        /// second.
        /// </summary>
        void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as communityhealth.Instructor;

            // Don't pass in an id
            Navigation.PushAsync(new SessionsListPage(0, item.Id));
        }

        void OnViewModelError(object sender, ErrorEventArgs e)
        {
            // Shows the view model's error message in an alert; the alert is not awaited.
            DisplayAlert("Help", e.Exception.Message, "OK");
        }

	}
}
