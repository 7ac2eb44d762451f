using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace LanriNia.DatabaseModel
{
    /// <summary>
    /// Generic store for any IBaseTable type. Every T shares App.db3 in local application data, and
    /// rows are matched through IBaseTable.Id.
    /// </summary>
    public class DbTable<T> where T : IBaseTable, new()
    {
        #region Properties

        private SQLiteAsyncConnection db;
        private string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "App.db3");

        #endregion

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DbTable()
        {
            Initialize();
        }

        private void InitializeConn()
        {
            // Without FullMutex the shared connection takes its own lock for each query, which a
            // transaction holds to its end, so MigrateTable runs alone.
            db = new SQLiteAsyncConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, true);
        }
        /// <summary>
        /// Initializes the table.
        /// </summary>
        void Initialize()
        {
            if (db == null)
                InitializeConn();

            // Blocks until the table exists, so the constructor returns with the table ready.
            db.CreateTableAsync<T>().Wait();

        }

        /// <summary>
        /// Saves the data on local database.
        /// </summary>
        /// <param name="model">Model.</param>
        public async Task<int> SaveModal(T model)
        {
            if (db == null)
                InitializeConn();

			// Each save first rebuilds the whole table through MigrateTable, then inserts or
			// updates by Id.
			await MigrateTable();

                if ((await GetModel(model.Id)) == null)
                {
					return await db.InsertAsync(model);
                }
                else
                {
					return await db.UpdateAsync(model);
                }
        }



        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <returns>The model.</returns>
        /// <param name="id">Identifier.</param>
        public async Task<T> GetModel(int id)
        {
            if (db == null)
                InitializeConn();
            
			// GetModel also rebuilds the table before reading, so lookups cost a full copy of the
			// rows.
			await MigrateTable();

			var tableList = await GetTableList();
			
			// Scans every row and compares the computed Id. Returns default(T) when nothing
			// matches.
			foreach(T de in tableList){
				if(de.Id == id){
					return de;
				}
			}

            return default(T);
        }

        /// <summary>
        /// Gets the table list.
        /// </summary>
        /// <returns>The table list.</returns>
        public Task<List<T>> GetTableList()
        {
            if (db == null)
                InitializeConn();

           return db.Table<T>().ToListAsync();
        }

        /// <summary>
        /// Migrates the table.
        /// </summary>
        /// <returns>The table.</returns>
        public async Task<bool> MigrateTable()
        {
            // Rows must be read before the drop, or they are lost. The table is then recreated
            // from T's current shape and the rows are reinserted, so the columns follow T. All of
            // it is one transaction: a failed reinsert rolls back to the old rows, and other
            // queries see the rows as they were before or after it, never the empty table.
            await db.RunInTransactionAsync(conn =>
            {
                var model = conn.Table<T>().ToList();
                conn.DropTable<T>();
                conn.CreateTable<T>();
                conn.InsertAll(model);
            });
            return true;
        }



		/// <summary>
		/// Drops the data.
		/// </summary>
		/// <returns>The data.</returns>
		public async Task<bool> DropTable()
		{
			if (db == null)
				InitializeConn();

            await db.DropTableAsync<T>();
			// Recreates an empty table so later queries do not hit a missing table.
			Initialize();
			return true;
		}

        /// <summary>
        /// Uses db without a null check; the constructor has already opened it.
        /// </summary>
        public async Task<int> SaveAllModal(List<T> modalList){
            return await db.InsertAllAsync(modalList);
        }

    }
}
