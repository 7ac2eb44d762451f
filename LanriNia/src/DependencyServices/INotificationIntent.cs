/*
 * Declares a single parameterless, void GetNotificationIntent operation for implementers to
 * supply.
 */
namespace LanriNia.DependencyServices
{
    public interface INotificationIntent
    {
        void GetNotificationIntent();
    }
}
