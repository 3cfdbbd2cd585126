/*
 * Hosts the app shell: the menu from HomeMasterView is the master, and the selected section is the
 * detail. Each section's page is wrapped once in a NavigationPage and cached by menu type, so
 * returning to a section restores its navigation stack. The Home wrapper is built directly in the
 * constructor, because the menu makes its initial selection before the change callback is
 * attached.
 */
using Xamarin.Forms;
using communityhealth.Helpers;
using Color = communityhealth.Helpers.Color;
using Forms = Xamarin.Forms;

namespace communityhealth
{
    public class HomeView : MasterDetailPage
    {
        HomeMasterView master;

        System.Collections.Generic.Dictionary<MenuType,NavigationPage> pages;

        public HomeView()
        {
            pages = new System.Collections.Generic.Dictionary<MenuType, NavigationPage>();
            BindingContext = new LeftNavViewModel();
            App.SetLeftNavViewModel();
            Master = master = new HomeMasterView(App.LeftNavViewModel);
            var pg = new NavigationPage(master.PageSelection) { 
                BarBackgroundColor = Color.DarkTeal.ToFormsColor(),
                BarTextColor = Forms.Color.White,
            };
            Detail = pg;
            pages.Add(MenuType.Home, pg);

            // Looks up or creates the wrapper for the reported menu type, shows it, copies the
            // section title and closes the menu drawer.
            master.PageSelectionChanged = (menuType) => {

                NavigationPage page;
                if (pages.ContainsKey(menuType)){

                    page = pages[menuType];

                }else{
                    page = new NavigationPage(master.PageSelection) { 
                        BarBackgroundColor = Color.DarkTeal.ToFormsColor(),
                        BarTextColor = Forms.Color.White,
                    };
                    pages.Add(menuType,page);  
                }
                Detail = page;
                Detail.Title = master.PageSelection.Title;
                IsPresented = false;
            };
        }

        /// <summary>
        /// Performs the same lookup-or-create as the callback, driven by a given menu type.
        /// </summary>
        void SelectPage(MenuType menuType)
        {
            NavigationPage page;
            if (pages.ContainsKey(menuType))
            {

                page = pages[menuType];

            }
            else
            {
                page = new NavigationPage(master.PageSelection)
                {
                    BarBackgroundColor = Color.DarkTeal.ToFormsColor(),
                    BarTextColor = Forms.Color.White,
                };
                pages.Add(menuType, page);
            }
            Detail = page;
            Detail.Title = master.PageSelection.Title;
            IsPresented = false;
        }

    }




}
