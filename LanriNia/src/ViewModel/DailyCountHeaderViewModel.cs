/*
 * Groups one day's feedback under a header that shows the date and total count, and lets a list
 * expand and collapse it. Each feedback model is wrapped in a view model once in the constructor
 * and kept in a private collection. The header is itself the observable collection, and it holds
 * those children only while expanded. Setting Expanded to a new value raises changes for Expanded
 * and StateIcon, then adds all children in one range call or clears them.
 */
using LanriNia.Models;
using MvvmHelpers;
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LanriNia.ViewModel
{
    public class DailyCountHeaderViewModel : ObservableRangeCollection<FeedbackViewModel>, INotifyPropertyChanged
    {
        public DailyCountHeader dailyCountHeader;
        public String Date
        {
            get
            {
                return dailyCountHeader.Date;
            }
        }
        public int TotalCount
        {
            get
            {
                return dailyCountHeader.TotalCount;
            }
        }

        /// <summary>
        /// Keeps all children across a collapse, so re-expanding shows the same view model
        /// instances.
        /// </summary>
        ObservableRangeCollection<FeedbackViewModel> Feedbacks = new ObservableRangeCollection<FeedbackViewModel>();

        public DailyCountHeaderViewModel(DailyCountHeader _dailyCountHeader, bool _expanded = false)
        {
            dailyCountHeader = _dailyCountHeader;
            expanded = _expanded;
            foreach (var x in _dailyCountHeader.Feedbacks)
            {
                Feedbacks.Add(new FeedbackViewModel(x));
            }
            // A header created expanded is filled at once, without going through the Expanded
            // setter and its notifications.
            if (expanded)
                AddRange(Feedbacks, NotifyCollectionChangedAction.Add);
        }


        public bool expanded { get; set; }

        public bool Expanded
        {
            get
            {
                return expanded;
            }
            set
            {
                // Assigning the current value again does nothing, so an already expanded header
                // never gets its children added a second time.
                if (expanded != value)
                {
                    expanded = value;

                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Expanded)));
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(StateIcon)));


                    if (expanded)
                    {
                        AddRange(Feedbacks, NotifyCollectionChangedAction.Add);
                    }
                    else
                    {
                        Clear();
                    }
                }
            }
        }

        public string StateIcon
        {
            get
            {
                return Expanded ? "collapseArrow.png" : "expandArrow.png";
            }
        }

    }
}
