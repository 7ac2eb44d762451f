/*
 * Wraps one SQLiteAsyncConnection for the NotificationToken table. The constructor opens the
 * database at dbPath and makes sure the table exists; GetToken reads a token by Key,
 * SaveFetchStatus inserts or updates one, and DropTable removes the table.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace LanriNia.DatabaseModel
{
    public class NotificationTokenDb
    {
        private readonly SQLiteAsyncConnection database;

        public NotificationTokenDb(string dbPath)
        {
            database = new SQLiteAsyncConnection(dbPath, true);
            // Wait blocks the caller until the table exists, so the other methods can query right
            // after construction.
            database.CreateTableAsync<NotificationToken>().Wait();
        }

        public async void CreateAppStatusTableAsync()
        {
            await database.CreateTableAsync<NotificationToken>().ConfigureAwait(false);
        }

		/// <summary>
		/// Returns null when no row has the given Key.
		/// </summary>
		public Task<NotificationToken> GetToken(int id)
        {
			return database.Table<NotificationToken>().Where(x => x.Key == id).FirstOrDefaultAsync();
        }

		public async Task<int> SaveFetchStatus(NotificationToken model)
        {
            // Upsert on Key: inserts when that Key is absent and otherwise
            // replaces the stored token.
            if (await database.Table<NotificationToken>().Where(x => x.Key == model.Key).FirstOrDefaultAsync() == null)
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
			// After this, queries on this connection find no table until CreateAppStatusTableAsync
			// or a new instance creates it again.
			return database.DropTableAsync<NotificationToken>();
		}
    }
}
