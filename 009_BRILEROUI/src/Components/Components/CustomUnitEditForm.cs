using BRILERO.Windows.Forms;

namespace BRILERO.UI.Components.Components
{
    /// <summary>
    /// The editor of the user-defined pressure units. Only its slot count is used (by the
    /// pressure panel's unit choice); nothing opens the editor.
    /// </summary>
    public class CustomUnitEditForm : ucForm
    {
        /// <summary>
        /// How many user-defined units there are slots for.
        /// </summary>
        public const int CUSTOM_COUNT = 5;
    }
}
