/*
 * Describes one metric from the server: id, name and two visibility flags.
 */
namespace communityhealth
{
    public class Metric
    {
        public Metric()
        {

        }

        public int id { get; set; }
        public string metricName { get; set; }
        public bool entryVisible { get; set; }
        public bool pickerVisible { get; set; }

    }
}
