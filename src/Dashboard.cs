/*
 * Plain data holder: an alert text plus session and participant counts.
 */
namespace communityhealth
{
    public class Dashboard
    {
        public Dashboard()
        {

        }
        public string alert { get; set; }
        public int sessions { get; set; }
        public int participants { get; set; }
    }
}
