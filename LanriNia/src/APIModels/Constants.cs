/*
 * Defines the two request status strings, failure and success, as constants.
 */
using System;

namespace LanriNia.APIModels
{
	public class Constants
	{
		#region Request Status

		public const String REQ_STATUS_FAILURE = "FAILURE";
		public const String REQ_STATUS_SUCCESS = "SUCCESS";

		#endregion
	}
}
