/*
 * Adds a white Password hint and larger text to the shared entry styling for MyPasswordEntry
 * fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

[assembly: ExportRenderer(typeof(communityhealth.MyPasswordEntry), typeof(communityhealth.Android.MyPasswordEntryRenderer))]

namespace communityhealth.Android
{
    public class MyPasswordEntryRenderer : MyEntryRenderer
	{
        public MyPasswordEntryRenderer() : base()
        {
         
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Entry> e)
        {
            // Base styling runs first, so its text size of 14 is replaced by 18 here.
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                var edittext = Control;
                edittext.Hint = "Password";
                edittext.SetHintTextColor(global::Android.Graphics.Color.White);
                edittext.TextSize = 18;
            }
        }
    }
}
