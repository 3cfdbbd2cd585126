/*
 * Modal page for recording metric values for one participant in one session. The constructor
 * builds a date picker, a list drawn by MetricListItemTemplate and Save and Cancel buttons, then
 * starts GetMetrics, which fetches the session's metrics from the "Metric" API and fills the list.
 * metricsToSave is the shared state between the steps: SaveMetrics stamps each entry with the
 * picked date and posts it back, while Cancel empties it and closes the page. Both the fetch and
 * the save show an alert on failure, and only failures other than 401 are sent to Insights.
 */
using Xamarin.Forms;
using System;
using System.Net.Http;
using System.Collections.Generic;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin;

namespace communityhealth
{
    public partial class MetricPage : ContentPage
    {
        MyButton cancel, save;

        public Participant participant;
        public int sessionID;
        /// <summary>
        /// Values staged for saving; SaveMetrics posts the whole list and Cancel clears it.
        /// </summary>
        public List<memberMetricRel> metricsToSave; 

		ListView listView;
		ActivityIndicator indicator;
        DatePicker datePicker;

        public MetricPage(Participant participant, int sessionID)
        {

            this.sessionID = sessionID;
            this.participant = participant;
            metricsToSave = new List<memberMetricRel>();

            var label = new Label
            {
                Text = "Select date of class",
                TextColor = Color.White,
                FontFamily = "Neris-SemiBold",
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center
            };

            // MaximumDate is today's date, so no future class date can be chosen; format "D" shows
            // the long date pattern.
            datePicker = new DatePicker()
            {
                Format = "D",
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor(),
                MaximumDate = DateTime.Now.Date
            };

			// Spins while GetMetrics runs; its finally block stops it whatever the outcome.
			indicator = new ActivityIndicator
			{
				IsEnabled = true,
				Color = Color.White,
				IsRunning = true,
				IsVisible = true
			};

            listView = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(MetricListItemTemplate)),
                HasUnevenRows = true,
				BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor(),
                VerticalOptions = LayoutOptions.Start
            };

            // Clearing the selection on tap keeps a row from staying highlighted; tapping does
            // nothing else.
            listView.ItemTapped += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };

			save = new MyButton
			{
				Text = "Save",
                CustomFont = "Neris-SemiBold",
                CustomFontSize = 20,
                BorderWidth = 1,
                BorderColor = Color.White,
				WidthRequest = 225,
                HorizontalOptions = LayoutOptions.Center
			};

            // SaveMetrics is async void, so the click returns at once and SaveMetrics handles its
            // own errors.
            save.Clicked += async (sender, e) => {
                SaveMetrics();
            };

			cancel = new MyButton
			{
				Text = "Cancel",
                CustomFont = "Neris-Light",
                CustomFontSize = 18,
                BorderWidth = 1,
                BorderColor = Color.White,
                WidthRequest = 225,
                HorizontalOptions = LayoutOptions.Center
			};

			// Clearing first drops any staged values before the modal page is popped.
			cancel.Clicked += async (sender, e) => {
                metricsToSave.Clear();
				await Navigation.PopModalAsync();
			};

			var buttonLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 40,
				Children = {
					save,
					cancel
				}
			};

            // Device.OnPlatform picks the iOS, Android or Windows Phone value, so the top padding
            // is 30 on iOS and 20 elsewhere.
            var top = Device.OnPlatform(30, 20, 20);

			Content = new StackLayout
			{
                Padding = new Thickness(0, top, 0, 20),
				BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor(),
                Orientation = StackOrientation.Vertical,
				Children = {
					label,
                    datePicker,
					indicator,
					listView,
					buttonLayout
				}
			};

            // Not awaited: the constructor returns while the request runs, and the list fills in
            // later.
            GetMetrics();
		}

		/// <summary>
		/// Posts the staged values, each dated with the picked class date, then closes the page.
		/// </summary>
		public async void SaveMetrics()
		{
			try
			{
				// Every staged entry gets the same picked date, overwriting any date it already
				// had.
				foreach (var metric in metricsToSave)
				{
					metric.dateEntered = datePicker.Date;
				}
				// The list is posted as the request body with no query parameters and the int
				// reply is discarded; the page closes only if the post succeeds, otherwise it
				// stays open with the staged values kept.
				await App.mobileService.InvokeApiAsync<List<memberMetricRel>, int>("Metric", metricsToSave, HttpMethod.Post, null);
				await Navigation.PopModalAsync();
			}
			catch (MobileServiceInvalidOperationException ex) when (ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
			{
				// A 401 gets a credentials message and is not reported to Insights.
				await DisplayAlert("Error", "Invalid credentials, please log out and back in", "OK");
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", "Check your connection and try again", "OK");
				Insights.Report(ex, new Dictionary<string, string> { { "Action", "SaveMetrics" }, { "View", "MetricPage" } }, Insights.Severity.Warning);
			}
		}

		/// <summary>
		/// Passes sessionID as a query parameter, so session 12 is requested with sessionID=12.
		/// </summary>
		public async void GetMetrics()
		{
			try
			{
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("sessionID", sessionID.ToString());
				var queryResults = await App.mobileService.InvokeApiAsync<List<Metric>>("Metric", System.Net.Http.HttpMethod.Get, parameters);

				// Binding replaces the whole list with the fetched Metric rows.
				listView.ItemsSource = queryResults;
			}
			catch (MobileServiceInvalidOperationException ex)
			{
                System.Console.WriteLine(ex);
				indicator.IsRunning = false;
				indicator.IsVisible = false;
                // Unauthorized gets a log-in-again alert with no report; any other server error
                // gets the connection alert plus an Insights warning.
                if (ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
					await DisplayAlert("Error", "Invalid credentials, please log out and back in", "OK");
                }
                else
                {
					await DisplayAlert("Error", "Check your connection and try again", "OK");

                    Dictionary<string, string> insightParameters = new Dictionary<string, string>();
                    insightParameters.Add("Action", "GetMetrics");
                    insightParameters.Add("View", "MetricPage");

                    Insights.Report(ex, insightParameters, Insights.Severity.Warning);
                }
			}
			catch (Exception ex)
			{
				indicator.IsRunning = false;
				indicator.IsVisible = false;
				await DisplayAlert("Error", "Check your connection and try again", "OK");

				Dictionary<string, string> insightParameters = new Dictionary<string, string>();
                insightParameters.Add("Action", "GetMetrics");
				insightParameters.Add("View", "MetricPage");

				Insights.Report(ex, insightParameters, Insights.Severity.Warning);
			}
			finally
			{
				// finally also runs after each catch; on success the spinner stops but keeps its
				// IsVisible value, and only the catch paths hide it.
				indicator.IsRunning = false;
				indicator.IsEnabled = false;
			}
		}
	}
}
