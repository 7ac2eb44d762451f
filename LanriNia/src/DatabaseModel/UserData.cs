/*
 * SQLite row for a user's profile and company details, keyed by User_Id, which Id also returns.
 * User_Id is a primary key without auto-increment, so callers must supply it.
 */
using SQLite;

namespace LanriNia.DatabaseModel
{
	public class UserData:IBaseTable
	{
        [PrimaryKey]
        public int User_Id { get; set; }

        public int Id
        {
            get { return User_Id; }
        }
		
		public string User_Name { get; set; }

		public string Display_Name { get; set; }

		public string Role { get; set; }

		public string User_Mobile_Number { get; set; }

		public string User_Location { get; set; }

        public int Com_Id { get; set; }

		public string Com_Name { get; set; }

		public string Com_Logo_Id { get; set; }

		public string Com_Address_1 { get; set; }

		public string Com_Address_2 { get; set; }

		public string Com_Email_1 { get; set; }

		public string Com_Email_2 { get; set; }

		public long Com_Mobile_Number_1 { get; set; }

		public long Com_Mobile_Number_2 { get; set; }
	}
}
