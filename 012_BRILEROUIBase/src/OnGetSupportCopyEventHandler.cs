namespace BRILERO.UI.Base
{
    /// <summary>
    /// Asks the host whether copying control-centre values is possible now.
    /// </summary>
    public delegate bool OnGetSupportCopyEventHandler();
}
