/*
 * The four slide directions a screen transition can take, two horizontal and two vertical.
 */
namespace BRILERO.Application.Transitions
{
    public enum Direction
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop
    };
}
