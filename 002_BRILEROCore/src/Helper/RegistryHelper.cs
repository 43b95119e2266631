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

            // True only when the stored value is a boolean true; a missing value or any other type
            // gives false.
            var isInstalled = descentPackageState.GetValue(valueName) as bool?;
            return isInstalled == true;
        }
    }
}
