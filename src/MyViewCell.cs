/*
 * ViewCell subtype that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace communityhealth
{
	public class MyViewCell : ViewCell
	{
        public MyViewCell() { }

	}
}
