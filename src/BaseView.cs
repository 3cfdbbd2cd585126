/*
 * Page base that binds its title and icon to same-named binding context properties.
 */
using Xamarin.Forms;

namespace communityhealth
{
    public class BaseView : ContentPage
    {
        public BaseView()
        {
			SetBinding(TitleProperty, new Binding("Title"));
			SetBinding(IconProperty, new Binding("Icon"));
        }
    }
}
