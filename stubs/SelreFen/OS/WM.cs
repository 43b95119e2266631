// Stand-in for SelreFen.OS.WM: the window message numbers of Windows CE.
namespace SelreFen.OS
{
    /// <summary>
    /// Window messages, with the numbers Windows gives them.
    /// </summary>
    public enum WM
    {
        DESTROY = 0x0002,
        ACTIVATE = 0x0006,
        SETFOCUS = 0x0007,
        SETREDRAW = 0x000B,
        PAINT = 0x000F,
        SHOWWINDOW = 0x0018,
        WINDOWPOSCHANGING = 0x0046,
        COPYDATA = 0x004A,
        NCPAINT = 0x0085,
        NCACTIVATE = 0x0086,
    }

    /// <summary>
    /// GetWindowLong/SetWindowLong indexes.
    /// </summary>
    public enum GWL
    {
        WNDPROC = -4,
        STYLE = -16,
        EXSTYLE = -20,
    }

    /// <summary>
    /// A window procedure, as subclassing installs it.
    /// </summary>
    public delegate System.IntPtr WndProcDelegate(System.IntPtr hWnd, WM msg, System.IntPtr wParam, System.IntPtr lParam);
}
