/*
 * Menu entry with an icon file name and a section type, Home by default.
 */
namespace communityhealth
{
    public class HomeMenuItem : BaseModel
    {
        public HomeMenuItem()
        {
            MenuType = MenuType.Home;
        }

        public string Icon { get; set; }

        public MenuType MenuType { get; set; }
    }
}
