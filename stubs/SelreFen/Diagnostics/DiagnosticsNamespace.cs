// Part of the SelreFen stand-in: the shutdown screen and SCPI import SelreFen.Diagnostics but use
// nothing from it; this empty type makes the namespace exist.
namespace SelreFen.Diagnostics
{
    internal static class DiagnosticsNamespace
    {
    }
}
