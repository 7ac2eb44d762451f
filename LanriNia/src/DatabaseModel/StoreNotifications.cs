/*
 * SQLite row for a stored notification with its message, type, opened flag and time; MessageType
 * maps to the column Type, and Key auto-increments.
 */
using System;
using SQLite;

namespace LanriNia.DatabaseModel
{
    public class StoreNotifications:IBaseTable
    {
        [PrimaryKey,AutoIncrement]
        public int Key { get; set; }

        [Column("Message")]
		public string Message { get; set; }

        [Column("Type")]
		public string MessageType { get; set; }

        [Column("IsOpened")]
        public bool IsOpened { get; set; }

		[Column("DateTime")]
        public DateTime DateTime { get; set; }

		public int Id
		{
			get { return Key; }
		}
    }
}
