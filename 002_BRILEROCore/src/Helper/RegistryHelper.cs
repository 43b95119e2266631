using Microsoft.Win32;

namespace BRILERO.Core.Helper
{
    public class RegistryHelper : IRegistryHelper
    {
        public bool IsSubKeyExists(string key)
        {
            // Looks under HKEY_LOCAL_MACHINE only; the opened key is not disposed.
            return (Registry.LocalMachine.OpenSubKey(key)) != null;
        }

        public bool IsValueExists(string key, string valueName)
        {
            RegistryKey descentPackageState = Registry.LocalMachine.OpenSubKey(key);
            if (descentPackageState == null)
            {
                return false;
            }

            // True only when the stored value is a non-zero number or a "1"/"true" string; a missing value
            // or any other type gives false.
            var isInstalled = descentPackageState.GetValue(valueName);
            return isInstalled is int i ? i != 0
                : isInstalled is long l ? l != 0
                : isInstalled is string s && (s.Trim() == "1" || (bool.TryParse(s.Trim(), out var b) && b));
        }
    }
}
