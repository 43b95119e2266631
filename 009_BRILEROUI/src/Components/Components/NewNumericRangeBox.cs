using BRILERO.Windows.Forms;

namespace BRILERO.UI.Components.Components
{
    /// <summary>
    /// The range-entry dialog; only the NewNumericRangeBoxUnitHandler signature names it and
    /// nothing opens it.
    /// </summary>
    public class NewNumericRangeBox : ucForm
    {
    }
}
