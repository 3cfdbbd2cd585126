/*
 * Shows a list of tools loaded from the "Tool" API, with a spinner above it while loading. The
 * constructor builds the layout and starts GetTools without awaiting it, so the list fills in once
 * the request returns. GetTools either binds the results or shows an alert and, for failures other
 * than 401, sends a warning to Insights. Tapping a row pushes a WebPage for that tool.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using Xamarin.Forms;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin;

namespace communityhealth
{
    public class ToolsListPage : ContentPage
    {

		ListView listView;
		ActivityIndicator indicator;

        public ToolsListPage()
        {
            indicator = new ActivityIndicator
            {
                IsEnabled = true,
                Color = Color.White,
                IsRunning = true,
                IsVisible = true
            };

            listView = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(ToolListItemTemplate)),
                HasUnevenRows = true,
                BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor(),
                HeightRequest = 175
            };

            // ItemTapped fires even when the tapped row is already selected.
            listView.ItemTapped += OnItemSelected;

			Content = new StackLayout
			{
				BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor(),
                Orientation = StackOrientation.Vertical,
				Children = {
					indicator,
					listView
				}
			};

            GetTools();
        }

        /// <summary>
        /// The page is pushed rather than shown modally, and it is passed showDone false so its
        /// Done button, which pops a modal page, stays hidden.
        /// </summary>
        void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Tool;
            Navigation.PushAsync(new WebPage(item, false));
        }


		public async void GetTools()
		{
			try
			{
                // GET with no parameters; whatever list the API returns is bound as is, each row
                // drawn by ToolListItemTemplate.
                var queryResults = await App.mobileService.InvokeApiAsync<List<Tool>>("Tool", System.Net.Http.HttpMethod.Get, null);

				listView.ItemsSource = queryResults;
			}
			catch (MobileServiceInvalidOperationException ex)
			{
                System.Console.WriteLine(ex);
				indicator.IsRunning = false;
				indicator.IsVisible = false;
                // A 401 gets the credentials alert without a report; other server errors get the
                // connection alert and an Insights warning tagged GetTools.
                if (ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
					await DisplayAlert("Error", "Invalid credentials, please log out and back in", "OK");
                }
                else
                {
					await DisplayAlert("Error", "Check your connection and try again", "OK");

                    Dictionary<string, string> insightParameters = new Dictionary<string, string>();
                    insightParameters.Add("Action", "GetTools");
                    insightParameters.Add("View", "ToolListPage");

                    Insights.Report(ex, insightParameters, Insights.Severity.Warning);
                }
			}
			catch (Exception ex)
			{
				// Non-server failures such as a lost connection hide the spinner, alert and are
				// always reported.
				indicator.IsRunning = false;
				indicator.IsVisible = false;
				await DisplayAlert("Error", "Check your connection and try again", "OK");

				Dictionary<string, string> insightParameters = new Dictionary<string, string>();
                insightParameters.Add("Action", "GetTools");
				insightParameters.Add("View", "ToolListPage");

				Insights.Report(ex, insightParameters, Insights.Severity.Warning);
			}
			finally
			{
				// Runs after every path; on success the spinner stops but stays visible, since
				// only the catch blocks hide it.
				indicator.IsRunning = false;
				indicator.IsEnabled = false;
			}
		}
    }
}
