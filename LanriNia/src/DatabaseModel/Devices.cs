using System;
using SQLite;

namespace LanriNia.DatabaseModel
{
	/// <summary>
	/// Device row keyed by Device_Id, which is not generated, so the caller supplies it.
	/// Device_Mobile_Number is a long, so leading zeros and a plus sign are not kept.
	/// </summary>
	public class Devices:IBaseTable
	{
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
        [PrimaryKey]
		public int Device_Id { get; set; }

        /// <summary>
        /// Id returns Device_Id for lookups through IBaseTable.
        /// </summary>
        public int Id
        {
            get { return Device_Id; }
        }
		
		/// <summary>
		/// Gets or sets the device serial number.
		/// </summary>
		/// <value>The device serial number.</value>
		public string Device_Serial_Number { get; set; }


		/// <summary>
		/// Gets or sets the device sim number.
		/// </summary>
		/// <value>The device sim number.</value>
		public string Device_Sim_Number { get; set; }

		/// <summary>
		/// Gets or sets the device mobile number.
		/// </summary>
		/// <value>The device mobile number.</value>
		public long Device_Mobile_Number { get; set; }

		/// <summary>
		/// Gets or sets the type of the device.
		/// </summary>
		/// <value>The type of the device.</value>
		public string Device_Type { get; set; }

		/// <summary>
		/// Gets or sets the device imei.
		/// </summary>
		/// <value>The device imei.</value>
		public string Device_IMEI { get; set; }

		/// <summary>
		/// Gets or sets the device activation date.
		/// </summary>
		/// <value>The device activation date.</value>
		public DateTime Device_Activation_Date { get; set; }

		/// <summary>
		/// Gets or sets the device expiry date.
		/// </summary>
		/// <value>The device expiry date.</value>
		public DateTime Device_Expiry_Date { get; set; }

		/// <summary>
		/// Gets or sets the device location.
		/// </summary>
		/// <value>The device location.</value>
		public string Device_Location { get; set; }


	}
}
