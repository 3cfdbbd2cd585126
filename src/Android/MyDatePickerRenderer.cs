/*
 * Registered for the stock DatePicker type, so every date picker in the app shows white, centered,
 * 16-unit text in the Neris-SemiBold font on Android.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(communityhealth.Android.MyDatePickerRenderer))]

namespace communityhealth.Android
{
    public class MyDatePickerRenderer : DatePickerRenderer
	{
        public MyDatePickerRenderer() : base()
        {
        }


        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            Control.SetTextColor(Xamarin.Forms.Color.White.ToAndroid());

            // This runs on every element change and loads the font asset again each time.
            Typeface tf = Typeface.CreateFromAsset(Forms.Context.Assets, "Neris-SemiBold.otf");
            Control.TextSize = 16;
            Control.Typeface = tf;
            Control.TextAlignment = global::Android.Views.TextAlignment.Center;

        }
    }
}
