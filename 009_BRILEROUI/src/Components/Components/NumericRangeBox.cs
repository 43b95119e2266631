using BRILERO.Windows.Forms;

namespace BRILERO.UI.Components.Components
{
    /// <summary>
    /// The older range-entry dialog; only the NumericRangeBoxUnitHandler signature names it and
    /// nothing opens it.
    /// </summary>
    public class NumericRangeBox : ucForm
    {
    }
}
