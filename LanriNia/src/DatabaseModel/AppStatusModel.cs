/*
 * SQLite row recording whether a data fetch started, whether data was fetched, and when; Key
 * auto-increments on insert and Id returns it.
 */
using System;
using SQLite;

namespace LanriNia.DatabaseModel
{
    public class AppStatusModel:IBaseTable
    {
        [PrimaryKey,AutoIncrement]
        [Column("Key")]
        public int Key { get; set; }
        [Column("FetchingStarted")]
        public bool FetchingStarted { get; set; }
        [Column("DataFetched")]
        public bool DataFetched { get; set; }
        [Column("LastDataFetchedTime")]
        public DateTime LastDataFetchedTime { get; set; }

        public int Id
        {
            get { return Key; }
        }
    }
}
