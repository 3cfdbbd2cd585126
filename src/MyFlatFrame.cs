/*
 * Frame subtype that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace communityhealth
{
	public class MyFlatFrame : Frame
	{
        public MyFlatFrame() { }
    }
}
