/*
 * Defines a list group header cell, 25 units tall, that shows the bound group's Title in white
 * light-weight 14-point text, vertically centered on a gray band filling the row.
 */
using communityhealth.Helpers;
using Xamarin.Forms;

namespace communityhealth
{
	public class GroupHeaderLightTemplate : ViewCell
	{
		public GroupHeaderLightTemplate()
		{
			Height = 25;

			var lblHeader = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Xamarin.Forms.Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
			};
			// Title is read from the cell's BindingContext, the group object.
			lblHeader.SetBinding(Label.TextProperty, "Title");

			var lytContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(15, 0, 0, 0),
				Children = { lblHeader },
				BackgroundColor = communityhealth.Helpers.Color.GroupingGray.ToFormsColor()
			};

			View = lytContent;
		}
	}
}
