/*
 * Declares checks for operating system bitness, a running process by path, registry keys and
 * values, and file existence; the file check sits in another namespace.
 */
namespace BRILERO.Core.Helper
{
    public interface IEnvironmentHelper
    {
        bool Is64BitOperatingSystem();
    }

    public interface IProcessHelper
    {
        bool IsProcessExist(string path);
    }

    public interface IRegistryHelper
    {
        bool IsSubKeyExists(string key);

        bool IsValueExists (string key, string value);
    }
}

namespace BRILERO.Core
{
    public interface IFileHelper
    {
        bool IsFileExists(string filePath);
    }
}
