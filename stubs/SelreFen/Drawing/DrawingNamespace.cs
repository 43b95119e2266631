// Part of the SelreFen stand-in: the control library imports SelreFen.Drawing but uses nothing
// from it; this empty type makes the namespace exist.
namespace SelreFen.Drawing
{
    internal static class DrawingNamespace
    {
    }
}
