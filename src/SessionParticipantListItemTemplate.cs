/*
 * Defines a compact session list row: a semi-bold ProgramName line, then calendar, clock and
 * pointer icon lines bound to DaysLabelWithYear, Times and Location. All text is white and
 * 10-point, and each icon gets an explicit small size so it stays in proportion with the reduced
 * text.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;

namespace communityhealth
{
	public class SessionParticipantListItemTemplate : ViewCell
    {
		public SessionParticipantListItemTemplate()
        {
			// Create the nameLabel and set its bindings.
			var nameLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-SemiBold",
				FontSize = 10,
            };
            nameLabel.SetBinding(Label.TextProperty, "ProgramName");

			// The calendar icon is requested at 8 by 9, the clock at 8 by 8 and the pointer at 8
			// by 15, so all three share an 8-unit width and, with the same spacing of 6, their
			// labels start at the same horizontal offset.
			Image calendarImage = new Image()
			{
				Source = "calendar.png",
				WidthRequest = 8,
				HeightRequest = 9
			};

			var daysLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 10
			};
			// DaysLabelWithYear is bound here rather than DaysLabel, so the bound item must supply
			// that property.
			daysLabel.SetBinding(Label.TextProperty, "DaysLabelWithYear");

			var dayLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 6,
				Children = { calendarImage, daysLabel  }
			};

			Image timeImage = new Image()
			{
				Source = "time.png",
				WidthRequest = 8,
				HeightRequest = 8
			};

			var timesLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 10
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
				Source = "pointer.png",
				WidthRequest = 8,
				HeightRequest = 15
			};

			var locationLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 10,
			};
			locationLabel.SetBinding(Label.TextProperty, "Location");

			var locationLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 6,
				Children = { locationImage, locationLabel }
			};

			// Spacing 1 keeps the four compact lines close, and the padding matches the other list
			// item templates.
			var lytInner = new StackLayout
			{
				Children = { nameLabel, dayLayout, timeLayout, locationLayout },
				Padding = new Thickness(15, 10, 0, 10),
				VerticalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical,
				Spacing = 1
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
