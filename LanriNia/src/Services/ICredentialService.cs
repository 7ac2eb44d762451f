/*
 * Declares how saved login credentials are stored, read, checked and deleted: username, password,
 * user id and display name, all exposed read-only.
 */
using Xamarin.Essentials;

namespace LanriNia.Services
{
    public interface ICredentialService
    {
        string Username { get; }

        string DisplayName { get; }

        string Password { get; }

        string UserId { get; }

        void SaveCredentials(string userName, string password, string userId, string displayName);

        void DeleteCredentials();

        bool DoCredentialsExist();
    }
}
