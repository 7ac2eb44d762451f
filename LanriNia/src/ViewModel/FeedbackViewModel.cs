/*
 * Exposes a feedback model for binding: five rating counts from very good to very poor, a list of
 * summary entries, and a name-to-count map, each read straight from the wrapped model on every
 * access.
 */
using LanriNia.Models;
using System.Collections.Generic;

namespace LanriNia.ViewModel
{
    public class FeedbackViewModel
    {
        public Feedback feedback;
        
        public int VGoodCount
        {
            get
            {
                return feedback.VGoodCount;
            }
        }

        public int GoodCount
        {
            get
            {
                return feedback.GoodCount;
            }
        }

        public int FairCount
        {
            get
            {
                return feedback.FairCount;
            }
        }

        public int PoorCount
        {
            get
            {
                return feedback.PoorCount;
            }
        }

        public int VPoorCount
        {
            get
            {
                return feedback.VPoorCount;
            }
        }

        public List<SummaryEntryModel> dataList
        {
            get
            {
                return feedback.dataList;
            }
        }


        

        public IDictionary<string, int> DataValues
        {
            get
            {
                return feedback.DataValues;
            }
        }

        /// <summary>
        /// The model is stored as given, with no copy and no change notices, and it must be
        /// non-null because every getter dereferences it.
        /// </summary>
        public FeedbackViewModel(Feedback _feedback)
        {
            feedback = _feedback;
        }
    }

   
}
