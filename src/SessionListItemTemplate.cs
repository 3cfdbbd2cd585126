/*
 * Defines a list row for a session item made of three icon-and-text lines, calendar with
 * DaysLabel, clock with Times and pointer with Location, followed by two 10-point lines for
 * WeightLossLabel and AttendanceLabel. Each icon line is its own horizontal stack, and all five
 * rows sit in one vertical column. Colors name the Xamarin.Forms type explicitly because the
 * Helpers namespace, which also has a Color type, is imported too.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using communityhealth.Helpers;

namespace communityhealth
{
	public class SessionListItemTemplate : ViewCell
    {
        public SessionListItemTemplate()
        {
			// Create the iconImage
			Image calendarImage = new Image()
			{
				Source = "calendar.png"
			};

			var daysLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Xamarin.Forms.Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
			};
			daysLabel.SetBinding(Label.TextProperty, "DaysLabel");

			// Spacing 6 sets the gap between the icon and its text; the time and location lines
			// below repeat the same pattern.
			var dayLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 6,
				Children = { calendarImage, daysLabel  }
			};

			Image timeImage = new Image()
			{
				Source = "time.png"
			};

			var timesLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Xamarin.Forms.Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
			};
			timesLabel.SetBinding(Label.TextProperty, "Times");

			var timeLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 6,
				Children = { timeImage, timesLabel  }
			};

			Image locationImage = new Image()
			{
				Source = "pointer.png"
			};

			var locationLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Xamarin.Forms.Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
			};
			locationLabel.SetBinding(Label.TextProperty, "Location");

			var locationLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 6,
				Children = { locationImage, locationLabel }
			};
			var totalWeightLossLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Xamarin.Forms.Color.White,
				FontFamily = "Neris-Light",
				FontSize = 10,
            };
            totalWeightLossLabel.SetBinding(Label.TextProperty, "WeightLossLabel");

            var attendanceLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Xamarin.Forms.Color.White,
				FontFamily = "Neris-Light",
				FontSize = 10,
            };
            attendanceLabel.SetBinding(Label.TextProperty, "AttendanceLabel");

			// Spacing 2 separates the five rows slightly more than the 1 or 0 used by the other
			// item templates.
			var lytInner = new StackLayout
			{
				Children = { dayLayout, timeLayout, locationLayout, totalWeightLossLabel, attendanceLabel  },
				Padding = new Thickness(15, 10, 0, 10),
				VerticalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical,
				Spacing = 2
			};

            var lytContent = new StackLayout
            {
				Orientation = StackOrientation.Horizontal,
                Children = { lytInner },
            };

			View = lytContent;
        }
    }
}
