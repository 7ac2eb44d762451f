/*
 * Groups fetched user data with lists of data entries and devices; both lists start empty rather
 * than null.
 */
using System.Collections.Generic;
using LanriNia.DatabaseModel;

namespace LanriNia.APIModels
{
    public class FetchDataModel
    {
        public UserData userRes;
        public List<DataEntry5> deRes = new List<DataEntry5>();
        public List<Devices> deviceRes = new List<Devices>();
    }
}
