/*
 * Entry subtype without members, styled by MyUsernameEntryRenderer on Android; it does not derive
 * from MyEntry.
 */
using Xamarin.Forms;

namespace communityhealth
{
    public class MyUsernameEntry : Entry
	{
        public MyUsernameEntry()
        {
            
        }
    }
}
