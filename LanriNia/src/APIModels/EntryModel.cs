/*
 * Carries one entry: an id, a string-to-int value map (the shape TableFrame displays), a time and
 * a customer identity.
 */
using System;
using System.Collections.Generic;

namespace LanriNia.APIModels
{
    public class EntryModel
    {
        public int EntryId { get; set; }
        public IDictionary<string,int> EntryVal { get; set; }
        public DateTime EntryTime { get; set; }
        public string Customer_Identity { get; set; }
    }
}
