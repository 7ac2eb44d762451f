/*
 * Holds a company's id, name and logo id, two addresses, two emails and two long mobile numbers,
 * plus one more mobile number stored as an int.
 */
namespace LanriNia.APIModels
{
	public class Company
	{
		public int Com_Id { get; set; }

		public string Com_Name { get; set; }

		public string Com_Logo_Id { get; set; }

		public string Com_Address_1 { get; set; }

		public string Com_Address_2 { get; set; }

		public string Com_Email_1 { get; set; }

		public string Com_Email_2 { get; set; }

		public long Com_Mobile_Number_1 { get; set; }

		public long Com_Mobile_Number_2 { get; set; }

		public int Com_Mobile_Number { get; set; }
	}
}
