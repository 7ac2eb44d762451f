using System;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using SQLite;
using System.Collections.Generic;

namespace LanriNia.DatabaseModel
{

	/// <summary>
	/// Devices database.
	/// </summary>
	public class DevicesDb
	{
		/// <summary>
		/// The database.
		/// </summary>
		private readonly SQLiteAsyncConnection database;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:LanriNia.DatabaseModel.DevicesDb"/> class.
		/// </summary>
		/// <param name="dbPath">Db path.</param>
		public DevicesDb(string dbPath)
        {
            // The second argument stores DateTime values such as the activation and expiry dates
            // as ticks.
            database = new SQLiteAsyncConnection(dbPath, true);
            // Blocks until the table exists, so queries made right after construction find it.
            database.CreateTableAsync<Devices>().Wait();
        }


		/// <summary>
		/// Initializes the table.
		/// </summary>
		public async void InitializeTable()
		{
           
                // async void, so callers cannot await table creation.
                await database.CreateTableAsync<Devices>();
           
		}


		/// <summary>
		/// Gets all data async.
		/// </summary>
		/// <returns>The all data async.</returns>
		public Task<List<Devices>> GetAllDataAsync()
		{
			return database.Table<Devices>().ToListAsync();
		}


		/// <summary>
		/// Saves the device.
		/// </summary>
		/// <returns>The device.</returns>
		/// <param name="model">Model.</param>
        public async Task<int> SaveDevice(Devices model)
        {
            // Upsert on Device_Id: inserts a new device and otherwise overwrites every column of
            // the stored one.
            if (await database.Table<Devices>().Where(x=>x.Device_Id == model.Device_Id).FirstOrDefaultAsync() == null)
            {
                return await database.InsertAsync(model);
            }
            else
            {
                return await database.UpdateAsync(model);
            }
        }


		/// <summary>
		/// Drops the table.
		/// </summary>
		/// <returns>The table.</returns>
		public Task<int> DropTable()
		{
			// Deletes every stored device along with the table.
			return database.DropTableAsync<Devices>();
		}

	}
}
