using LanriNia.DatabaseModel;
using SQLite;

namespace LanriNia.Models
{
    /// <summary>
    /// Row of the table that DbTestPage migrates and saves.
    /// </summary>
    public class TestModel : IBaseTable
    {
        [PrimaryKey]
        public int KeyId2 { get; set; }

        public string Version { get; set; }

        public string NewColumn { get; set; }

        public int Id
        {
            get { return KeyId2; }
        }
    }
}
