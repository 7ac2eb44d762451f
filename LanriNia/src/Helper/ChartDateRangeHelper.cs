using LanriNia.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LanriNia.Helper
{
    /// <summary>
    /// Builds date windows for chart data fetching, each window bounded by the last second of a
    /// day.
    /// </summary>
    public class ChartDateRangeHelper
    {
        /// <summary>
        /// This function used to get date range based on the duration and date range difference
        /// </summary>
        /// <param name="duration"></param>
        /// <param name="dateRangeDiff"></param>
        /// <returns></returns>
        public static List<DateRange> GetDateRange(int duration, int dateRangeDiff)
        {
            List<DateRange> list = new List<DateRange>();
            // Windows step back from today by dateRangeDiff days, and i may equal duration, so
            // duration 4 with diff 2 gives three windows (i = 0, 2, 4). dateRangeDiff must be
            // positive or the loop never ends.
            for (int i = 0; i <= duration; i += dateRangeDiff)
            {
                //Get the start date parsed as 11:59 PM because the api take it as of start of the day. So if new day starts with 12:00AM then previous day records get's included
                var startDate =
                    DateTime.ParseExact(
                        DateTime.Today.AddDays(-i).ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 11:59:59:PM",
                        "dd-MM-yyyy hh:mm:ss:tt",
                        System.Globalization.CultureInfo.InvariantCulture);

                // For i = 0 and diff 2, StartDate is today at 23:59:59 and EndDate is yesterday at
                // midnight, so StartDate is the later bound.
                DateRange range = new DateRange
                {
                    StartDate = startDate,
                    EndDate = DateTime.Today.AddDays(-(i + (dateRangeDiff - 1)))
                };
                list.Add(range);
            }

            //reversing because for loop add data from last to first e.g 2021-09-16, 2021-09-18, 2021-09-20 .. but we should insert data from first to last
            list.Reverse();
            return list;
        }
        /// <summary>
        /// Overload function to get date range based on start date.
        /// </summary>
        /// <param name="startDate">The date to start date range from.</param>
        /// <param name="dateRangeDiff">The gap between date ranges.</param>
        /// <returns></returns>
        public static List<DateRange> GetDateRange(DateTime startDate, int dateRangeDiff)
        {
            List<DateRange> list = new List<DateRange>();
            //until date reaches today
            for (DateTime date = startDate; date.Date < DateTime.Now.Date; date = date.AddDays(dateRangeDiff))
            {
                // For startDate Jan 1 and diff 3, this is Jan 4 at 23:59:59. The next pass starts
                // from Jan 4, so windows never overlap.
                var endDate =
                        DateTime.ParseExact(
                            date.AddDays(dateRangeDiff).ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 11:59:59:PM",
                            "dd-MM-yyyy hh:mm:ss:tt",
                            System.Globalization.CultureInfo.InvariantCulture);
                     // The window begins the day after date at midnight, Jan 2 00:00:00 in the
                     // example, so date itself is excluded.
                     var startDateRange =
                        DateTime.ParseExact(
                            date.AddDays(1).ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 00:00:00:AM",
                            "dd-MM-yyyy hh:mm:ss:tt",
                            System.Globalization.CultureInfo.InvariantCulture);
                // StartDate receives the later bound and EndDate the earlier one, matching the
                // order used by the first overload.
                DateRange range = new DateRange
                {
                    StartDate = endDate,
                    EndDate = startDateRange,
                };
                list.Add(range);
            }
            return list;
        }
    }

    public class DateRange
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
