using System.Threading.Tasks;
using LanriNia.DatabaseModel;

namespace LanriNia.Services
{
    /// <summary>
    /// Brings the tables that App's V_* versions list up to their classes' current shape.
    /// </summary>
    public class MigrationService
    {
        public static async Task DBMigrationController()
        {
            await new DbTable<AppStatusModel>().MigrateTable();
            await new DbTable<FetchedData>().MigrateTable();
            await new DbTable<NotificationToken>().MigrateTable();
            await new DbTable<UserTable>().MigrateTable();
            await new DbTable<StoreNotifications>().MigrateTable();
        }
    }
}
