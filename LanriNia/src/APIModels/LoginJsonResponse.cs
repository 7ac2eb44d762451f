/*
 * Holds a login reply's result, message and display name as strings.
 */
namespace LanriNia.APIModels
{
	public class LoginJsonResponse
	{
		public string result { get; set; }

		public string message { get; set; }

		public string displayName { get; set; }
	}
}
