/*
 * Presents a location's data items as a group that a list can expand and collapse. The item view
 * models are built once from the model in the constructor and kept in a private list. The group is
 * itself the observable collection, and it holds those items only while expanded. Changing
 * Expanded either adds the whole list in one range call or clears the group. It also announces
 * StateIcon, since that arrow image is derived from the flag.
 */
using System;
using MvvmHelpers;
using LanriNia.Models;
using System.ComponentModel;
using System.Collections.Specialized;

namespace LanriNia.ViewModel
{
    public class ActualDataViewModel : ObservableRangeCollection<ActualDataItemViewModel>, INotifyPropertyChanged
    {
        public ActualDataModel model;
        public String Location
        {
            get
            {
                return model.Location;
            }
        }

        /// <summary>
        /// Holds every child even while the group is collapsed, so expanding again reuses the same
        /// view models instead of rebuilding them from the model.
        /// </summary>
        ObservableRangeCollection<ActualDataItemViewModel> ItemViewModel = new ObservableRangeCollection<ActualDataItemViewModel>();

        public ActualDataViewModel(ActualDataModel actualDataModel, bool _expanded = false)
        {
            model = actualDataModel;
            expanded = _expanded;
            foreach (var x in actualDataModel.items)
            {
                ItemViewModel.Add(new ActualDataItemViewModel(x));
            }

            if (expanded)
                AddRange(ItemViewModel, NotifyCollectionChangedAction.Add);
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
                if (expanded != value)
                {
                    expanded = value;
                    // StateIcon has no setter, so its change must be raised here for the arrow
                    // image to update.
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Expanded)));
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(StateIcon)));


                    if (expanded)
                    {
                        AddRange(ItemViewModel, NotifyCollectionChangedAction.Add);
                    }
                    else
                    {
                        // Clear only empties the visible group; ItemViewModel keeps its children
                        // for the next expand.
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
