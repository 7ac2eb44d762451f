/*
 * Read-only wrapper that exposes an ActualDataItemModel's three strings for binding. Each getter
 * reads the model when it is called, and no change notification is raised.
 */
using LanriNia.Models;

namespace LanriNia.ViewModel
{
    /// <summary>
    /// Read-only row of the actual-data drill-down.
    /// </summary>
    public class ActualDataItemViewModel
    {
        public ActualDataItemModel model;

        public ActualDataItemViewModel(ActualDataItemModel _model)
        {
            model = _model;
        }

        public string Time
        {
            get { return model.Time; }
        }

        public string Feedback
        {
            get { return model.Feedback; }
        }

        public string CustomerIdentity
        {
            get { return model.CustomerIdentity; }
        }
    }
}
