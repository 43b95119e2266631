namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// A key of a numeric pad.
    /// </summary>
    public delegate void OnPadKeyPressedHandler(object sender, System.Windows.Forms.Keys key);
}
