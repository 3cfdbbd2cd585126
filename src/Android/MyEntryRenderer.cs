/*
 * Styles MyEntry fields on Android with a transparent background and white 14-unit text in the
 * Neris-Light font; the password and username renderers build on it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

[assembly: ExportRenderer(typeof(communityhealth.MyEntry), typeof(communityhealth.Android.MyEntryRenderer))]

namespace communityhealth.Android
{
    public class MyEntryRenderer : EntryRenderer
    {
        public MyEntryRenderer() : base() { }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Only the first attach, with no previous element, applies the style. When a renderer
            // is moved to a new element, its style is left as it is.
            if (e.OldElement == null)
            {
                var edittext = Control;
                edittext.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                edittext.SetTextColor(global::Android.Graphics.Color.White);
                Typeface tf = Typeface.CreateFromAsset(Forms.Context.Assets, "Neris-Light.otf");
                edittext.TextSize = 14;
                edittext.Typeface = tf;


            }
        }
    }
}
