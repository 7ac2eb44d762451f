/*
 * Declares one method, GetIdentifier, that returns an identifier as a string.
 */
namespace LanriNia.Services
{
    public interface IDevice
    {
        string GetIdentifier();
    }
}
