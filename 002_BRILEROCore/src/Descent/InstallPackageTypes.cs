/*
 * Processor architectures and the two package formats; PackageDescentMod picks the MSI or EXE
 * install action by format.
 */
namespace BRILERO.Core.Descent
{
    public enum TargetSystemType
    {
        x86,
        x64
    }

    public enum InstallPackageType
    {
        Msi,
        Exe
    }

   
}
