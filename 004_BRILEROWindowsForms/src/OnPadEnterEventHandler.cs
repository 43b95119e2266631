namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// The Enter key of a numeric pad.
    /// </summary>
    public delegate void OnPadEnterEventHandler(object sender, System.EventArgs e);
}
