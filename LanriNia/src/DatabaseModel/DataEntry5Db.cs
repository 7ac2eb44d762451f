using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;
using System.Collections.Generic;
using System;

namespace LanriNia.DatabaseModel
{
    /// <summary>
    /// To store the Data Entry 5.
    /// </summary>
    public class DataEntry5Db
    {

        /// <summary>
        /// To contain the database.
        /// </summary>
        private readonly SQLiteAsyncConnection database;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanriNia.DatabaseModel.DataEntry5Db"/> class.
        /// </summary>
        /// <param name="dbPath">Db path.</param>
        public DataEntry5Db(string dbPath)
        {
            // The second argument stores DateTime values as ticks. Every connection that opens
            // this file should use the same setting.
            database = new SQLiteAsyncConnection(dbPath, true);
            // Blocks until the table exists, so queries made right after construction find it.
            database.CreateTableAsync<DataEntry5>().Wait();
        }


        /// <summary>
        /// Initializes the table.
        /// </summary>
        public async void InitializeTable()
        {
           
                // async void, so callers cannot await it and the table may not exist yet when this
                // returns.
                await database.CreateTableAsync<DataEntry5>();
          
        }


        /// <summary>
        /// Gets all data async.
        /// </summary>
        /// <returns>The all data async.</returns>
        public Task<List<DataEntry5>> GetAllDataAsync()
        {
            return database.Table<DataEntry5>().ToListAsync();
        }



        /// <summary>
        /// Saves the data entry5.
        /// </summary>
        /// <returns>The data entry5.</returns>
        /// <param name="model">Model.</param>
        public async Task<int> SaveDataEntry5(DataEntry5 model)
        {
            // Upsert on ID: inserts when no row has this ID and updates otherwise. Returns the
            // number of rows affected.
            if (await database.Table<DataEntry5>().Where(x => x.ID == model.ID).FirstOrDefaultAsync() == null)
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
            // Removes the table and all its rows. Only InitializeTable or a new instance creates
            // it again.
            return database.DropTableAsync<DataEntry5>();
        }

    }
}
