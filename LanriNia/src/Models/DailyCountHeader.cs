using System.Collections.Generic;

namespace LanriNia.Models
{
    /// <summary>
    /// One day of the summary: the day, the number of entries on it and its feedback rows.
    /// </summary>
    public class DailyCountHeader
    {
        public string Date { get; set; }
        public int TotalCount { get; set; }
        public List<Feedback> Feedbacks { get; set; } = new List<Feedback>();
    }
}
