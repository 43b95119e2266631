namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// A character key of the full keyboard.
    /// </summary>
    public delegate void OnFullKeyboardClickEventHander(char key);
}
