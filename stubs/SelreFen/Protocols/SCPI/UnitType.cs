// Stands in for SelreFen.Protocols.SCPI.UnitType: the quantity a numeric suffix unit belongs to.
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The quantity of a registered unit.
    /// </summary>
    public enum UnitType
    {
        Voltage,
    }
}
