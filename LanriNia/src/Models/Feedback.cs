using System.Collections.Generic;

namespace LanriNia.Models
{
    /// <summary>
    /// The feedback of one day: the count per column and the entries behind it.
    /// </summary>
    public class Feedback
    {
        public int VGoodCount { get; set; }
        public int GoodCount { get; set; }
        public int FairCount { get; set; }
        public int PoorCount { get; set; }
        public int VPoorCount { get; set; }
        public List<SummaryEntryModel> dataList { get; set; } = new List<SummaryEntryModel>();
        public IDictionary<string, int> DataValues { get; set; } = new Dictionary<string, int>();
    }
}
