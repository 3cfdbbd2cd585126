/*
 * One recorded metric value linking member, metric and session; MetricPage sets dateEntered before
 * posting.
 */
using System;

namespace communityhealth
{
    public class memberMetricRel
    {
        public memberMetricRel()
        {
            
        }

        public int id { get; set; }
        public int metricID { get; set; }
        public string metricValue { get; set; }
        public DateTime dateEntered { get; set; }
        public int memberID { get; set; }
        public int sessionID { get; set; }
    }
}
