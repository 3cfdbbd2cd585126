/*
 * Describes one tool from the server, including the url that WebPage opens.
 */
namespace communityhealth
{
    public class Tool
    {
        public Tool()
        {
            
        }

        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string url { get; set; }
    }
}
