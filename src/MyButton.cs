/*
 * Button carrying a font name and size as bindable properties, defaulting to null and zero, so
 * they can be set in code, in styles or through bindings.
 */
using Xamarin.Forms;

namespace communityhealth
{
    public class MyButton: Button
    {
        public MyButton()
        {
        }

        /// <summary>
        /// Backing store for CustomFont; the accessors below only read and write this value.
        /// </summary>
        public static readonly BindableProperty CustomFontProperty =
            BindableProperty.Create<MyButton, string>(p => p.CustomFont, null);

        public string CustomFont
        {
            get { return (string)GetValue(CustomFontProperty); }
            set { SetValue(CustomFontProperty, value); }
        }

        public static readonly BindableProperty CustomFontSizeProperty =
            BindableProperty.Create<MyButton, float>(p => p.CustomFontSize, default(float));

        public float CustomFontSize
        {
            get { return (float)GetValue(CustomFontSizeProperty); }
            set { SetValue(CustomFontSizeProperty, value); }
        }
    }
}
