/*
 * Builds a list cell that shows a tool's name above its description in white, with the two labels
 * bound to the item's name and description properties.
 */
using Xamarin.Forms;

namespace communityhealth
{
	public class ToolListItemTemplate : MyViewCell
	{
		public ToolListItemTemplate()
		{
            Label nameLabel = new Label
            {
            	YAlign = TextAlignment.Start,
            	TextColor = Color.White,
				FontFamily = "Neris-SemiBold",
				FontSize = 14,
                HorizontalOptions = LayoutOptions.Start
            };
			
            nameLabel.SetBinding(Label.TextProperty, "name");

            // The description uses the lighter font and a smaller size than the name.
            Label descLabel = new Label
            {
            	YAlign = TextAlignment.Start,
            	TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 12,
                HorizontalOptions = LayoutOptions.Start
            };

 			descLabel.SetBinding(Label.TextProperty, "description");
			
			// The padding leaves 15 units on the left and 10 above and below, with none on the
			// right.
			StackLayout rowView = new StackLayout
            {
                Padding = new Thickness(15, 10, 0, 10),
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                Children = {
                    nameLabel,
					descLabel
                }
            };

            View = rowView;


		}
	}
}
