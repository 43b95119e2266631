namespace BRILERO.UI.Base
{
    /// <summary>
    /// The host's copy of a control-centre value text; true when it was taken.
    /// </summary>
    public delegate bool OnGetItemValueTextEventHandler(string text);
}
