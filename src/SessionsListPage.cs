/*
 * Loads sessions from the mobile service's "Session" API the first time the page appears, keeps
 * them in a session service and a view model, and shows them grouped in a ListView; a toolbar
 * button fetches them again and swaps the data in place. A null viewModel is the shared "not
 * loaded yet" state that both the first load and the refresh check. Text typed in the search entry
 * starts a search on the view model, whose SearchCompleted event rebinds the list. Tapping a
 * session opens a participants page for it. Participant exposes display labels built from its raw
 * values, and ParticipantGroup buckets participants by the first letter of a name for grouped
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin;
using Microsoft.WindowsAzure.MobileServices;

namespace communityhealth
{
	/// <summary>
	/// Pages that get programID 0 and instructorID "0" choose their request filter from the
	/// signed-in user's role; other values are sent to the service as given.
	/// </summary>
	public class SessionsListPage : ContentPage
	{

        /// <summary>
        /// Created during the first load with an empty string and handed to the view model.
        /// </summary>
        SessionSearch search;
		/// <summary>
		/// Null until the first load's request succeeds; while it is null, each appearance retries
		/// the load and the refresh button defers to OnAppearing.
		/// </summary>
		SessionsViewModel viewModel;
        ListView listView;
        int programID;
        string instructorID;
        MyEntry searchEntry;
        ActivityIndicator indicator;
        /// <summary>
        /// Only builds the layout here; no data is requested until OnAppearing. The indicator
        /// starts running and visible and is hidden only when a load finishes or fails.
        /// </summary>
        public SessionsListPage(int programID, string instructorID)
        {

            // Sets the back button title for pages pushed on top of this one, so it shows no text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            this.programID = programID;
            this.instructorID = instructorID;
            indicator = new ActivityIndicator() {IsEnabled = true, Color = Xamarin.Forms.Color.White, IsRunning = true, IsVisible = true };
            var searchImage = new Image
            {
                Source = "search.png",
                VerticalOptions = LayoutOptions.Center

            };
            searchEntry = new MyEntry()
            {
                Placeholder = "Search for session",
                TextColor = communityhealth.Helpers.Color.DarkTeal.ToFormsColor(),
            };

            // Has no source until BindingContext is set to the view model during the first load.
            searchEntry.SetBinding(Entry.TextProperty, "SearchText");

            var searchStack = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children =
                { 
                    searchImage,
                    searchEntry,
                }

            };

            // Combined with the parent stack's Spacing of -1, this very thin box draws a line
            // tight under the search row.
            var lineView = new BoxView
            {
                Color = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 0.2
            };

            var parentStack = new StackLayout
            {

                Padding = new Thickness(15, 0, 20, 0),
                Orientation = StackOrientation.Vertical,
                Spacing = -1,
                Children =
                {
                    searchStack,
                    lineView
                }
            };

            // With grouping on, ItemsSource must be a collection of groups, each enumerable as
            // rows; it is assigned only after data arrives.
            listView = new ListView
            {
                IsGroupingEnabled = true,
                GroupHeaderTemplate = new DataTemplate(typeof(GroupHeaderLightTemplate)),
                ItemTemplate = new DataTemplate(typeof(SessionListItemTemplate)),
                HasUnevenRows = true,
                BackgroundColor = communityhealth.Helpers.Color.DarkTeal.ToFormsColor()


            };
            
            // ItemTapped fires on every tap, including a tap on a row that is already selected.
            listView.ItemTapped += OnItemSelected;

            Content = new StackLayout
            {
                BackgroundColor = communityhealth.Helpers.Color.DarkTeal.ToFormsColor(),
                Children =
                {
                    indicator,
                    parentStack,
                    listView,
                }

            };
            Title = "Sessions";
            var refreshToolbar = new ToolbarItem
            {
                Icon = "sync.png"
            };


            // Refresh handler; it shows the indicator first so the user sees activity during the
            // request.
            refreshToolbar.Clicked += async (object sender, EventArgs e) => 
            {
                indicator.IsRunning = true;
                indicator.IsVisible = true;
                // Before the first successful load there is no view model to update, so the full
                // first-time load runs instead; OnAppearing is async void, so this returns without
                // waiting for it.
                if (viewModel == null)
                {
                    OnAppearing();
                    return;
                }
                try
                {
                    var user = App.Database.GetUserProfile();
                    var dict = new Dictionary<string, string>();
                    // Filter choice: for 0 and "0", an admin sends programID 0 and instructorID
                    // "0", while any other user sends their own id as instructorID; otherwise the
                    // page's own values are sent. memberID is "0" in all three cases.
                    if ((programID == 0) && (instructorID == "0"))
                    {
                        if (user.isAdmin)
                        {
                            dict = new Dictionary<string, string>()
                            {
                                { "programID", programID.ToString() },
                                { "instructorID", instructorID },
                                { "memberID", "0" }
                            };
                        }
                        else
                        {
                            dict = new Dictionary<string, string>()
                            {
                                { "programID", "0" },
                                { "instructorID", user.id },
                                { "memberID", "0" }
                            };
                        }


                    }
                    else
                    {
                        dict = new Dictionary<string, string>()
                        {
                            { "programID", programID.ToString() },
                            { "instructorID", instructorID },
                            { "memberID", "0" }
                        };
                    }
                    // GET request with the dictionary entries as parameters; the handler resumes
                    // here once the list arrives or an exception is thrown.
                    var results = await App.mobileService.InvokeApiAsync<List<Session>>("Session", HttpMethod.Get, dict);
                    // A refresh reuses the existing service and view model and only swaps their
                    // data.
                    App.SessionService.SetSessions(results);
                    // Groups are rebuilt from the fresh list and ItemsSource is reassigned so the
                    // list shows the new groups.
                    viewModel.Groups = SessionGroup.CreateGroups(new System.Collections.ObjectModel.ObservableCollection<Session>(results));
                    listView.ItemsSource = viewModel.Groups;
                    indicator.IsRunning = false;
                    indicator.IsVisible = false;

                } catch(MobileServiceInvalidOperationException ex)
                {
                    
                    Console.WriteLine(ex);
                    // An Unauthorized response only tells the user to sign in again; other service
                    // errors are also reported to Insights as a warning.
                    if(ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        indicator.IsRunning = false;
                        indicator.IsVisible = false;
                        await DisplayAlert("Error", "Invalid credentials, please log out and back in", "OK");
                    } else
                    {
                        indicator.IsRunning = false;
                        indicator.IsVisible = false;
                        await DisplayAlert("Error", "Check your connection and try again", "OK");
                        Insights.Report(ex, new Dictionary<string, string>
                            {
                                {"Action", "GetData"},
                                {"View", "SessionsListPage"}
                            }, Insights.Severity.Warning);
                    }

                } catch(Exception ex)
                {

                    indicator.IsRunning = false;
                    indicator.IsVisible = false;
                    // Any other failure gets the same generic message and report; every path,
                    // success or failure, hides the indicator.
                    await DisplayAlert("Error", "Check your connection and try again", "OK");
                    Insights.Report(ex, new Dictionary<string, string>
                            {
                                {"Action", "GetData"},
                                {"View", "SessionsListPage"}
                            }, Insights.Severity.Warning);
                }





            };

            ToolbarItems.Add(refreshToolbar);
        }

        /// <summary>
        /// The load runs only while viewModel is null, so coming back from a pushed page keeps the
        /// current list and search state instead of requesting again.
        /// </summary>
        protected async override void OnAppearing()
        {

            base.OnAppearing();

            if (viewModel == null)
            {
                try
                {
                    var user = App.Database.GetUserProfile();
                    var dict = new Dictionary<string, string>();
                    if ((programID == 0) && (instructorID == "0"))
                    {
                        if (user.isAdmin)
                        {
                            dict = new Dictionary<string, string>()
                            {
                                { "programID", programID.ToString() },
                                { "instructorID", instructorID },
                                { "memberID", "0" }
                            };
                        } else
                        {
                            dict = new Dictionary<string, string>()
                            {
                                { "programID", "0" },
                                { "instructorID", user.id },
                                { "memberID", "0" }
                            };
                        }
                        
                        
                    } else
                    {
                        dict = new Dictionary<string, string>()
                            {
                                { "programID", programID.ToString() },
                                { "instructorID", instructorID },
                                { "memberID", "0" }
                            };
                    }
                    var results = await App.mobileService.InvokeApiAsync<List<Session>>("Session", HttpMethod.Get, dict);
                    // The first load creates a new service from the results; later refreshes call
                    // SetSessions on this same instance.
                    App.SessionService = SessionMemoryService.FromList(results);


                    search = new SessionSearch(string.Empty);

                    // The view model is built on the service and the search object, and its Groups
                    // are shown at once; they are replaced a few lines below.
                    viewModel = new SessionsViewModel(App.SessionService, search);
                    listView.ItemsSource = viewModel.Groups;

                    // These handlers are attached only after viewModel is assigned, and the block
                    // never runs again after that, so each one is attached at most once.
                    viewModel.SearchCompleted += OnSearchCompleted;
                    viewModel.Error += OnError;

                    searchEntry.TextChanged += OnValueChanged;

                    // Activates the entry's SearchText binding against the view model.
                    BindingContext = viewModel;
                    // Copies the results into a new list, which is then passed to SetSessions and
                    // used to rebuild the groups that replace the ones bound above.
                    var sessions = new List<Session>();
                    foreach (var session in results)
                    {
                        sessions.Add(session);
                    }
                    App.SessionService.SetSessions(sessions);
                    viewModel.Groups = SessionGroup.CreateGroups(new System.Collections.ObjectModel.ObservableCollection<Session>(sessions));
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
                        Insights.Report(ex, new Dictionary<string, string>
                        {
                            {"Action", "GetData"},
                            {"View", "SessionsListPage"}
                        }, Insights.Severity.Warning);
                    }

                }
                catch (Exception ex)
                {
                    indicator.IsRunning = false;
                    indicator.IsVisible = false;
                    await DisplayAlert("Error", "Check your connection and try again", "OK");
                    Insights.Report(ex, new Dictionary<string, string>
                        {
                            {"Action", "GetData"},
                            {"View", "SessionsListPage"}
                        }, Insights.Severity.Warning);
                }
            }
        }

        /// <summary>
        /// Only defers to the base class; the view model and its event handlers stay attached while
        /// the page is hidden.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        void OnSearchCompleted(object sender, SearchCompletedEventArgs e)
        {
            // With no groups, the list is bound to a one-element array whose single entry is null,
            // which replaces the earlier results.
            if (viewModel.Groups == null)
            {
                listView.ItemsSource = new string[1];




            }
            else
            {

                listView.ItemsSource = viewModel.Groups;
            }
        }

        /// <summary>
        /// Every text change, including each keystroke, starts a search; results come back through
        /// SearchCompleted.
        /// </summary>
        void OnValueChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.Search();
        }

        void OnItemSelected(object sender, ItemTappedEventArgs e) {
            // The tapped item is cast with "as" and its id is passed to the participants page; the
            // push is not awaited.
            var session = e.Item as Session;
            Navigation.PushAsync(new ParticipantsListPage(session.id));
        }

        void OnError(object sender, ErrorEventArgs e)
        {
            // Shows the message of the exception carried by the view model's Error event.
            DisplayAlert("Help", e.Exception.Message, "OK");
        }
    }

	/// <summary>
	/// Holds one participant's values and builds display strings from them.
	/// </summary>
	public class Participant {
        public Int32 id { get; set; }
        public string FirstName { get; set; }
		public string LastName { get; set; }
        public string memberNumber { get; set; }
		public DateTime DateofBirth { get; set; }
        public string ProgramName { get; set; }
		public string Phone { get; set; }
		public string Email { get; set; }
        public DateTime? LastMetric { get; set; }
        public Decimal WeightLoss { get; set; }
		public Decimal Attendance { get; set; }


		public string FullName {
			get {
				// A null name part is concatenated as an empty string, so the space separator is
				// still there.
				return FirstName + " " + LastName;
			}
		}

		public string MemberNumberLabel {
			get {
				return "#" + memberNumber;
			}
		}

		/// <summary>
		/// Starts from the difference in years and subtracts one if this year's birthday has not
		/// come yet. Example: born in June of year Y and today is in March of Y+24, so age starts
		/// at 24; the birth date is later than today minus 24 years, so the label says 23.
		/// </summary>
		public string AgeLabel {
			get {
				var today = DateTime.Today;
				var age = today.Year - DateofBirth.Year;
				if (DateofBirth > today.AddYears(-age)) age--;
                return age + " years old";
			}
		}

        public string LastMetricLabel
        {
            get
            {
                if (LastMetric.HasValue)
                {
                    // Formats as abbreviated day name, abbreviated month, day number and
                    // four-digit year.
                    return  "Last Entered: " + string.Format("{0:ddd, MMM d, yyyy}", LastMetric.Value);
                }
                return "Last Entered: None";
                    
            }
        }

        public string WeightLossLabel
        {
            get
            {
                // The zero case has its own branch because the "#.#" format turns 0 into an empty
                // string.
                if (WeightLoss == 0)
                {
                    return "Weight Loss: 0%";
                } else
                {
                    // "#.#" keeps at most one decimal and no leading zero: 4.26 becomes "4.3" and
                    // 0.5 becomes ".5".
                    return "Weight Loss: " + WeightLoss.ToString("#.#") + "%";
                }
            }
        }

        public string AttendanceLabel
        {
            get
            {
                if (Attendance == 0)
                {
                    return "Attendance: 0%";
                }
                else
                {
                    // "#" rounds to a whole number, so 87.6 shows as "88%".
                    return "Attendance: " + Attendance.ToString("#") + "%";
                }
            }
        }
	}

    /// <summary>
    /// Enumerates its own Participants, so a grouped ListView can treat each group as its rows and
    /// use Title as the header.
    /// </summary>
    public class ParticipantGroup : IEnumerable<Participant>
    {
        public ParticipantGroup(string title)
        {
            Title = title;
            Participants = new List<Participant>();
        }

        public string Title { get; private set; }
        public List<Participant> Participants { get; private set; }

        /// <summary>
        /// Participants are sorted by last name before bucketing, so rows in each group are in
        /// last-name order even when grouping by first name. Example: Smith, Stone and Adams
        /// grouped by last name give "A" with Adams and "S" with Smith then Stone.
        /// </summary>
        public static ObservableCollection<ParticipantGroup> CreateGroups(IEnumerable<Participant> participants, bool groupByLastName)
        {
            var headers = new Dictionary<string, ParticipantGroup>();

            foreach (var participant in participants.OrderBy(x => x.LastName))
            {
                // The key is the name's first character in upper case; an empty name makes
                // Substring throw and a null name throws as well.
                var title = (groupByLastName) ? participant.LastName.Substring(0, 1).ToUpperInvariant() : participant.FirstName.Substring(0, 1).ToUpperInvariant();

                ParticipantGroup header;
                if (!headers.TryGetValue(title, out header))
                {
                    header = new ParticipantGroup(title);
                    headers.Add(title, header);
                }
                header.Participants.Add(participant);
            }

            // Groups are returned in the order of their title letters.
            return new ObservableCollection<ParticipantGroup>(headers.Values.OrderBy(x => x.Title));
        }

        IEnumerator<Participant> IEnumerable<Participant>.GetEnumerator()
        {
            return Participants.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Participants.GetEnumerator();
        }
    }
}
