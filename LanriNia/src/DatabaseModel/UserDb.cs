/*
 * Wraps one SQLiteAsyncConnection for the User table, creating the table in the constructor and
 * reading, saving or dropping rows on that connection.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Linq.Expressions;
using SQLite;

namespace LanriNia.DatabaseModel
{
	public class UserDb
	{
		private readonly SQLiteAsyncConnection database;

		public UserDb(string dbPath)
		{
			database = new SQLiteAsyncConnection(dbPath, true);
			database.CreateTableAsync<UserTable>().Wait();
		}

        public async void InitializeTable()
		{
                await database.CreateTableAsync<UserTable>();
		}
        
        /// <summary>
        /// Returns the first row in table order with no filter, or null when the table is empty.
        /// </summary>
        public Task<UserTable> GetUserAsync()
        {
            return database.Table<UserTable>().FirstOrDefaultAsync();
        }

        /// <summary>
        /// Existence is checked by Userid, while UpdateAsync writes the row whose primary key Key
        /// matches model.Key.
        /// </summary>
        public async Task<int> SaveUserAsync(UserTable model)
        {
            if (await database.Table<UserTable>().Where(x => x.Userid ==model.Userid).FirstOrDefaultAsync()==null)
            {
                return await database.InsertAsync(model);
            }
            else
            {
                return await database.UpdateAsync(model);
            }
        }
       
        public Task<int> DropTable()
        {
            return database.DropTableAsync<UserTable>();
        }
    }
}
