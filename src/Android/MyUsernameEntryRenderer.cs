/*
 * Adds a white Username hint and larger text to the shared entry styling for MyUsernameEntry
 * fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

[assembly: ExportRenderer(typeof(communityhealth.MyUsernameEntry), typeof(communityhealth.Android.MyUsernameEntryRenderer))]

namespace communityhealth.Android
{
    public class MyUsernameEntryRenderer : MyEntryRenderer
	{
        public MyUsernameEntryRenderer() : base()
        {
           
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Entry> e)
        {
            // Base styling runs first, so its text size of 14 is replaced by 18 here.
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                var edittext = Control;
                edittext.Hint = "Username";
                edittext.SetHintTextColor(global::Android.Graphics.Color.White);
                edittext.TextSize = 18;
            }
        }
    }
}
