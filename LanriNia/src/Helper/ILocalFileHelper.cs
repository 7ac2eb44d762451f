/*
 * Maps a given file name to a local file path string.
 */
namespace LanriNia.Helper
{
    public interface ILocalFileHelper
    {
        string GetLocalFilePath(string fileName);
    }
}
