namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Raised when a combo or switch changes its choice.
    /// </summary>
    public delegate void OnOptionsSelectedChangedHandler(object sender, System.EventArgs e);
}
