// Part of the SelreFen stand-in: the instrument's controls import SelreFen.Windows.Forms but use
// nothing from it; this empty type makes the namespace exist.
namespace SelreFen.Windows.Forms
{
    internal static class WindowsFormsNamespace
    {
    }
}
