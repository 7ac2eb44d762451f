/*
 * Exposes a read-only integer Id that table model types must provide.
 */
namespace LanriNia.DatabaseModel
{
    using SQLite;

    public interface IBaseTable
    {
        int Id { get; }
    }
}
