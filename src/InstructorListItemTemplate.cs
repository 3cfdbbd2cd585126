/*
 * Defines a list row for an instructor item that stacks four white 14-point labels bound to
 * FullName, Email, PhoneNumber and NextClassLabel, with only the name in semi-bold. The cell's
 * BindingContext supplies every value, so the list item must expose those property names.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;

namespace communityhealth
{
	public class InstructorListItemTemplate : ViewCell
    {
        public InstructorListItemTemplate()
        {
			// Create the nameLabel and set its bindings.
			var nameLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-SemiBold",
				FontSize = 14,
            };
            nameLabel.SetBinding(Label.TextProperty, "FullName");

            var emailLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
            };
			emailLabel.SetBinding(Label.TextProperty, "Email");

			var numberLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
			};
			numberLabel.SetBinding(Label.TextProperty, "PhoneNumber");

			var nextLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
			};
			nextLabel.SetBinding(Label.TextProperty, "NextClassLabel");

			// Spacing 1 keeps the four lines tight, the 10-unit top and bottom padding sets the
			// row height around them, and the 15-unit left inset matches the group headers.
			var lytInner = new StackLayout
			{
				Children = { nameLabel, emailLabel, numberLabel, nextLabel  },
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
