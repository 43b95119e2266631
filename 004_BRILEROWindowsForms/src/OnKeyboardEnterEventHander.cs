namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// The Enter key of the full keyboard.
    /// </summary>
    public delegate void OnKeyboardEnterEventHander();
}
