/*
 * Maps to the SQLite table named User; Key is the primary key without auto-increment and Id
 * returns it, while Userid is a separate string.
 */
using SQLite;

namespace LanriNia.DatabaseModel
{    
    [Table("User")]
	public class UserTable : IBaseTable
    {
		[PrimaryKey]
		public int Key { get; set; }
        
		public string Userid { get; set; }

		public string Displayname { get; set; }

		public string ProfileImageUrl { get; set; }

        public int Id
        {
            get { return Key; }
        }
        
    }
}
