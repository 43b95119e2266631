// Stands in for SelreFen.Protocols.SCPI: the handler a registered command is dispatched to.
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// Runs one parsed command; false tells the listener the command failed.
    /// </summary>
    public delegate bool CommandHandler(CommandInfo commandInfo);
}
