/*
 * ImageCell subtype with no members, giving ListImageCellRenderer its own type to render.
 */
using Xamarin.Forms;

namespace communityhealth
{
	public class ListImageCell : ImageCell
	{
		public ListImageCell()
		{
		}
	}
}
