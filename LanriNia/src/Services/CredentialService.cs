/*
 * Declares an empty service class with a no-argument constructor that does nothing.
 */
using Xamarin.Forms;

namespace LanriNia.Services
{
    public class CredentialService
    {
        public CredentialService()
        {
        }
    }
}
