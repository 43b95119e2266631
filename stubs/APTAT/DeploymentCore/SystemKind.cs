// Stand-in for APTAT.DeploymentCore.SystemKind: operating system flags, as the agent reports them (a uint).
using System;

namespace APTAT.DeploymentCore
{
    /// <summary>
    /// Family bit (Windows, MacOSX, Linux) plus version and edition bits; PackageKindMask and
    /// AMD64Processor describe the package architecture, not the system.
    /// </summary>
    [Flags]
    public enum SystemKind : uint
    {
        Unknown = 0,
        Windows = 0x1,
        Embedded = 0x2,
        Server = 0x4,
        WindowsXP = Windows | 0x8,
        WindowsVista = Windows | 0x10,
        Windows7 = Windows | 0x20,
        Windows8 = Windows | 0x40,
        Windows8_1 = Windows | 0x80,
        Windows10 = Windows | 0x100,
        WindowsServer2003 = Windows | 0x200,
        WindowsServer2008 = Windows | 0x400,
        WindowsServer2008R2 = Windows | 0x800,
        WindowsServer2011 = Windows | 0x1000,
        WindowsServer2012 = Windows | 0x2000,
        WindowsServer2012R2 = Windows | 0x4000,
        WindowsServer2016 = Windows | 0x8000,
        WindowsXPMediaCenterEdition = 0x10000,
        WindowsXPTabletPCEdition = 0x20000,
        WindowsServerR2 = 0x40000,
        WindowsHomeServer = 0x80000,
        WindowsSmallBusinessServer = 0x100000,
        WindowsSmallBusinessServerR2 = 0x200000,
        MacOSX = 0x400000,
        MacOSX_Server = MacOSX | 0x800000,
        Linux = 0x1000000,
        LinuxDebian = 0x2000000,
        LinuxUbuntu = 0x4000000,
        LinuxRedHat = 0x8000000,
        LinuxFedora = 0x10000000,
        PackageKindMask = 0x40000000,
        AMD64Processor = 0x80000000
    }
}
