/*
 * Builds the slide-out menu of the master-detail shell: a title bar, a list of menu entries bound
 * to the view model, and a logout button. Selecting a row creates that section's page on first
 * use, caches it in a field, and assigns it to PageSelection. The PageSelection setter then
 * reports the stored menu type through PageSelectionChanged. The owner must read PageSelection and
 * attach PageSelectionChanged after construction, because the constructor selects the dashboard
 * before any listener can exist. For non-admin users, one entry is removed from the passed menu
 * list before it is bound.
 */
using System;
using Xamarin.Forms;
using communityhealth.Helpers;
using Color = communityhealth.Helpers.Color;
using Forms = Xamarin.Forms;


namespace communityhealth
{
    public class HomeMasterView : BaseView
    {
        public ListView listView;
        /// <summary>
        /// This is a single callback, not an event: assigning it replaces any earlier handler, and
        /// it receives the menu type of the last selected row.
        /// </summary>
        public Action<MenuType> PageSelectionChanged;

        private Page pageSelection;
        /// <summary>
        /// Holds the last selected section and must be set before PageSelection changes, because
        /// the setter passes it to the callback.
        /// </summary>
        MenuType menuType;
        /// <summary>
        /// Section pages are created on first selection and reused afterwards, so each page keeps
        /// its state between visits.
        /// </summary>
        DashboardPage dashboard;
        InstructorsListPage instructors;
        ProgramsListPage programs;
        SessionsListPage sessions;
        ParticipantsListPage participants;
        ToolsListPage tools;


        public HomeMasterView(LeftNavViewModel viewModel)
        {
            
            Icon = "slideout.png";
            BindingContext = viewModel;


            StackLayout layout;
            layout = new StackLayout { Spacing = 0, BackgroundColor = Color.DarkTeal.ToFormsColor() };

            var titleView = new ContentView
            {
                Padding = new Thickness(10, 36, 0, 5),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions =LayoutOptions.End,
                    Children =
                    {
                        new MyLabel
                        {
                            Text = "Community",
                            CustomFont = "Neris-SemiBold",
                            CustomFontSize = 20,
                            TextColor = Forms.Color.White,
                            VerticalOptions = LayoutOptions.EndAndExpand
                        },
                        new MyLabel
                        {
                            Text = "Health",
                            CustomFont = "Neris-SemiBold",
                            CustomFontSize = 20,
                            TextColor = Color.Teal.ToFormsColor(),
                            VerticalOptions = LayoutOptions.EndAndExpand
                        },


                    }
                }
            };        

            layout.Children.Add(titleView);


            listView = new Xamarin.Forms.ListView
            {
                BackgroundColor = Color.DarkTeal.ToFormsColor(),

            };


            // Each row is a ListImageCell whose text, image and detail come from the item's Title,
            // Icon and Details properties.
            var cell = new Xamarin.Forms.DataTemplate(typeof(ListImageCell));
            cell.SetBinding(ListImageCell.TextProperty, "Title");
            cell.SetBinding(ListImageCell.ImageSourceProperty, "Icon");
            cell.SetBinding(ListImageCell.DetailProperty, "Details");

            listView.ItemTemplate = cell;

            UserProfile me = App.Database.GetUserProfile();
            // Index 3 is Instructors in the order LeftNavViewModel adds its items, so non-admins
            // lose that entry; the removal changes the passed collection itself, before it becomes
            // the ItemsSource.
            if (!me.isAdmin)
            {
                viewModel.MenuItems.RemoveAt(3);
            }
           

            listView.ItemsSource = viewModel.MenuItems;


            // The dashboard is set up front so an owner can read PageSelection right after
            // construction; no callback runs yet because PageSelectionChanged is still unassigned.
            if (dashboard == null)
                dashboard = new DashboardPage();
            PageSelection = dashboard;
            

            listView.ItemSelected += (sender, args) =>
            {
                var item = listView.SelectedItem as HomeMenuItem;
                menuType = item.MenuType;

                // Only the Home case resets the view model title; the other cases leave it
                // unchanged.
                switch (item.MenuType)
                {
                    case MenuType.Home:
                        if (dashboard == null)
                            dashboard = new DashboardPage();
                        PageSelection = dashboard;
                        viewModel.Title = "Home";
                        break;
                    case MenuType.Programs:
                        if (programs == null)
                            programs = new ProgramsListPage();
                        PageSelection = programs;
                        break;
                    case MenuType.Instructors:
                        if (instructors == null)
                            instructors = new InstructorsListPage();
                        PageSelection = instructors;
                        break;
                    case MenuType.Sessions:
                        if (sessions == null)
                            sessions = new SessionsListPage(0,"0");
                        PageSelection = sessions;
                        break;
                    case MenuType.Participants:
                        if (participants == null)
                            participants = new ParticipantsListPage(0);
                        PageSelection = participants;
                        break;
                    case MenuType.Tools:
                        if (tools == null)
                            tools = new ToolsListPage();
                        PageSelection = tools;
                        break;
                    
                }
            };
            // Selecting the first row runs the handler above for Home, which highlights the row
            // and sets the title; the dashboard is already cached, so no new page is made.
            listView.SelectedItem = viewModel.MenuItems[0]; //default dashboard

            layout.Children.Add(listView);


            var btnLogout = new Button
            {
                WidthRequest = 50,
                BackgroundColor = Forms.Color.Transparent,
                Text = "Logout",
                TextColor = Forms.Color.White,
            };
            // Asks for confirmation first, and on No nothing happens. On Yes the stored data is
            // cleared before the login page is pushed modally.
            btnLogout.Clicked += async (sender, e) => {
                var confirm = await DisplayAlert("Logout?", " Do you really want to clear out your info and leave?", "Yes", "No");
                if (confirm)
                {
                    MyFunctions.ClearAllData();
                    await Navigation.PushModalAsync(new LoginPage());
                }
            };



            var titleEnd = new ContentView
            {
                Padding = new Thickness(10, 36, 0, 5),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.End,
                Content = new StackLayout
                {
                    
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 20,
                    Children = { btnLogout }
                }
            };

            layout.Children.Add(titleEnd);
            Content = layout;
           
        }

        /// <summary>
        /// Assigning stores the page first and only then invokes the callback, if one is set, so a
        /// handler that reads PageSelection sees the new page.
        /// </summary>
        public Page PageSelection
        {
            get { return pageSelection; }
            set
            {
                pageSelection = value;
                if (PageSelectionChanged != null)
                    PageSelectionChanged(menuType);

            }
        }
    }
}
