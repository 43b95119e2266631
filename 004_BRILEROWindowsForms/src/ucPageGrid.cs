using System.Drawing.Drawing2D;
using SelreFen.OS;
using SelreFen.IO;
using SelreFen.Windows.Forms;
using BRILERO.Core.Scanner;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// It is a derived class with multiple functional dynamic table。
    /// </summary>
    public class ucPageGrid<T> : ucGenericPageGrid<T, T>
    {
        /// <summary>
        /// Initialization.
        /// </summary>
        public ucPageGrid()
        {
        }

        /// <summary>
        /// Gets the processed value which is to be used for saving in Check List from the specified value.
        /// </summary>
        /// <param name="value">Element value for processing.</param>
        /// <returns>Returns the processed value.</returns>
        protected override T GetCheckedDictionaryValue(T value)
        {
            // Both type parameters of the base grid are T, so the value stored in the check list
            // is the element itself, unchanged.
            return value;
        }

        /// <summary>
        /// Gets the checked value which is to be checked.
        /// </summary>
        /// <param name="value">Element value for processing.</param>
        /// <returns>Returns the processed value.</returns>
        protected override T GetCheckedValue(T value)
        {
            // The value tested for checking is the element itself, so checking matches whatever
            // equality T uses.
            return value;
        }
    }
}
