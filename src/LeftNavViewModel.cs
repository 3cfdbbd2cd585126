/*
 * Menu data for the slide-out list: a fixed sequence of six sections, each with a title, an icon
 * file, empty details and an Id equal to its position.
 */
using System.Collections.ObjectModel;

namespace communityhealth
{
    public class LeftNavViewModel : BaseViewModel
    {
        public LeftNavViewModel()
        {
            CanLoadMore = true;
            // The initial title matches the Home entry, which the menu selects at startup.
            Title = "Home";

            MenuItems = new ObservableCollection<HomeMenuItem>();

            // Order matters beyond display: HomeMasterView selects index 0 as the default and
            // removes index 3, the Instructors entry, for non-admin users, so inserting or
            // reordering items changes which entry those users lose.
            MenuItems.Add(new HomeMenuItem
            {
                Id = 0,
                Title = "Home",
                MenuType = MenuType.Home,
                Icon = "dash.png",
                Details = string.Empty,
            });
            MenuItems.Add(new HomeMenuItem
            {
                Id = 1,
                Title = "Programs",
                MenuType = MenuType.Programs,
                Icon = "programs.png",
                Details = string.Empty,
            });
            MenuItems.Add(new HomeMenuItem()
            {
                Id = 2,
                MenuType = MenuType.Sessions,
                Title = "Sessions",
                Icon = "classes.png",
                Details = string.Empty,
            });
            MenuItems.Add(new HomeMenuItem
            {
                Id = 3,
                Title = "Instructors",
                MenuType = MenuType.Instructors,
                Icon = "instructors.png",
                Details = string.Empty,
            });

            MenuItems.Add(new HomeMenuItem
            {
                Id = 4,
                Title = "Participants",
                MenuType = MenuType.Participants,
                Icon = "participants.png",
                Details = string.Empty,
            });

            MenuItems.Add(new HomeMenuItem
            {
                Id = 5,
                Title = "Tools",
                MenuType = MenuType.Tools,
                Icon = "tools.png",
                Details = string.Empty,
            });



        }

        /// <summary>
        /// The collection is observable, so additions or removals after binding update the list
        /// view.
        /// </summary>
        public ObservableCollection<HomeMenuItem> MenuItems { get; set; }
    }
}
