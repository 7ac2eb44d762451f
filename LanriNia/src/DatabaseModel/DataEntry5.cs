using System;
using SQLite;

namespace LanriNia.DatabaseModel
{

	/// <summary>
	/// The table name is fixed, so renaming the class keeps the stored table. D1 to D5 are short,
	/// so each reading must fit in -32768 to 32767.
	/// </summary>
	[Table("DataEntry5")]
	public class DataEntry5:IBaseTable
    {

        /// <summary>
        /// The entry identifier.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }
        
        /// <summary>
        /// Id returns the ID primary key, so generic IBaseTable code matches entries by the same
        /// value.
        /// </summary>
        public int Id
        {
            get { return ID; }
        }
        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        public int Device_Id { get; set; }

        /// <summary>
        /// Gets or sets the device location.
        /// </summary>
        /// <value>The device location.</value>
        public string Device_Location { get; set; }

        /// <summary>
        /// Gets or sets the device imei.
        /// </summary>
        /// <value>The device imei.</value>
        public string Device_IMEI { get; set; }

        /// <summary>
        /// Gets or sets the D1.
        /// </summary>
        /// <value>The D1.</value>
        public short D1 { get; set; }

        /// <summary>
        /// Gets or sets the D2.
        /// </summary>
        /// <value>The D2.</value>
        public short D2 { get; set; }

        /// <summary>
        /// Gets or sets the D3.
        /// </summary>
        /// <value>The D3.</value>
        public short D3 { get; set; }

        /// <summary>
        /// Gets or sets the D4.
        /// </summary>
        /// <value>The D4.</value>
        public short D4 { get; set; }

        /// <summary>
        /// Gets or sets the D5.
        /// </summary>
        /// <value>The D5.</value>
        public short D5 { get; set; }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime Date_Time_Stamp { get; set; }

        /// <summary>
        /// Gets or sets the time stamp server.
        /// </summary>
        /// <value>The time stamp server.</value>
        public DateTime Date_Time_Stamp_Server { get; set; }

        /// <summary>
        /// Gets or sets the customer identity.
        /// </summary>
        /// <value>The customer identity.</value>
        public string Customer_Identity { get; set; }
    }
}
