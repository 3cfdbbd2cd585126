/*
 * Defines a list row for a participant item: a top line pairing the semi-bold FullName with a
 * smaller MemberNumberLabel, then ProgramName, LastMetricLabel, WeightLossLabel and
 * AttendanceLabel on successive lines in shrinking type sizes. All text is white and bound by
 * property name to the cell's BindingContext.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;

namespace communityhealth
{
	public class ParticipantListItemTemplate : ViewCell
    {
        public ParticipantListItemTemplate()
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

			// YAlign End drops the 12-point member number to the lower edge of the shared line, so
			// it lines up with the bottom of the 14-point name instead of sitting centered beside
			// it.
			var idLabel = new Label
			{
				YAlign = TextAlignment.End,
				TextColor = Color.White,
				FontFamily = "Neris-SemiBold",
				FontSize = 12,
			};
			idLabel.SetBinding(Label.TextProperty, "MemberNumberLabel");

			var dLytContent = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { nameLabel, idLabel },
			};

            var programLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 14,
            };
            programLabel.SetBinding(Label.TextProperty, "ProgramName");

            var dateLabel = new Label
            {
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 12,
            };
            dateLabel.SetBinding(Label.TextProperty, "LastMetricLabel");

			var totalWeightLossLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 10,
			};
			totalWeightLossLabel.SetBinding(Label.TextProperty, "WeightLossLabel");

			var attendanceLabel = new Label
			{
				YAlign = TextAlignment.Center,
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 10,
			};
			attendanceLabel.SetBinding(Label.TextProperty, "AttendanceLabel");



			// Spacing 0 stacks the name line and the four text lines with no gap between them;
			// padding adds 10 units above and below and insets everything 15 units from the left.
			var lytInner = new StackLayout
			{
				Children = { dLytContent, programLabel, dateLabel, totalWeightLossLabel, attendanceLabel  },
				Padding = new Thickness(15, 10, 0, 10),
				VerticalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical,
				Spacing = 0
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
