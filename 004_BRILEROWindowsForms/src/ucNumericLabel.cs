using System.Drawing;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// The large reading of a channel: a one-line label whose font shrinks until the value fits.
    /// </summary>
    public class ucNumericLabel : ucLabel
    {
        public ucNumericLabel()
        {
            Font = new Font("Lucida Sans Unicode", 36f, FontStyle.Bold);
            Alignment = Alignment.MiddleRight;
            Wrapped = false;
            AutoAdjustmentFont = true;
        }
    }
}
