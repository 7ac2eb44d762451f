using System;

namespace LanriNia.Models
{
    /// <summary>
    /// One entry of the main menu: its title, icon and the page type it opens.
    /// </summary>
    public class MasterPageMenuItem
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
    }
}
