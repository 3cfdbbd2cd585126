/*
 * Label subtype that carries a font name and a font size as bindable properties, both binding
 * two-way by default.
 */
using Xamarin.Forms;

namespace communityhealth
{
    public class MyLabel : Label
    {

        public MyLabel() : base() { }

        /// <summary>
        /// Kept in the bindable property system with a null default.
        /// </summary>
        public static readonly BindableProperty CustomFontProperty =
           BindableProperty.Create<MyLabel, string>(p => p.CustomFont, null, BindingMode.TwoWay, null, null, null, null, null);

        public string CustomFont
        {
            get { return (string)GetValue(CustomFontProperty); }
            set { SetValue(CustomFontProperty, value); }
        }

        /// <summary>
        /// Defaults to 0, and the getter casts the stored object back to float.
        /// </summary>
        public static readonly BindableProperty CustomFontSizeProperty =
           BindableProperty.Create<MyLabel, float>(p => p.CustomFontSize, 0f, BindingMode.TwoWay, null, null, null, null, null);

        public float CustomFontSize
        {
            get { return (float)GetValue(CustomFontSizeProperty); }
            set { SetValue(CustomFontSizeProperty, value); }
        }




    }
}
