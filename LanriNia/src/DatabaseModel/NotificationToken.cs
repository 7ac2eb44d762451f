/*
 * SQLite row storing a device token under a Key the caller assigns, since Key isn't
 * auto-incremented.
 */
using SQLite;

namespace LanriNia.DatabaseModel
{
	public class NotificationToken:IBaseTable
    {
		[PrimaryKey]
		[Column("Key")]
        public int Key { get; set; }
		
		[Column("DeviceToken")]
        public string DeviceToken { get; set; }

		public int Id
		{
			get { return Key; }
		}
    }
}
