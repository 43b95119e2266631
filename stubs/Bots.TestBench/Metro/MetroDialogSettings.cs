// Stand-in for Bots.TestBench.Metro.Controls.Dialogs.MetroDialogSettings.
namespace Bots.TestBench.Metro.Controls.Dialogs
{
    /// <summary>
    /// Options of a Metro dialog (none are used).
    /// </summary>
    public class MetroDialogSettings
    {
    }
}
