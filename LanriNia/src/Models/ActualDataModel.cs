using System.Collections.Generic;

namespace LanriNia.Models
{
    /// <summary>
    /// The entries of one location in the actual-data drill-down.
    /// </summary>
    public class ActualDataModel
    {
        public string Location { get; set; }
        public List<ActualDataItemModel> items { get; set; } = new List<ActualDataItemModel>();
    }
}
