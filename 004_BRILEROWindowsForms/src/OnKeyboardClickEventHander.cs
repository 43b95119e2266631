namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// A key of a keyboard, with its text.
    /// </summary>
    public delegate void OnKeyboardClickEventHander(string text, System.Windows.Forms.Keys key);
}
