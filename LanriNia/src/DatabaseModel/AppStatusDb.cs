using LanriNia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace LanriNia.DatabaseModel
{
    /// <summary>
    /// This class is used to create and operate queries for AppStatusModel
    /// </summary>
    public class AppStatusDb
    {
        readonly SQLiteAsyncConnection database;

        public AppStatusDb(string dbPath)
        {
            // Callers share this connection for every AppStatusModel query.
            database = new SQLiteAsyncConnection(dbPath);
            // Blocks until the table exists, so queries made right after construction never hit a
            // missing table.
            database.CreateTableAsync<AppStatusModel>().Wait();
        }

        /// <summary>
        /// This function used to create AppStatusModel table in database
        /// </summary>
        public async void CreateAppStatusTableAsync()
        {
            //Create table if not exist
            await database.CreateTableAsync<AppStatusModel>().ConfigureAwait(false);
        }
        /// <summary>
        /// This function used to get all records from AppStatusModel table.
        /// </summary>
        /// <returns></returns>
        public Task<List<AppStatusModel>> GetAllAppStatus()
        {
            // Returns an empty list when no status row has been saved.
            return database.Table<AppStatusModel>().ToListAsync();
        }

        /// <summary>
        /// This function used to get app status by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Task<AppStatusModel> GetAppStatus(int id)
        {
            // Gives null when no row has this Key.
            return database.Table<AppStatusModel>().Where(x => x.Key == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// This function used to save fetch status
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<int> SaveFetchStatus(AppStatusModel model)
        {
            //Get the record from table if exist else insert it.
            var chartDataFetchRecord = await database.Table<AppStatusModel>().Where(x => x.Key == model.Key).FirstOrDefaultAsync();

            // The lookup is by Key, so a model whose Key is not stored yet is inserted as a new row
            // instead of updating one.
            if (chartDataFetchRecord == null)
            {
                // Both branches return the number of rows affected, not the row key.
                return await database.InsertAsync(model);
            }
            else
            {
                //Update the table and return 1 in case of success else 0
                return await database.UpdateAsync(model);
            }
        }

        /// <summary>
        /// This function used to reset db record
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task ResetDbData(int id)
        {
            // Marks fetching as neither started nor finished and stamps the current time, so the
            // next fetch begins from a clean state.
            AppStatusModel model = new AppStatusModel
            {
                LastDataFetchedTime = DateTime.Now,
                DataFetched = false,
                FetchingStarted = false,
                Key = id
            };
            await SaveFetchStatus(model);
        }

        /// <summary>
        /// This function used to drop AppStatusModel table
        /// </summary>
        public Task<int> DropTable()
        {
            // After dropping, the table must be created again before further reads or saves.
            return database.DropTableAsync<AppStatusModel>();
        }
    }
}
