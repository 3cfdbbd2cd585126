/*
 * Builds a Xamarin.Forms page that shows one participant's contact details, the session they are
 * in now or next, and a list of their other sessions. The constructor creates every control, keeps
 * the ones filled in later in fields, and stacks them in one vertical layout. It then starts two
 * async void loaders that call the mobile service and update those fields when the replies arrive.
 * GetPic replaces the placeholder picture, and GetSessions fills the session header and the list.
 * Both loaders share the activity indicator, and a failure in either one hides it and shows an
 * alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImageCircle.Forms.Plugin.Abstractions;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin;
using Xamarin.Forms;

namespace communityhealth
{
	/// <summary>
	/// Opening this page for a participant starts both network requests right away, so each new
	/// instance makes its own calls.
	/// </summary>
	public class ParticipantPage : ContentPage
	{
		/// <summary>
		/// This participant's id is the key for both service queries, and the object is passed on
		/// to MetricPage.
		/// </summary>
		private Participant participant;
		private CircleImage pic;
		private Label days;
		private Label times;
		private Label location;
		private Label program;
		private Button metrics;
		/// <summary>
		/// Only one of mainsession and nomainsession is meant to show, and GetSessions chooses
		/// which after the sessions load.
		/// </summary>
		private StackLayout mainsession;
		private StackLayout nomainsession;
		private ListView listView;
		/// <summary>
		/// The indicator starts out running and visible, and it is hidden only by GetSessions
		/// finishing or by an error handler in either loader.
		/// </summary>
		private ActivityIndicator indicator;

		public ParticipantPage(Participant participant)
		{
			NavigationPage.SetBackButtonTitle(this, string.Empty);
			this.participant = participant;
			pic = new CircleImage
			{
				BorderColor = Color.White,
				BorderThickness = 1,
				HeightRequest = 100,
				WidthRequest = 100,
				Source = "silhouette.png",
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Center
			};

			// The initializer already sets 100 by 100, so only tablets and other non-phone idioms
			// actually change size here.
			if (Device.Idiom == TargetIdiom.Phone)
			{
				pic.HeightRequest = 100;
				pic.WidthRequest = 100;
			}
			else
			{
				pic.HeightRequest = 175;
				pic.WidthRequest = 175;
			}

			Label age = new Label { YAlign = TextAlignment.Center, TextColor = Color.White, FontFamily = "Neris-SemiBold", FontSize = 14, HorizontalOptions = LayoutOptions.Center };
			age.Text = participant.AgeLabel;

			Label phone = new Label { YAlign = TextAlignment.Center, TextColor = Color.White, FontFamily = "Neris-SemiBold", FontSize = 14, HorizontalOptions = LayoutOptions.Center };
			phone.Text = participant.Phone;

			var phonetodial = "tel://" + participant.Phone.Replace("-", string.Empty).Replace("(", string.Empty).Replace(")", string.Empty);

			TapGestureRecognizer phoneTap = new TapGestureRecognizer();
			phoneTap.Tapped += (sender, e) => {
				Device.OpenUri(new Uri(phonetodial));
			};

			phone.GestureRecognizers.Add(phoneTap);

			Label email = new Label { YAlign = TextAlignment.Center, TextColor = Color.White, FontFamily = "Neris-SemiBold", FontSize = 14, HorizontalOptions = LayoutOptions.Center };
			email.Text = participant.Email;

			TapGestureRecognizer emailTap = new TapGestureRecognizer();
			emailTap.Tapped += (sender, e) => {
				// The handler reads email.Text when the label is tapped, not the value captured
				// when it was built.
				Device.OpenUri(new Uri("mailto:" + email.Text));
			};

			email.GestureRecognizers.Add(emailTap);

			program = new Label { YAlign = TextAlignment.Center, TextColor = Color.White, FontFamily = "Neris-SemiBold", FontSize = 16 };

			Image calendarimg = new Image { Source = "calendar.png" };
			days = new Label { YAlign = TextAlignment.Center, TextColor = Color.White, FontFamily = "Neris-Light", FontSize = 16};
			var daystack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 6
			};
			daystack.Children.Add(calendarimg);
			daystack.Children.Add(days);

			Image clockimg = new Image { Source = "time.png" };
			times = new Label { YAlign = TextAlignment.Center, TextColor = Color.White, FontFamily = "Neris-Light", FontSize = 16 };
			var timestack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 6
			};
			timestack.Children.Add(clockimg);
			timestack.Children.Add(times);

			Image locimg = new Image { Source = "pointer.png" };
			location = new Label { YAlign = TextAlignment.Center, TextColor = Color.White, FontFamily = "Neris-Light", FontSize = 16 };
			var locstack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 6
			};
			locstack.Children.Add(locimg);
			locstack.Children.Add(location);

			// The button is not placed in any layout here, because GetSessions adds it to
			// mainsession only when a current session exists.
			metrics = new Button
			{
				Text = "Add Metrics For This Session",
				TextColor = Color.White,
				FontFamily = "Neris-SemiBold",
				FontSize = 16,
				HorizontalOptions = LayoutOptions.Center
			};

			mainsession = new StackLayout
			{
				Padding = new Thickness(15, 10, 0, 10),
				VerticalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Vertical,
				Spacing = 8,
				Children =
				{
					program,
					daystack,
					timestack,
					locstack
				}
			};

			nomainsession = new StackLayout
			{
				Padding = new Thickness(15, 10, 0, 10),
				VerticalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Vertical,
				Spacing = 8,
				IsVisible = false,
				Children =
				{
					new Label
					{
						YAlign = TextAlignment.Center,
						TextColor = Color.White,
						FontFamily = "Neris-SemiBold",
						FontSize = 14,
						Text = "No current or upcoming sessions"
					}
				}
			};

			MyFlatFrame frame = new MyFlatFrame
			{
				BackgroundColor = communityhealth.Helpers.Color.GroupingGray.ToFormsColor(),
				HeightRequest = 25,
				Padding = new Thickness(15, 0, 0, 0),
				HasShadow = false,
				Content = new Label
				{
					YAlign = TextAlignment.Start,
					TextColor = Color.White,
					FontFamily = "Neris-Light",
					FontSize = 14,
					Text = "Other Sessions"
				},
			};

			listView = new ListView
			{
				ItemTemplate = new DataTemplate(typeof(SessionParticipantListItemTemplate)),
				HasUnevenRows = true,
				BackgroundColor = communityhealth.Helpers.Color.DarkTeal.ToFormsColor(),
			};

			// Clearing the selection keeps a tapped row from staying highlighted.
			listView.ItemTapped += (sender, e) => {
				((ListView)sender).SelectedItem = null;
			};

			indicator = new ActivityIndicator
			{
				IsEnabled = true,
				Color = Color.White,
				IsRunning = true,
				IsVisible = true
			};

			// The order of Children is the top-to-bottom order on screen, so both session blocks
			// sit above the "Other Sessions" header and the list.
			var stackLayout = new StackLayout
			{
				Padding = new Thickness(0, 10, 0, 0),
				BackgroundColor = communityhealth.Helpers.Color.DarkTeal.ToFormsColor(),
				Orientation = StackOrientation.Vertical,
				Children =
				{
					age,
					pic,
					phone,
					email,
					mainsession,
					nomainsession,
					frame,
					indicator,
					listView
				},
			};

			Title = participant.FullName;
			Content = stackLayout;

			// Both loaders start once every field they touch is assigned, since an answer that is
			// already there when awaited runs their code straight away.
			GetPic();
			GetSessions();
		}

		/// <summary>
		/// Asks the "Participant" API, with the id in the query string, for a picture URI; a null
		/// or empty reply leaves the silhouette. Being async void, it must catch its own exceptions
		/// because the caller cannot observe them.
		/// </summary>
		public async void GetPic()
		{
			try
			{

				var qs = new Dictionary<string, string>();

				qs.Add("id", participant.id.ToString());
				var uri = await App.mobileService.InvokeApiAsync<string>("Participant", System.Net.Http.HttpMethod.Get, qs);

				if (!string.IsNullOrEmpty(uri))
				{
					// Turning off caching makes the image download again each time, so a new
					// picture stored at the same URI still appears.
					pic.Source = new UriImageSource
					{
						CachingEnabled = false,
						Uri = new Uri(uri)
					};
				}

			}
			catch (MobileServiceInvalidOperationException mex)
			{
				Console.WriteLine(mex);

				// An Unauthorized reply is treated as a credentials problem and is not sent to
				// Insights, while any other status code is reported as a warning.
				if (mex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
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

					Insights.Report(mex, new Dictionary<string, string> { { "Action", "GetPic" }, { "View", "ParticipantPage" } }, Insights.Severity.Warning);
				}
			}
			catch (Exception ex)
			{
				indicator.IsRunning = false;
				indicator.IsVisible = false;
				await DisplayAlert("Error", "Check your connection and try again", "OK");
				Insights.Report(ex, new Dictionary<string, string> { { "Action", "GetPic" }, { "View", "ParticipantPage" } }, Insights.Severity.Warning);
			}
		}

		/// <summary>
		/// Sends "0" for programID and instructorID along with the participant's id as memberID,
		/// then sorts the reply into past, current and upcoming groups.
		/// </summary>
		public async void GetSessions()
		{
			try
			{

				var qs = new Dictionary<string, string>();
				qs.Add("programID", "0");
				qs.Add("instructorID", "0");
				qs.Add("memberID", participant.id.ToString());

				var data = await App.mobileService.InvokeApiAsync<List<Session>>("Session", System.Net.Http.HttpMethod.Get, qs);
				// A session whose flag is true in more than one group appears in each of those
				// lists. Past is newest first by EndDate, and the other two are soonest first by
				// StartDate. A null reply makes Where throw, and the general catch below handles
				// that.
				var past = data.Where(s => s.Past == true).OrderByDescending(s => s.EndDate).ToList();
				var current = data.Where(s => s.Current == true).OrderBy(s => s.StartDate).ToList();
				var upcoming = data.Where(s => s.Upcoming == true).OrderBy(s => s.StartDate).ToList();

				// Current sessions win over upcoming ones. For example, with 1 current, 2 upcoming
				// and 3 past sessions, the header shows the current one and the list shows the 2
				// upcoming sessions followed by the 3 past ones. With no current session, the
				// header shows upcoming[0] and the list shows only past sessions, so the remaining
				// upcoming sessions are not listed.
				if (current.Count > 0)
				{
					program.Text = current[0].ProgramName;
					days.Text = current[0].DaysLabel;
					times.Text = current[0].Times;
					location.Text = current[0].Location;

					var display = upcoming.Concat(past).ToList();
					listView.ItemsSource = display;

					mainsession.Children.Add(metrics);
					// The handler keeps the current list, so the MetricPage opened modally always
					// gets the id of the earliest-starting current session.
					metrics.Clicked += async (sender, e) => {
						await Navigation.PushModalAsync(new MetricPage(participant, current[0].id));
					};
				}
				else if (upcoming.Count > 0)
				{
					program.Text = upcoming[0].ProgramName;
					days.Text = upcoming[0].DaysLabel;
					times.Text = upcoming[0].Times;
					location.Text = upcoming[0].Location;

					listView.ItemsSource = past;
				}
				else
				{
					// With no current or upcoming session, the placeholder message replaces the
					// header, and the list still shows past sessions, which may be empty.
					mainsession.IsVisible = false;
					nomainsession.IsVisible = true;
					listView.ItemsSource = past;
				}
			}
			catch (MobileServiceInvalidOperationException mex)
			{
				Console.WriteLine(mex);

				if (mex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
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

					Insights.Report(mex, new Dictionary<string, string> { { "Action", "GetSessions" }, { "View", "ParticipantPage" } }, Insights.Severity.Warning);
				}
			}
			catch (Exception ex)
			{
				indicator.IsRunning = false;
				indicator.IsVisible = false;
				await DisplayAlert("Error", "Check your connection and try again", "OK");
				Insights.Report(ex, new Dictionary<string, string> { { "Action", "GetSessions" }, { "View", "ParticipantPage" } }, Insights.Severity.Warning);
			}

			// This runs after success and after either handled error, and it hides the indicator
			// without stopping its animation.
			indicator.IsEnabled = false;
			indicator.IsVisible = false;
		}
	}
}
