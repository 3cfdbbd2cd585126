/*
 * Gives MyButton controls on Android a custom font face and size and a transparent background,
 * read from the element's CustomFont and CustomFontSize.
 */
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(communityhealth.MyButton), typeof(communityhealth.Android.MyButtonRenderer))]

namespace communityhealth.Android
{
	public class MyButtonRenderer : ButtonRenderer
	{
        public MyButtonRenderer() : base()
        {
          
        }


        private MyButton MyButton => (MyButton)Element;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            var myButton = MyButton;
            // Skipped when no element is attached.
            if (myButton == null)
                return;
            // The asset name is CustomFont plus ".otf", so "Neris-Light" loads "Neris-Light.otf".
            Typeface tf = Typeface.CreateFromAsset(Forms.Context.Assets, myButton.CustomFont + ".otf");
            Control.TextSize = myButton.CustomFontSize;
            Control.Typeface = tf;
            Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);

        }
    }
}
