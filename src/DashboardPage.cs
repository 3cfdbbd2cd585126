/*
 * Builds a dashboard page that shows session and participant counts and an optional alert banner,
 * and refreshes them from the mobile service's "Dashboard" API each time the page appears. The
 * constructor builds the controls and stores those that OnAppearing later fills or hides in
 * fields. Spinners run until a fetch succeeds. A Logout toolbar item asks for confirmation, clears
 * stored data and shows the login page modally. Fetch failures show a message, and every failure
 * except 401 Unauthorized is also reported as a warning.
 */
using System;

using Xamarin.Forms;
using communityhealth.Helpers;
using System.Collections.Generic;
using Color = Xamarin.Forms.Color;

namespace communityhealth
{
	public class DashboardPage : BaseView
	{
		/// <summary>
		/// These labels start empty and get their text only in OnAppearing after a successful
		/// fetch.
		/// </summary>
		Label sessions, participants, alert;
		/// <summary>
		/// The spinners are created running and are hidden only on success, so they keep spinning
		/// if every fetch fails.
		/// </summary>
		ActivityIndicator sessionsindicator, participantsindicator;
		/// <summary>
		/// The alert frame's visibility is set on each successful fetch, depending on whether alert
		/// text came back.
		/// </summary>
		MyFlatFrame alertframe;

		public DashboardPage ()
		{

			var stack = new StackLayout
			{ 
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0, 40, 0, 0)
			};
			//Adjust the spacing for larger devices
			if (Device.Idiom == TargetIdiom.Phone)
				stack.Spacing = 30;
			else
				stack.Spacing = 90;

			//header
			Image ymcaheader = new Image()
			{
				Source = "ymcalogo.png"
			};
			stack.Children.Add(ymcaheader);

			//values
			var values = new StackLayout
			{ 
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 50
			};

			sessions = new Label
			{ 
				HorizontalOptions = LayoutOptions.Center,
				FontFamily = "Neris-SemiBold",
				FontSize = 40,
				TextColor = Color.White
			};
			sessionsindicator = new ActivityIndicator
			{
				IsEnabled = true,
				IsRunning = true,
				IsVisible = true,
				Color = Color.White
			};
			values.Children.Add(new StackLayout 
				{ 
					Orientation = StackOrientation.Vertical, 
					VerticalOptions = LayoutOptions.FillAndExpand, 
					HorizontalOptions = LayoutOptions.Center, 
					Spacing = 5, 
					Children = 
					{ 
						new Image { Source = "dashheart.png" },
						sessionsindicator,
						sessions, 
						new Label { HorizontalOptions = LayoutOptions.Center, Text = "SESSIONS", FontFamily = "Neris-Light", FontSize = 12, TextColor = Color.White } 
					} 
				});
			participants = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				FontFamily = "Neris-SemiBold",
				FontSize = 40,
				TextColor = Color.White
			};
			participantsindicator = new ActivityIndicator
			{
				IsEnabled = true,
				IsRunning = true,
				IsVisible = true,
				Color = Color.White
			};
			values.Children.Add(new StackLayout 
				{ 
					Orientation = StackOrientation.Vertical, 
					VerticalOptions = LayoutOptions.FillAndExpand, 
					Spacing = 5, 
					Children = 
					{ 
						new Image { Source = "dashmen.png" }, 
						participantsindicator,
						participants, 
						new Label { HorizontalOptions = LayoutOptions.Center, Text = "PARTICIPANTS", FontFamily = "Neris-Light", FontSize = 12, TextColor = Color.White } 
					} 
				});
			stack.Children.Add(values);

			//alert
			alert = new Label
			{ 
				HorizontalOptions = LayoutOptions.Center,
				FontFamily = "Neris-Thin",
				FontSize = 12,
				TextColor = Color.White
			};

			// EndAndExpand pushes the banner to the bottom of the vertical stack, below the
			// counts.
			alertframe = new MyFlatFrame
			{
				VerticalOptions = LayoutOptions.EndAndExpand,
				BackgroundColor = Helpers.Color.AlertRed.ToFormsColor(),
				HasShadow = false,
				Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = 
						{ new Image{Source = "alert.png"}, alert } }
			};
				
			stack.Children.Add(alertframe);

			var logout = new ToolbarItem { 
				Text = "Logout"
			};
			logout.Clicked += async (object sender, EventArgs e) =>
			{
				// DisplayAlert returns true when "Yes" is chosen and false for "No".
				var OKcancel = await DisplayAlert("Logout?", " Do you really want to clear out your info and leave?", "Yes", "No");
				if (OKcancel) {
					// Stored data is cleared before the login page is shown, so the next sign-in
					// starts without the previous user's info.
					MyFunctions.ClearAllData();
					await Navigation.PushModalAsync(new LoginPage());
				}
			};
			ToolbarItems.Add(logout);

			BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor();

			Title = "Community Health";
			Content = stack;
		}

		/// <summary>
		/// This runs on every appearance, so the counts are refetched each time the page is shown.
		/// Because it is async void, all exceptions are caught inside rather than left to escape.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			try
			{
				var me = App.Database.GetUserProfile();

				Dictionary<string,string> parameters;
				// Admins send Id "0" and other users send their own profile id, so a user with id
				// "42" requests Id=42.
				if(me.isAdmin)
					parameters = new Dictionary<string,string>() { { "Id", "0" } };
				else
					parameters = new Dictionary<string,string>() { { "Id", me.id } };
				
				var dashboard = await App.mobileService.InvokeApiAsync<Dashboard>("Dashboard", System.Net.Http.HttpMethod.Get, parameters);
				// The spinners are hidden only after the API call returns, once the counts are
				// ready to replace them.
				sessionsindicator.IsEnabled = false;
				sessionsindicator.IsVisible = false;
				participantsindicator.IsEnabled = false;
				participantsindicator.IsVisible = false;
				sessions.Text = dashboard.sessions.ToString();
				participants.Text = dashboard.participants.ToString();
				alert.Text = dashboard.alert;
				// A null or empty alert hides the red banner; any other text shows it.
				if(string.IsNullOrEmpty(dashboard.alert))
					alertframe.IsVisible = false;
				else
					alertframe.IsVisible = true;
			}
			catch (Microsoft.WindowsAzure.MobileServices.MobileServiceInvalidOperationException ex) {
				//handle novalid credential;
				System.Console.WriteLine(ex);
				// A 401 response only asks the user to log in again and is not reported. Other
				// status codes get the connection message and are reported.
				if (ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					await DisplayAlert("Error", "Invalid credentials, please log out and back in", "OK");
				else
				{
					await DisplayAlert("Error", "Check your connection and try again", "OK");
					Xamarin.Insights.Report(ex, new Dictionary<string, string>
						{
							{ "Action", "GetData" },
							{ "View", "DashboardPage" }
						}, Xamarin.Insights.Severity.Warning);
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", "Check your connection and try again", "OK");
				Xamarin.Insights.Report (ex, new Dictionary<string, string>
					{
						{ "Action", "GetData" },
						{ "View", "DashboardPage" }
					}, Xamarin.Insights.Severity.Warning);
			}
		}
	}
}
