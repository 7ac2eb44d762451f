/*
 * SQLite row holding one Data string under an auto-incremented Key, which Id returns.
 */
using SQLite;

namespace LanriNia.DatabaseModel
{
    public class FetchedData:IBaseTable
    {
        [PrimaryKey,AutoIncrement]
        public int Key { get; set; }
        public string Data { get; set; }

        public int Id
        {
            get { return Key; }
        }
    }
}
