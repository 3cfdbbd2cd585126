/*
 * Shows a tool's url in a web view that fills the page, with a Done button above it that closes
 * the page by popping it from the modal stack. showDone decides whether that button is visible; it
 * starts hidden.
 */
using System;
using Xamarin.Forms;

namespace communityhealth
{
    public class WebPage : ContentPage
    {
        public WebPage(Tool tool, bool showDone)
        {
            var web = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var done = new Button()
            {
                Text = "Done",
                FontFamily = "Neris-Light",
                FontSize = 16,
                BorderWidth = 0,
                TextColor = Color.Blue,
                WidthRequest = 75,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };

            done.Clicked += async (sender, e) => {
                await Navigation.PopModalAsync();
            };

            if (showDone)
            {
                done.IsVisible = true;
            }

            // A string is turned into a UrlWebViewSource by WebView's implicit conversion; a null
            // tool throws here.
            web.Source = tool.url;
                
            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                Padding = new Thickness(0,10,0,0),
                Children =
                {
                    done,
                    web
                }
            };
        }
    }
}
