/*
 * Defines a list row for a program item with two white 14-point lines, the semi-bold ProgramName
 * above the light UpcomingSessionsLabel, both bound to the cell's BindingContext.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;

namespace communityhealth
{
	public class ProgramListItemTemplate : ViewCell
    {
        public ProgramListItemTemplate()
        {
			// Create the nameLabel and set its bindings.
			var nameLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-SemiBold",
				FontSize = 14,
            };
            nameLabel.SetBinding(Label.TextProperty, "ProgramName");

            var upcomingSessionsLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
            };
            upcomingSessionsLabel.SetBinding(Label.TextProperty, "UpcomingSessionsLabel");


			var lytInner = new StackLayout
			{
				Children = { nameLabel, upcomingSessionsLabel },
				Padding = new Thickness(15, 10, 0, 10),
				VerticalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical,
				Spacing = 1
			};

            // The outer horizontal stack holds only the inner column, so the row's content is that
            // column plus its 10-unit vertical and 15-unit left padding.
            var lytContent = new StackLayout
            {
				Orientation = StackOrientation.Horizontal,
                Children = { lytInner },
            };

			View = lytContent;
        }
    }
}
