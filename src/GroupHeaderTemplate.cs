/*
 * Defines a 25-unit group header cell matching the light variant except for semi-bold text,
 * showing the bound group's Title in white 14-point type on a gray band, inset 15 units from the
 * left.
 */
using Xamarin.Forms;
using communityhealth.Helpers;

namespace communityhealth
{
	public class GroupHeaderTemplate : ViewCell
    {
        public GroupHeaderTemplate()
        {
			Height = 25;

			var lblHeader = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Xamarin.Forms.Color.White,
				FontFamily = "Neris-SemiBold",
				FontSize = 14,
			};
            lblHeader.SetBinding(Label.TextProperty, "Title");

            var lytContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(15,0,0,0),
				Children = { lblHeader },
				BackgroundColor = communityhealth.Helpers.Color.GroupingGray.ToFormsColor()
			};

			View = lytContent;
		}
    }
}
